namespace RSSConnect
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Windows.Forms;
  using System.Xml;

  /// <summary>
  /// This class has methods to read and write options.
  /// </summary>
  sealed class AppOptions
  {
    /// <summary>
    /// Static instance of this class.
    /// </summary>
    public static readonly AppOptions Instance = new AppOptions();
    
    /// <summary>
    /// List of stop words built from the stop words text file.
    /// </summary>
    public Hashtable stopWords;

    /// <summary>
    /// The Word seperators that are used to distinguish a word from another.
    /// </summary>
    public char[] wordSep = new char[]
    {
      ' ', 
      '\t', 
      '.', 
      ':', 
      ';', 
      ',', 
      '!', 
      '@', 
      '#', 
      '$', 
      '%', 
      '^', 
      '(', 
      ')', 
      '+', 
      '=', 
      '-', 
      '>', 
      '<', 
      '?', 
      '\'', 
      '"', 
      '[', 
      ']', 
      '{', 
      '}', 
      '|', 
      '\\', 
      '/', 
      '`', 
      '’', 
      '“',
      '”', 
      '&', 
      '*', 
      '_', 
      '~', 
      '€', 
      '\n' , 
      '\u00A0'
    };

    /// <summary>
    /// Options file name for RSSConnect application options.
    /// Going forward any changes to the application options would require a modified versioned xml file.
    /// </summary>
    private string optionsXMLFileName = "OptionsVer1.1.xml";

    /// <summary>
    /// The XmlDocument allows us to make changes to the data key-value.
    /// </summary>
    private XmlDocument xmlDoc;

    /// <summary>
    /// Private constructor so no instances can be created.
    /// </summary>
    private AppOptions()
    {
      try
      {
        xmlDoc = new XmlDocument();
        // The options file is read from the current working directory, while StopWords.txt is read
        // from the application folder.
        xmlDoc.Load(this.optionsXMLFileName);
      }
      catch(Exception ex)
      {
        // If loading fails, xmlDoc keeps the unloaded document, so GetOption returns "" and
        // SetOption may save a rootless document or fail.
        DebugLog.Instance.REPORT(ex);
      }
      // Load the stop words too, even when the options file could not be read.
      LoadStopWords();
    }

    /// <summary>
    /// Get the value for a specific option key.
    /// </summary>
    /// <param name="keyName">key name of the option</param>
    /// <returns>option key value</returns>
    public string GetOption(string keyName)
    {
      // An unknown key, a missing file or any error all yield an empty string, never null.
      string retVal = "";

      try
      {
        if(xmlDoc != null)
        {
          // Construct the XPath expression to get 
          //  the required value node.
          XmlNode n = xmlDoc.SelectSingleNode("/options/option[@key='" + keyName + "']/@value");
          // The key is pasted into the XPath, so a key containing an apostrophe breaks the
          // expression and is reported as an error.
          if(n != null)
          {
            retVal = n.Value;
          }
        }
      }
      catch(Exception ex)
      {
        DebugLog.Instance.REPORT(ex);
      }

      return retVal;
    }

    /// <summary>
    /// Set the selected option with a value.
    /// </summary>
    /// <param name="keyName">optionname</param>
    /// <param name="optionValue">new key value, please ensure it is not empty string or null</param>
    /// <returns>status</returns>
    public bool SetOption(string keyName, string optionValue)
    {
      bool retVal = false;

      try
      {
        // Get the actual document.
        if(xmlDoc != null)
        {
          // Construct the XPath expression to 
          //   get the required options key value node.
          XmlNode n = xmlDoc.SelectSingleNode("/options/option[@key='" + keyName + "']/@value");
          // Set the new value.
          if(n != null)
          {
            // A null optionValue throws here and SetOption returns false; an unknown key is not
            // added, yet the file is still saved and true is returned.
            n.Value = optionValue.ToString();
          }
          // Save it to  a file.
          xmlDoc.Save(this.optionsXMLFileName);
          retVal = true;
        }
      }
      catch(Exception ex)
      {
        DebugLog.Instance.REPORT(ex);
      }

      return retVal;
    }

    /// <summary>
    /// Loads the stop words table into a hash.
    /// </summary>
    private void LoadStopWords()
    {
      StreamReader sr = null;
      try
      {
        // Create the hastable.
        stopWords = new Hashtable(400);
        // Open the StopWords text file.
        sr = new StreamReader(Application.StartupPath + "\\StopWords.txt");
        string temp;
        // Lines are stored exactly as read, while Search looks them up lower-cased, so only
        // lower-case entries ever match.
        while((temp = sr.ReadLine()) != null)
        {
          if(temp.Length > 0)
          {
            try
            {
              // Add to the hash. 
              //   If the key already exists an exception is thrown which is to be ignored.
              stopWords.Add(temp, temp);
            }
            catch(Exception )
            {
            }
          }
        }
      }
      catch(Exception ex)
      {
        // If the file cannot be opened, stopWords is an empty table, so every word is searched and
        // none is reported as a stop word.
        DebugLog.Instance.REPORT(ex);
      }
      finally
      {
        if(sr != null)
        {
          try
          {
            sr.Close();
          }
          catch(Exception )
          {
          }
        }
      }
    }
  }
}
