namespace RSSConnect
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Data.OleDb;
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.XPath;

  public class OLEDBHelper : DBHelperBase
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    /// <param name="connectionString"></param>
    public OLEDBHelper(string connectionString)
    {
      this.connectionString = connectionString;
    }

    /// <summary>
    /// Verify and make sure the connection string is valid.
    /// </summary>
    public override bool TestConnection()
    {
      // Returns true only when a non-empty connection string opens; a null or empty string yields
      // false without recording lastError.
      bool retVal = false;
      OleDbConnection conn = new OleDbConnection();

      try
      {
        // Verify if connection is ok.
        if(connectionString != null && connectionString.Length > 0)
        {
          conn.ConnectionString = connectionString;
          conn.Open();
          retVal = true;
        }
      }
      catch(Exception ex)
      {
        lastError = ex.Message;
        DebugLog.Instance.REPORT(ex);
        // Do not handle exception here.
        //   Calling methods should check for the retval.
      }
      finally
      {
        try
        {
          // Close the connection if open.
          if(conn.State == ConnectionState.Open)
          {
            conn.Close();
          }
        }
        catch(Exception)
        {
        }
      }

      return retVal;
    }

    /// <summary>
    /// Search through the database.
    /// </summary>
    /// <param name="searchCriteria">Search for text.</param>
    /// <param name="searchType">All or any of the words.</param>
    /// <returns>Dataset containing the records as in original xml file.</returns>
    public override DataSet Search(string searchCriteria, searchTypeEnum searchType)
    {
      DataSet retVal = new DataSet("RSSConnectSearchResults");
      OleDbConnection dbConnection = new OleDbConnection(this.connectionString);

      DebugLog.Instance.DEBUG3("Search started...");

      try
      {
        dbConnection.Open();

        // Select the Title, Date, Link, Description
        //   fields for the resulting row ids.
        string feedsSQL = "SELECT [Title], [Date], [Link], [Description] " +
          "FROM [tblFeeds] WHERE [RowID] IN (";

        // From the Index return all the RowIDs(on Feeds table!)
        //   that match the NON-stop words.
        string matchSQL = "SELECT [FeedsRowIDs] FROM [tblIndex] WHERE [Word] = ";

        // Load the indexword string with just the stop words for info.
        string indexWords = "";

        // Split the search string by Word Separators.
        string[] words = searchCriteria.Split(AppOptions.Instance.wordSep);

        // Assume that the search will return no rows.
        bool isEmptySearch = true;
        // Construct the resulting RowIDs by inspecting the Index 
        //  Table for each of the searched words.
        string resultRowIDs = "";
        foreach(string word in words)
        {
          try
          {
            // Single-character pieces and empty strings from adjacent separators are skipped, so
            // "a" or "," never reach the index.
            if(word != null && word.Length > 1)
            {
              // Skip stopwords. Just add it to the log.
              if(AppOptions.Instance.stopWords[word.ToLower()] != null)
              {
                // Stop words are not searched; they are collected with trailing spaces for the
                // Summary table's StopWords column.
                indexWords += word + " ";
              }
              else
              {
                // The first non-stop word seeds the result list, even when it matched no rows.
                bool isFirstWord = isEmptySearch;
                // If there are any non-stopwords then mark isEmptySearch flag.
                isEmptySearch = false;

                // Construct the query for the current word index.
                OleDbCommand cmd = new OleDbCommand(matchSQL + "?", dbConnection);
                // The word is matched with its original case, while the stop-word lookup above
                // uses the lower-cased form.
                cmd.Parameters.AddWithValue("@Word", word);
                // Execute the search query 
                //  to get the row id(s) that match the current word index on Feeds Table.
                string rowIDs = Convert.ToString(cmd.ExecuteScalar());

                // This is the first iteration 
                //  of the current multi word search criteria.
                if(isFirstWord)
                {
                  // Later words only add to or narrow this list, so an empty list stays empty in
                  // an all-words search.
                  resultRowIDs = rowIDs;
                }
                    // An any-words search appends the row ids
                    //  found for the current word.
                else if(searchType == searchTypeEnum.anyWords)
                {
                  // Lists are concatenated, so a row matching two words appears twice, e.g.
                  // "3,7," + "7,9," gives "3,7,7,9,".
                  resultRowIDs += rowIDs;
                }
                else
                {
                  // Otherwise keep only the rows that
                  //  also matched the previous words.

                  // Search through to find what rows overlap.
                  string goodRowIDs = "";
                  //Walk through prev result ids found and
                  //  see if present them with what is currently found.
                  string[] pIDs = resultRowIDs.Split(',');
                  // Both lists end with a comma, so Split yields a trailing empty entry that the
                  // length checks below skip.
                  string[] cIDs = rowIDs.Split(',');

                  foreach(string pID in pIDs)
                  {
                    if(pID != null && pID.Length > 0)
                    {
                      foreach(string cID in cIDs)
                      {
                        if(cID != null && cID.Length > 0)
                        {
                          try
                          {
                            // Ids are compared as integers, so text differences such as leading
                            // zeros do not prevent a match; a non-numeric id is logged and
                            // skipped.
                            if(Convert.ToInt32(cID) == Convert.ToInt32(pID))
                            {
                              goodRowIDs += cID + ",";
                              // Stopping at the first match keeps each previous id at most once in
                              // the intersection, e.g. "3,7," with "7,9," gives "7,".
                              break;
                            }
                          }
                          catch(Exception ex)
                          {
                            DebugLog.Instance.REPORT(ex);
                          }
                        }
                      }
                    }
                  }
                  // Overwrite the resultRowIDs string will all 
                  //  the ones that are present in the pIDs(prev id lists).
                  resultRowIDs = goodRowIDs;
                }
              }	// Stop Words
            }
          }
          catch(Exception ex)
          {
            // A failure on one word is logged and the loop moves on, so the result may reflect
            // only the remaining words.
            DebugLog.Instance.REPORT(ex);
          }
        }	// foreach()

        // When every entered word was a stop word or too short, no feed query runs and only the
        // Summary table is returned.
        if(!isEmptySearch)
        {
          // Parse the result row ids to construct an Array List.
          if(resultRowIDs != null)
          {
            int len = resultRowIDs.Length;
            if(len > 1)
            {
              // Drops the trailing comma every stored id list carries, turning "3,7," into "3,7"
              // for the IN clause.
              resultRowIDs = resultRowIDs.Substring(0, len - 1);
              // The ids come from tblIndex text, not user input, and are concatenated into the SQL
              // rather than passed as parameters.
              feedsSQL += resultRowIDs + ")";

              OleDbDataAdapter dataAdapter = new OleDbDataAdapter(feedsSQL, dbConnection);
              // Rows come back in the order the database returns them, not in the order of the id
              // list; duplicate ids still return each row once.
              dataAdapter.Fill(retVal);
            }
          }
        }

        // Setup a summary table object.
        DataTable dt = retVal.Tables.Add("Summary");

        // Add columns to the above datatable.
        dt.Columns.Add("SearchText");
        // Summary columns are read by position below, so the order SearchText, StopWords,
        // SearchDate must stay aligned with dr[0..2].
        dt.Columns.Add("StopWords");
        dt.Columns.Add("SearchDate");

        // Load the summary search table with one row.
        DataRow dr = dt.NewRow();
        dr[0] = searchCriteria;
        dr[1] = indexWords;
        dr[2] = DateTime.Now.ToString();
        dt.Rows.Add(dr);

        DebugLog.Instance.DEBUG3("Search over.");
      }
      catch(Exception ex)
      {
        lastError = ex.Message;
        DebugLog.Instance.REPORT(ex);
      }
      finally
      {
        try
        {
          // Close the connection if open.
          if(dbConnection.State == ConnectionState.Open)
          {
            dbConnection.Close();
          }
        }
        catch(Exception)
        {
        }
      }

      // On any failure the DataSet is still returned, possibly without the Summary table; callers
      // check lastError rather than a null result.
      return retVal;
    }

    /// <summary>
    /// When database is updated with new records, need to index it.
    /// </summary>
    /// <returns>number of records indexed</returns>
    public override int IndexDB()
    {
      DebugLog.Instance.DEBUG3("Database Indexing Started.");

      int recordCount = 0; // Number of records indexed.

      // Connect to the database
      OleDbConnection readerConnection = new OleDbConnection(this.connectionString);
      // A second connection is needed because readerConnection stays busy with the open reader
      // while index rows are written through indexConnection.
      OleDbConnection indexConnection = new OleDbConnection(this.connectionString);

      string indexSQL = "SELECT COUNT([Word]) FROM [tblIndex] WHERE [Word] = ?";

      try
      {
        // Open the db connections.
        readerConnection.Open();
        indexConnection.Open();

        OleDbCommand indexCmd = new OleDbCommand();
        indexCmd.Connection = indexConnection;

        // Get the row id, title and description of records whose Indexed flag is not set.
        OleDbCommand cmd = new OleDbCommand("SELECT [RowID], [Title], [Description] FROM " +
          "[tblFeeds] WHERE Indexed = 0", readerConnection);

        // Only rows with Indexed = 0 are read, so running this again processes just newly inserted
        // feeds.
        OleDbDataReader dr = cmd.ExecuteReader();
        Utility u = new Utility();
        while(dr.Read())
        {
          try
          {
            // Get the data.
            int rowID = dr.GetInt32(0);
            // A database NULL makes GetString throw rather than return null, so such a row is
            // logged and left unindexed for the next run.
            string titleText = dr.GetString(1);
            if(titleText == null)
            {
              titleText = "";
            }
            string descText = dr.GetString(2);
            if(descText == null)
            {
              descText = "";
            }

            // Get the index key words.
            Hashtable words = u.GetIndexWords(titleText + " " + descText);

            // Construct index entries in the db for each valid word.
            foreach(string word in words.Keys)
            {
              try
              {
                // Lookup the index entry. 
                // This returns a current list of rows that contain the word.
                indexCmd.Parameters.Clear();
                indexCmd.CommandText = indexSQL;
                indexCmd.Parameters.AddWithValue("@Word", word.Trim());
                // A count of zero means the word has no index row yet, so a new one is inserted
                // with a one-id list such as "12,".
                if(Convert.ToInt32(indexCmd.ExecuteScalar()) <= 0)
                {
                  // Insert the fresh word index.
                  indexCmd.Parameters.Clear();
                  indexCmd.CommandText = "INSERT INTO [tblIndex] " +
                    "([Word], [FeedsRowIDs]) VALUES (?, ?)";
                  indexCmd.Parameters.AddWithValue("@Word", word.Trim());
                  indexCmd.Parameters.AddWithValue("@FeedsRowIDs", rowID.ToString() + ",");
                }
                else
                {
                  // Update the index for this word by returning current list of rows 
                  //  that contain the word from tblIndex field FeedsRowIDs.
                  indexCmd.CommandText = "SELECT [FeedsRowIDs] FROM [tblIndex] " +
                    "WHERE [Word] = ?";
                  // The existing list keeps its trailing comma, so appending "12," to "3,7,"
                  // yields "3,7,12," with no separator fix-up.
                  string currRowIDS = Convert.ToString(indexCmd.ExecuteScalar());
                  currRowIDS = currRowIDS + rowID.ToString() + ",";
                  // Update the tblIndex with the RowID being indexed.
                  indexCmd.Parameters.Clear();
                  indexCmd.CommandText = "UPDATE [tblIndex] SET [FeedsRowIDs] = ? " +
                    "WHERE [Word] = ?";
                  indexCmd.Parameters.AddWithValue("@FeedsRowIDs", currRowIDS);
                  indexCmd.Parameters.AddWithValue("@Word", word.Trim());
                }
                // Runs whichever INSERT or UPDATE was prepared above; a failure for one word is
                // logged and indexing continues with the next word.
                indexCmd.ExecuteNonQuery();
              }
              catch(Exception ex)
              {
                DebugLog.Instance.REPORT(ex);
              }
            }	// For Each

            // Update the record to indicate that it has been indexed. 
            indexCmd.Parameters.Clear();
            // The row is marked indexed even if some of its words failed above, so those words are
            // not retried on a later run.
            indexCmd.CommandText = string.Format("UPDATE [tblFeeds] " +
              "SET [Indexed] = 1 WHERE [RowID] = {0}", rowID.ToString());
            // If this update fails, recordCount is not incremented and the row is reindexed next
            // time, appending its id to the lists again.
            indexCmd.ExecuteNonQuery();

            // Increment record count.
            recordCount++;
          }
          catch(Exception ex)
          {
            DebugLog.Instance.REPORT(ex);
          }
        }
      }
      catch(Exception ex)
      {
        lastError = ex.Message;
        DebugLog.Instance.REPORT(ex);
      }
      finally
      {
        try
        {
          // Close the connection if open.
          if(readerConnection.State == ConnectionState.Open)
          {
            readerConnection.Close();
          }
        }
        catch(Exception)
        {
        }
        try
        {
          if(indexConnection.State == ConnectionState.Open)
          {
            indexConnection.Close();
          }
        }
        catch(Exception)
        {
        }
      }

      DebugLog.Instance.DEBUG3("Database Indexing Complete. " + recordCount.ToString() + " records indexed.");
      // The count covers only rows fully marked as indexed, not the number of words written.
      return recordCount;
    }

    /// <summary>
    /// Add feeds' RSS element nodes to Feeds table in the Access file.
    /// </summary>
    /// <param name="feedIter">XPathNodeIterator that points to 
    ///  an source RSS file root element node.</param>
    /// <param name="nsManager">XMLNamespaceManager to use
    ///  to prefix XML namespaces and resolve value.</param>
    /// <returns>Number of records inserted into the database.</returns>
    protected override int InsertRecords(XPathNodeIterator feedIter, XmlNamespaceManager nsManager)
    {
      int retVal = 0;

      // Connect to the database
      OleDbConnection dbConnection = new OleDbConnection(this.connectionString);

      try
      {
        // Open the db connection.
        dbConnection.Open();

        while(feedIter.MoveNext())
        {
          try
          {
            XPathNavigator nav = feedIter.Current;

            // Extract item level link or use the guid 
            //   if the link doesn't exist.

            // These are required values to fetch from ALL feeds 
            //   being processed.
            string feedTitle = "";
            string feedDate = "";
            // Initialize to empty string.
            string feedLink = "";
            string feedDesc = "";

            try
            {
              // Default to link element.
              feedLink = Convert.ToString(nav.Evaluate("string(link)"));
              // Items without a link fall back to guid; an item with neither is stored with an
              // empty Link, and later such items count as duplicates of it.
              if(feedLink.Length <= 0)
              {
                // Try guid element.
                feedLink = Convert.ToString(nav.Evaluate("string(guid)"));
              }
            }
            catch(Exception)
            {
            }

            // Check to see if the record with that is already in the db.
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = dbConnection;
            string checkDupSQL = "SELECT COUNT([RowID]) FROM [tblFeeds] WHERE [Link] = ?";

            cmd.CommandText = checkDupSQL;
            // Duplicates are detected by Link alone, so an item whose title or text changed under
            // the same link is not stored again.
            cmd.Parameters.AddWithValue("@Link", feedLink);
            // Is it a duplicate record?
            if(Convert.ToInt32(cmd.ExecuteScalar()) <= 0)
            {
              // Try to get item level elements.
              try
              {
                feedTitle = Convert.ToString(nav.Evaluate("string(title)"));
              }
              catch(Exception)
              {
              }

              XPathExpression dateExp;
              try
              {
                dateExp = nav.Compile("string(pubDate)");
                feedDate = Convert.ToString(nav.Evaluate(dateExp));
                // Fallback to dc namespace
                if(feedDate.Length <= 0)
                {
                  // The dc prefix resolves only through nsManager, so the caller must have
                  // registered it; otherwise Evaluate throws and Date stays empty.
                  dateExp = nav.Compile("string(dc:date)");
                  dateExp.SetContext(nsManager);
                  feedDate = Convert.ToString(nav.Evaluate(dateExp));
                }
              }
              catch(Exception)
              {
              }

              XPathExpression descExp;
              try
              {
                // Try the xhtml body first.
                descExp = nav.Compile("string(xhtml:body)");
                // Description prefers xhtml:body, then content:encoded, then plain description; a
                // missing prefix registration ends the chain with an empty text.
                descExp.SetContext(nsManager);
                feedDesc = Convert.ToString(nav.Evaluate(descExp));
                if(feedDesc.Length <= 0)
                {
                  descExp = nav.Compile("string(content:encoded)");
                  // Resolve the content prefix.
                  descExp.SetContext(nsManager);
                  feedDesc = Convert.ToString(nav.Evaluate(descExp));
                  // Fallback to description element.
                  if(feedDesc.Length <= 0)
                  {
                    descExp = nav.Compile("string(description)");
                    feedDesc = Convert.ToString(nav.Evaluate(descExp));
                  }
                }
              }
              catch(Exception)
              {
              }

              string insertSQL = "INSERT INTO [tblFeeds] " +
                "([Title], [Date], [Link], [Description], [Indexed]) " +
                "VALUES (?, ?, ?, ?, 0)";
              // Execute the SQL.
              cmd.Parameters.Clear();
              cmd.CommandText = insertSQL;
              cmd.Parameters.AddWithValue("@Title", feedTitle);
              cmd.Parameters.AddWithValue("@Date", feedDate);
              cmd.Parameters.AddWithValue("@Link", feedLink);
              cmd.Parameters.AddWithValue("@Description", feedDesc);
              // New rows start with Indexed = 0 so IndexDB picks them up; the count returned is
              // the rows actually inserted.
              retVal += cmd.ExecuteNonQuery();
            }
            else // Duplicate feed, don't insert.
            {
              DebugLog.Instance.DEBUG3(feedLink + " is already in the database.");
            }
          }
          catch(Exception ex)
          {
            DebugLog.Instance.REPORT(ex);
          }
        }
      }
      catch(Exception ex)
      {
        lastError = ex.Message;
        DebugLog.Instance.REPORT(ex);
      }
      finally
      {
        try
        {
          // Close the connection if (still) open.
          if(dbConnection.State == ConnectionState.Open)
          {
            dbConnection.Close();
          }
        }
        catch(Exception)
        {
        }
      }

      return retVal;
    }
  }
}
