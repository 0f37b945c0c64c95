/*
 * Gathers the program's helper routines around a cache folder under the startup path. Feeds are
 * fetched with MSXML and saved as cache files named from their URL. For database export, a feed is
 * handed to the OLE DB or SQL helper chosen by the dbType option, after which the word index can
 * be refreshed. Searches use the same helper choice; their DataSet is written to
 * cache\SearchResult.xml, turned into RSS by one stylesheet and into cache\SearchResult.html by
 * the user's stylesheet. Other routines measure folder sizes, check for updates, split text into
 * index words and write a tree of feed nodes out as OPML.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using MSXML2;
using System.Reflection;

namespace RSSConnect
{
	/// <summary>
	/// Holds no state, so callers create an instance wherever they need one, as the SQL helper does
	/// while indexing.
	/// </summary>
	public class Utility
	{
        /// <summary>
        /// extension is a search pattern passed to Directory.GetFiles, e.g. "*.xml". A null pattern
        /// returns without logging, and each file that fails to delete is logged while the rest are
        /// still removed.
        /// </summary>
        public void ClearCacheFiles(string extension)
        {
            try
            {
                if(extension == null)
                    return;
                DebugLog.Instance.REPORT("Clearing Cache files " + extension + "...");
                // The cache folder sits under the startup path, the same folder
                // GetCacheFileNameFromUrl and the search result files use.
                string[] files = System.IO.Directory.GetFiles(Application.StartupPath + "\\cache", extension);
                foreach(string file in files)
                {
                    try
                    {
                        System.IO.File.Delete(file);
                    }
                    catch(Exception ex)
                    {
                        DebugLog.Instance.REPORT(ex);
                    }

                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
        }
        /// <summary>
        /// This function downloads the feed from any http location. It saves a copy in the cache directory
        /// </summary>
        public DOMDocument30Class DownloadAndSave(string downloadUrl, string localFileName, bool checkInCache) 
        {
            // A document object is returned whenever one was created, even after a failure, so
            // callers must check its content. A null URL or file name, or an empty URL, returns it
            // unloaded.
            DOMDocument30Class xmlDoc = null;
            
            try
            {
                xmlDoc = new DOMDocument30Class();
                // Synchronous mode makes load() finish before returning, and ServerHTTPRequest
                // makes MSXML fetch URLs through its server HTTP stack. With validation and
                // external resolution off, parsing stays with the document itself.
                xmlDoc.async=false;
                xmlDoc.validateOnParse = false;
                xmlDoc.setProperty("ServerHTTPRequest", true);
                xmlDoc.resolveExternals = false;

                if(downloadUrl==null || localFileName == null)
                    return xmlDoc;
                if(downloadUrl.Length <=0)
                    return xmlDoc;

                // tempUrl is the source actually loaded: the URL, or the cache file when
                // checkInCache is set and that file exists.
                string tempUrl = downloadUrl;
                // let us first check if the file exists in the cache
                if ( !checkInCache || !File.Exists(localFileName) )
                {
                    DebugLog.Instance.DEBUG2("Downloading " + downloadUrl + " to " + localFileName);
                }
                else
                {
                    // just load it from the local file
                    tempUrl = localFileName;
                }

                DebugLog.Instance.DEBUG2("Loading " + tempUrl + "...");
                bool success = xmlDoc.load(tempUrl);

                // if load fails
                // if file was already in cache it will not get downloaded
                // and that means atleast we have something to display to the user
                // otherwise let us use XMLHTTP to download the file
                if(success==false)
                {
                    // The XMLHTTP fallback runs only when the failed load came from the network; a
                    // failed cache load is reported without downloading.
                    if(!checkInCache || !File.Exists(localFileName))
                    {
                        DebugLog.Instance.REPORT("Failed while loading XML document " + tempUrl + " " + xmlDoc.parseError.reason);
                        // load using XMLHTTP
                        DebugLog.Instance.REPORT("Trying XMLHTTP...");
                        XMLHTTP30Class xmlHttp = new XMLHTTP30Class();
                        Object nil = null;
                        // Synchronous GET with no user, password or request body.
                        xmlHttp.open("GET", tempUrl, false, nil, nil);
                        xmlHttp.send(nil);
                        // Only a 200 response is written to the cache; any other status leaves
                        // success false.
                        if(xmlHttp.status == 200)
                        {
                            // The response text is written as UTF-8, the encoding an XML
                            // declaration most often names, and then reloaded from disk, so the
                            // document is parsed from the cached copy.
                            StreamWriter sw = new StreamWriter(localFileName, false, System.Text.Encoding.UTF8);
                            sw.Write(xmlHttp.responseText);
                            sw.Close();
                            tempUrl = localFileName;
                            success = xmlDoc.load(tempUrl);
                        }
                    }
                }
                // if load succeeds, save it
                if(success == true)
                {
                    // After the XMLHTTP fallback with checkInCache set, the file now exists, so
                    // this branch is skipped and the written copy is kept. With checkInCache
                    // clear, the loaded document is saved over it.
                    if(!checkInCache || !File.Exists(localFileName))
                    {
                        xmlDoc.save(localFileName);
                        DebugLog.Instance.DEBUG2("Successfully loaded and saved to " + tempUrl);
                    }
                    else
                    {
                        DebugLog.Instance.DEBUG2("Successfully loaded " + tempUrl);
                    }
                }
                else
                {
                    DebugLog.Instance.REPORT("Failed while loading XML document " + tempUrl);
                    DebugLog.Instance.REPORT(xmlDoc.parseError.reason);
                }
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Adds the file lengths in this folder and, recursively, in every subfolder. An error at
        /// one level is logged and that level's running total is returned upward, so the sum can be
        /// partial.
        /// </summary>
        public long GetDirSizeInBytes(DirectoryInfo dirInfo)
        {
            long size = 0;
            try
            {
                FileInfo[] files = dirInfo.GetFiles();
                foreach (FileInfo file in files)
                    size+=file.Length;
                DirectoryInfo[] subDirs = dirInfo.GetDirectories();
                foreach(DirectoryInfo subDir in subDirs)
                    size+=GetDirSizeInBytes(subDir);
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return size;
        }
        /// <summary>
        /// Up to 1023 bytes is shown as bytes, below 1 MiB as whole KB by integer division, and
        /// larger sizes as MB rounded to two places. E.g. 1536 gives "1 KB", 1572864 gives "1.5
        /// MB", and 0 or a negative count gives "0 bytes".
        /// </summary>
        public string FolderSizeToString(long folderSizeInBytes)
        {
            string sizeInString="";
            try
            {
                if(folderSizeInBytes <=0)
                {
                    sizeInString = "0 bytes";
                }
                else if(folderSizeInBytes < 1024)
                {
                    sizeInString = folderSizeInBytes.ToString() + " bytes";
                }
                else if(folderSizeInBytes >=1024 && folderSizeInBytes<(1024*1024))
                {
                    sizeInString = Convert.ToInt32(folderSizeInBytes/1024).ToString() + " KB";
                }
                else
                {
                    // Dividing by the double 1024*1024.00 keeps the fraction that integer division
                    // would drop.
                    decimal z = Convert.ToDecimal(folderSizeInBytes/(1024*1024.00));
                    z = Math.Round(z, 2);
                    sizeInString = z.ToString() + " MB";
                }
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return sizeInString;
        }
        /// <summary>
        /// Builds the cache path by removing the http scheme prefix and the characters / : # ? \ =
        /// - _ and adding ".cache.xml". E.g. a URL reading host/a/b.xml?x=1 after the scheme maps
        /// to cache\hostab.xmlx1.cache.xml. A null URL returns an empty string.
        /// </summary>
        public string GetCacheFileNameFromUrl(string feedUrl)
        {
            string fileName = "";
            try
            {
                if(feedUrl!=null)
                {
                    fileName = feedUrl.Replace("http://", "").Replace("/", "").Replace(":", "").Replace("#", "").Replace("?", "").Replace("\\", "").Replace("=", "").Replace("-", "").Replace("_","");
                    fileName = Application.StartupPath + "\\cache\\" + fileName + ".cache.xml";
                }
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return fileName;
        }

        /// <summary>
        /// Check online for application updates
        /// Current version lets us pass the current application version
        /// the url should return a list of new updates
        /// </summary>
        public string CheckForAppUpdates()
        {
            // This message is returned unchanged when the check fails or the response lists no
            // updates.
            string retVal="No new RSSConnect releases are available at this time. Please check back later.";
            IXMLDOMNodeList updNodes;
            Int32 totnodes, cnode;
            IXMLDOMNode curNode;
            string tempStr;
            DOMDocument30Class xmlDoc = null;

            try
            {

                xmlDoc = new DOMDocument30Class();
                DebugLog.Instance.DEBUG3("Checking for application updates...");
                xmlDoc.async=false;
                xmlDoc.validateOnParse = false;
                xmlDoc.setProperty("ServerHTTPRequest", true);
                xmlDoc.resolveExternals = false;

                // let us first check if the file exists 
                string tempUrl = AppOptions.Instance.GetOption("applicationUpdateUrl");
                // A missing or empty applicationUpdateUrl option falls back to the built-in
                // address. Either way the running assembly's version is appended as text, so the
                // URL must end where a version value belongs.
                if(tempUrl==null || (tempUrl!=null && tempUrl.Length <=0))
                    tempUrl = "http://www.IxsaFen.example/RSSConnect/RSSConnectUpdates.asp?curVer=";

                Assembly assembly = Assembly.GetExecutingAssembly();

                tempUrl += assembly.GetName().Version.ToString();

                DebugLog.Instance.DEBUG3("Loading " + tempUrl);
                bool success = xmlDoc.load(tempUrl);

                if(success)
                {
                    // Each /appUpdates/update element adds one paragraph. Its attributes are read
                    // by position: the first is the version, the third is the text after it and
                    // the second is the place to visit, so attribute order in the response
                    // matters.
                    updNodes = xmlDoc.selectNodes("/appUpdates/update");

                    if(updNodes.length > 0)
                    {
                        retVal="";

                        totnodes = updNodes.length;
                        for(cnode =0; cnode <totnodes; cnode++)
                        {
                            // nextNode walks the list in document order, once per counted node.
                            curNode = updNodes.nextNode();
                            tempStr = string.Format("Version {0} is now available. {1}\nVisit {2} for more information.\n\n", 
                                curNode.attributes.get_item(0).text, 
                                curNode.attributes.get_item(2).text, 
                                curNode.attributes.get_item(1).text);
                            retVal+= tempStr;
                        }
                    }

                }// if
                else
                {
                    DebugLog.Instance.DEBUG3("Load failed! " + xmlDoc.parseError.reason);
                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            finally
            {
                try
                {
                    // The MSXML document is a COM object, so it is released here rather than left
                    // to the finalizer.
                    if(xmlDoc!=null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(xmlDoc);
                }
                catch(Exception)
                {
                }
            } 
            return retVal;
        }

        /// <summary>
        /// Returns the distinct words of dataString in a Hashtable, with each word as both key and
        /// value. A token is kept when it is longer than one character after trimming, doesn't
        /// start with a digit, isn't a stop word (checked in lower case) and holds no space or tab.
        /// E.g. with space as a separator, "RSS 2 feeds RSS 2005" keeps "RSS" and "feeds".
        /// </summary>
        public Hashtable GetIndexWords(string dataString)
        {
            Hashtable retVal = new Hashtable(100);
            string[] splitWordsArray;
            try
            {
                splitWordsArray = 
                    dataString.Split(AppOptions.Instance.wordSep);

                foreach(string str in splitWordsArray)
                {
                    if(str.Trim().Length>1)
                    {
                        if( (str[0] >= '0' && str[0]<='9') == false)
                        {
                            if( AppOptions.Instance.stopWords[str.ToLower()] == null && 
                                str.IndexOf(" ")<0 && 
                                str.IndexOf("\t")<0)
                            {
                                try
                                {
                                    // Add throws on a key already present and the exception is
                                    // ignored, so repeats collapse to one entry. Keys compare
                                    // case-sensitively, so "RSS" and "rss" are both kept.
                                    retVal.Add(str, str);
                                }catch(Exception)
                                {
                                }
                            }
                        }
                    }
                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return retVal;
        }
        /// <summary>
        /// Renders a search DataSet as HTML in three steps that share cache\SearchResult.xml. The
        /// dataset XML is saved, converted to RSS by DataSetXMLToRSS.xslt and saved over the same
        /// file; then the stylesheet named by the xsltFile option turns that file into
        /// outputHTMLFileName. Returns true only when every step completes.
        /// </summary>
        public bool DataSetToHTMLFile(DataSet sourceDataSet, string outputHTMLFileName)
        {
            bool retVal = false;
            string xmlFile = Application.StartupPath + "\\cache\\SearchResult.xml";

            try
            {

                // let us construct an XML file from the dataset
                XmlDocument doc = new XmlDocument();
                // A null resolver stops loading from fetching external DTDs or entities.
                doc.XmlResolver = null;
                // GetXml serializes every table of the set, including Summary, for the first
                // stylesheet.
                doc.LoadXml(sourceDataSet.GetXml());
                doc.Save(xmlFile);


                // now let us transform the dataset XML to RSS 1.0
                XslTransform xslt = new XslTransform();
                xslt.Load(Application.StartupPath + "\\DataSetXMLToRSS.xslt");
                MemoryStream ms = new MemoryStream();
                xslt.Transform(doc, null, ms);
                // The stream is rewound after the transform writes to it; otherwise Load would
                // start at the end and find no data.
                ms.Position=0;
                doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(ms);
                doc.Save(xmlFile);


                // now let us proceed with the xml to html conversion
                string style  = AppOptions.Instance.GetOption("xsltFile");
                style = Application.StartupPath + "\\style\\" + style;
                xslt.Load(style);
                // The file-path overload reads the RSS just saved to SearchResult.xml, not the
                // in-memory document.
                xslt.Transform(xmlFile, outputHTMLFileName);
                ms.Close();

                retVal = true;
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return retVal;
        }

        /// <summary>
        /// This function allows us to export the XML feed to the database
        /// </summary>
        /// <returns>int[] no. of records inserted, no. of records indexed</returns>
        public int[] ExportFeedToDatabase(string feedUrl)
        {
            // Both counts stay 0 unless the export runs, so a failed connection test returns {0,
            // 0}.
            int[] retVal = new int[2];
            try
            {
                DBHelperBase dbHelper;
                string localFileName = this.GetCacheFileNameFromUrl(feedUrl);					
                // The export reads the cache file, not the returned document, so a copy already in
                // the cache is used when one exists.
                this.DownloadAndSave(feedUrl, localFileName, true);					

                // Any dbType other than OLEDB, in any letter case, selects the SQL Server helper.
                if(AppOptions.Instance.GetOption("dbType").ToUpper().CompareTo("OLEDB") == 0)
                {
                    dbHelper = new OLEDBHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                else
                {
                    dbHelper = new SQLMSDEHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                if(dbHelper.TestConnection() == true)
                {
                    retVal = dbHelper.ExportFeedToDB(localFileName);
                }
                else
                {
                    MessageBox.Show("Failed while connecting to the database.", 
                        Application.ProductName);
                }

                // The index refresh runs only when updateIndexAfterExport is exactly "1" and the
                // second count is above zero.
                if(AppOptions.Instance.GetOption("updateIndexAfterExport").CompareTo("1")==0 && 
                    retVal[1]>0)
                {
                    this.RefreshDBIndex();
                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }

            return retVal;
        }

        /// <summary>
        /// Creates a helper of the configured type, tests the connection and runs IndexDB. Returns
        /// 0 after showing a message box when the test fails, or after logging an exception.
        /// </summary>
        public int RefreshDBIndex()
        {
            int countIndexed = 0;
            try
            {
                DBHelperBase dbHelper;
                if(AppOptions.Instance.GetOption("dbType").ToUpper().CompareTo("OLEDB") == 0)
                {
                    dbHelper = new OLEDBHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                else
                {
                    dbHelper = new SQLMSDEHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                if(dbHelper.TestConnection() == true)
                {
                    countIndexed = dbHelper.IndexDB();
                }
                else
                {
                    MessageBox.Show("Failed while connecting to the database.", 
                        Application.ProductName);
                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return countIndexed;

        }

        /// <summary>
        /// The fixed result path is returned whether or not a search ran, so when the connection
        /// test fails the file there may still hold an earlier result.
        /// </summary>
        public string PerformSearch(string searchText, searchTypeEnum searchType)
        {
            string outputFileName = Application.StartupPath + "\\cache\\SearchResult.html";
            try
            {
                DBHelperBase dbHelper;
                if(AppOptions.Instance.GetOption("dbType").ToUpper().CompareTo("OLEDB") == 0)
                {
                    dbHelper = new OLEDBHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                else
                {
                    dbHelper = new SQLMSDEHelper(AppOptions.Instance.GetOption("connectionString"));
                }
                if(dbHelper.TestConnection() == true)
                {
                    this.DataSetToHTMLFile(dbHelper.Search(searchText, searchType), outputFileName);
                }
                else
                {
                    MessageBox.Show("Failed while connecting to the database.", 
                        Application.ProductName);
                }

            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return outputFileName;
        }
        /// <summary>
        /// Replaces the platform's invalid path characters and / \ * ? : " with underscores, e.g.
        /// "a/b:c?" becomes "a_b_c_". A null name throws inside the try and is returned as null.
        /// </summary>
        public string GetValidFileName(string inputFileName)
        {
            string retVal = inputFileName;
            try
            {
                foreach(char c in Path.InvalidPathChars)
                    retVal = retVal.Replace(c, '_');
                retVal = retVal.Replace('/', '_');
                retVal = retVal.Replace('\\', '_');
                retVal = retVal.Replace('*', '_');
                retVal = retVal.Replace('?', '_');
                retVal = retVal.Replace(':', '_');
                retVal = retVal.Replace('"', '_');
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            return retVal;
        }

        public bool ExportNodeToOPMLFile(TreeNode nodeToExport, string outputFileName)
        {
            bool retVal = false;
            if(nodeToExport==null || outputFileName == null || 
                outputFileName.Length <=0)
            {
                return retVal;
            }
            XmlTextWriter writer =null;
            try
            {
                // The writer encodes UTF-16, and the declaration is written by hand with the
                // matching encoding name.
                writer = new XmlTextWriter(outputFileName, System.Text.Encoding.Unicode);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-16'");
                writer.WriteStartElement("opml");
                writer.WriteAttributeString("version", "1.0");
                writer.WriteStartElement("head");
                string title = nodeToExport.Text;
                // A node whose text equals the application name gets a fixed longer title, the
                // same replacement BuildOPMLOutlineNodes applies to outline text.
                if(title.CompareTo("RSSConnect")==0)
                {
                    title = "RSSConnect by IxsaFen.example";
                }
                writer.WriteElementString("title", title);
                // The time is converted to UTC and formatted with "r", which gives an RFC 1123
                // date.
                writer.WriteElementString("dateCreated", DateTime.Now.ToUniversalTime().ToString("r"));
                writer.WriteEndElement();	// end head

                writer.WriteStartElement("body");
                // Outline building catches its own errors, so a failure inside the tree still
                // leaves retVal true here.
                this.BuildOPMLOutlineNodes(writer, nodeToExport);
                writer.WriteEndElement();	// end body
                writer.WriteEndElement();	// end opml
                retVal = true;
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
            finally
            {
                // Closing in finally flushes and releases the file even when writing throws.
                if(writer!=null)
                    writer.Close();
            }
            return retVal;
        }
        /// <summary>
        /// Writes one outline element for the node, with its children nested inside it. text and
        /// title carry the same label, and type plus xmlUrl are added only when the node's tag has
        /// a feed URL.
        /// </summary>
        private void BuildOPMLOutlineNodes(XmlWriter writer, TreeNode nodeToExport)
        {
            if(nodeToExport==null || writer == null)
                return;
            try
            {
                string text = nodeToExport.Text;
                if(text.CompareTo("RSSConnect")==0)
                {
                    text = "RSSConnect by IxsaFen.example";
                }

                writer.WriteStartElement("outline");
                writer.WriteAttributeString("text", text);
                writer.WriteAttributeString("title", text);
                if(nodeToExport.Tag !=null)
                {
                    // A Tag of another type makes this cast throw; the catch below logs it, and
                    // the node's children are not written.
                    TreeNodeTag tag = (TreeNodeTag)nodeToExport.Tag;
                    if(tag.feedUrl!=null)
                    {
                        writer.WriteAttributeString("type", "rss");
                        writer.WriteAttributeString("xmlUrl", tag.feedUrl);
                    }
                }
                foreach(TreeNode childNode in nodeToExport.Nodes)
                {
                    if(childNode != null)
                    {
                        // Flushes what has been written so far before descending into each child.
                        writer.Flush();
                        this.BuildOPMLOutlineNodes(writer, childNode);
                    }
                }

                writer.WriteEndElement();
            }
            catch(Exception e)
            {
                DebugLog.Instance.REPORT(e);
            }
        }
        #region Utility constructor
        public Utility()
        {

        }
        #endregion
	}

    /// <summary>
    /// Per-node data kept in a TreeNode's Tag and read back by BuildOPMLOutlineNodes; a new tag has
    /// no URLs and the feedNode kind.
    /// </summary>
    internal class TreeNodeTag
    {
        public string feedUrl;
        public string opmlUrl;
        public nodeTypeEnum nodeType;
        public TreeNodeTag()
        {
            this.feedUrl=null;
            this.opmlUrl = null;
            this.nodeType = nodeTypeEnum.feedNode;
        }

    }

    /// <summary>
    /// Holds one shared flag, IsInThread, which starts false.
    /// </summary>
    internal class Synchronizer
    {
        public bool IsInThread;
        public Synchronizer()
        {
            this.IsInThread = false;
        }
    }
    /// <summary>
    /// This class holds the feed url and the title
    /// It is used to pass this detail back to the frmMain
    /// This is to enable the user to try out "manual discovery" of feeds in hyperlinked sites
    /// </summary>
    public class NewFeedInfo
    {
        public string feedUrl;
        public string feedTitle;
        public string parentFolderName;
        public NewFeedInfo()
        {
            this.feedUrl = null;
            this.feedTitle = null;
            this.parentFolderName = null;
        }
    }



}
