/*
 * Stores RSS items in a SQL Server database, builds a word index over them and answers word
 * searches from that index. InsertRecords reads items from an XPath iterator and adds each item
 * with a new link to tblFeeds with Indexed set to 0. IndexDB later reads those unindexed rows,
 * records each word in tblIndex as a comma-terminated list of row ids, and sets Indexed to 1.
 * Search splits the query on the same separators the indexer uses, looks up each word's id list,
 * combines the lists by union or intersection, and loads the matching tblFeeds rows plus a Summary
 * table. Each method opens its own connection from the stored connection string, logs failures,
 * keeps the last message in lastError and closes the connection in finally.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using System.Data.SqlClient;

namespace RSSConnect
{
    /// <summary>
    /// SQL Server implementation of DBHelperBase; connectionString and lastError are inherited
    /// fields, since this class only assigns and reads them.
    /// </summary>
    public class SQLMSDEHelper : DBHelperBase
    {
        /// <summary>
        /// Only stores the string; nothing connects until a method opens its own SqlConnection.
        /// </summary>
        public SQLMSDEHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }
        #region DBHelperBase implementation
        /// <summary>
        /// Returns true only when the connection string is non-empty and a connection opens. A null
        /// or empty string returns false without recording an error, while a failed open records
        /// its message in lastError.
        /// </summary>
        public override bool TestConnection()
        {
            bool result = false;


            // The connection is created outside the try so finally can check its state even when
            // Open throws.
            SqlConnection con = new SqlConnection();
            try
            {
                if(this.connectionString!=null && this.connectionString.Length >0)
                {
                    con.ConnectionString = this.connectionString;
                    con.Open();
                    result = true;
                }
                

            }
            catch(Exception e)
            {
                // Only the message is kept in lastError; the full exception goes to the debug log.
                this.lastError = e.Message;
                DebugLog.Instance.REPORT(e);
                
            }
            finally
            {
                // Closing is wrapped separately so a failure while closing can't replace the
                // result already computed.
                try
                {
                    if(con.State == ConnectionState.Open)
                        con.Close();
                }
                catch(Exception)
                {
                } 
            }

            return result;
        }

        
        /// <summary>
        /// The matched rows land in the first table when any are found, and a Summary table is
        /// added after them. If the connection or the final query fails, the set comes back partial
        /// and lastError holds the message.
        /// </summary>
        public override DataSet Search(string searchCriteria, searchTypeEnum searchType)
        {
            DataSet ds = new DataSet("RSSConnectSearchResults");
            SqlConnection con = new SqlConnection(this.connectionString);
            DebugLog.Instance.DEBUG3("Search started...");
            try
            {
                con.Open();
                // The id list built below is appended inside these parentheses, so the query is
                // complete only once the closing parenthesis is added.
                string sql = "SELECT [Title], [Date], [Link], [Description] FROM [tblFeeds] WHERE [RowID] IN (";
                // tblIndex holds one row per word, and its FeedsRowIDs is the comma-terminated id
                // list written by IndexDB, e.g. "3,7,".
                string matchSql = "SELECT [FeedsRowIDs] FROM [tblIndex] WHERE [Word] = @word";
                // Collects the skipped stop words for the Summary table.
                string wordsIgnored ="";
                // GetIndexWords in Utility splits on the same wordSep separators, so query words
                // line up with indexed words.
                string[] words = searchCriteria.Split(AppOptions.Instance.wordSep);
                // Stays true until a word is actually looked up; if every word is a stop word or
                // one character long, no feed query runs.
                bool isEmptySearch = true;
                string searchRowIds = "";
                foreach(string word in words)
                {
                    try
                    {
                        // One-character words are dropped without being reported as ignored.
                        if(word != null && word.Length>1)
                        {
                            // The stop-word table is keyed in lower case, so this check ignores
                            // case, while the index lookup below uses the word as typed.
                            if(AppOptions.Instance.stopWords[word.ToLower()] != null)
                            {
                                wordsIgnored += word + " ";
                            }
                            else
                            {
                                // Captured before isEmptySearch is cleared, so only the first
                                // looked-up word is treated as the seed.
                                bool isFirstWord = isEmptySearch;
                                isEmptySearch = false;
                                SqlCommand cmd = new SqlCommand(matchSql, con);
                                cmd.Parameters.AddWithValue("@word", word);
                                // Convert.ToString turns a missing index row into an empty string,
                                // so an unknown word contributes no ids.
                                string rowIDs = Convert.ToString(cmd.ExecuteScalar());
                                // The first word that is not a stop word seeds the list, even when
                                // it matched no rows.
                                if(isFirstWord)
                                    searchRowIds = rowIDs;
                                else if(searchType == searchTypeEnum.anyWords)
                                {
                                    // Each stored list ends with a comma, so plain concatenation
                                    // keeps the format: "1,4," plus "4,9," gives "1,4,4,9,", and
                                    // the repeated id matches the same row once inside IN.
                                    searchRowIds += rowIDs;
                                }
                                else
                                {
                                    // Intersection, used for allWords and exactPhrase alike: each
                                    // earlier id that also appears in this word's list is kept.
                                    // E.g. "1,4,9," with "4,9,12," gives "4,9,". Once the seed or
                                    // any later word yields nothing, the result stays empty.
                                    string commonIds = "";
                                    string[] prevIds = searchRowIds.Split(',');
                                    string[] curIds = rowIDs.Split(',');
                                    foreach(string prevId in prevIds)
                                    {
                                        if(prevId!=null && prevId.Length>0)
                                        {
                                            foreach(string curId in curIds)
                                            {
                                                if(curId!=null && curId.Length>0)
                                                {
                                                    try
                                                    {
                                                        // Ids are compared as integers; a pair that doesn't
                                                        // parse is logged and skipped.
                                                        if(Convert.ToInt32(curId) == Convert.ToInt32(prevId))
                                                        {
                                                            commonIds+=curId+",";
                                                            // Stopping at the first match adds each earlier id
                                                            // at most once per pass.
                                                            break;
                                                        }
                                                    }catch(Exception ex)
                                                    {
                                                        DebugLog.Instance.REPORT(ex);
                                                    }
                                                    
                                                }
                                            }
                                        }
                                    }
                                    searchRowIds = commonIds;
                                }
                     
                            }
                        }
                    }catch(Exception e)
                    {
                        DebugLog.Instance.REPORT(e);
                    }

                }

                if(isEmptySearch == false && searchRowIds != null)
                {
                    int searchRowIdsLength = searchRowIds.Length;
                    // A usable list is at least one digit plus its trailing comma, so it must be
                    // longer than one character.
                    if(searchRowIdsLength > 1)
                    {
                        // Drops the trailing comma, e.g. "4,9," becomes "4,9".
                        searchRowIds = searchRowIds.Substring(0, searchRowIdsLength-1);
                        StringBuilder idList = new StringBuilder();
                        // Each id is re-parsed as an integer and written back, so only numeric
                        // text is concatenated into the IN clause.
                        foreach(string id in searchRowIds.Split(','))
                        {
                            int rowId;
                            if(int.TryParse(id.Trim(), out rowId))
                            {
                                if(idList.Length > 0)
                                    idList.Append(',');
                                idList.Append(rowId);
                            }
                        }
                        // If no id parses, no feed query runs and the result holds only the
                        // Summary table.
                        if(idList.Length > 0)
                        {
                            sql += idList.ToString() + ")";

                            SqlDataAdapter  da = new SqlDataAdapter(sql, con);
                            da.Fill(ds);
                        }
                    }

                }

                // now add a summary table
                DataTable dt = ds.Tables.Add("Summary");
                // The Summary row records the raw query text, the ignored stop words and the local
                // time of the search.
                dt.Columns.Add("SearchText");
                dt.Columns.Add("StopWords");
                dt.Columns.Add("SearchDate");
                DataRow dr = dt.NewRow();
                dr[0] = searchCriteria;
                dr[1] = wordsIgnored;
                dr[2] = DateTime.Now.ToString();
                dt.Rows.Add(dr);
                DebugLog.Instance.DEBUG3("Search over.");
            }
            catch(Exception e)
            {
                this.lastError = e.Message;
                DebugLog.Instance.REPORT(e);
                
            }
            finally
            {
                try
                {
                    if(con.State == ConnectionState.Open)
                        con.Close();
                }
                catch(Exception)
                {
                } 
            }
            return ds;
        }

        /// <summary>
        /// Indexes every tblFeeds row with Indexed = 0 and returns how many rows were processed and
        /// marked. Rows that throw are logged, left unmarked and read again on a later call.
        /// </summary>
        public override int IndexDB()
        {
            DebugLog.Instance.DEBUG3("Database Indexing Started.");
            int count = 0;
            SqlConnection con = new SqlConnection(this.connectionString);
            // A second connection is needed because the open reader keeps con busy; SqlClient
            // allows one open reader per connection without MARS, so all index reads and writes go
            // through indexCon.
            SqlConnection indexCon = new SqlConnection(this.connectionString);
            
            string exists = "SELECT COUNT([Word]) FROM [tblIndex] WHERE [Word] = @word";

            try
            {
                con.Open();
                indexCon.Open();
                SqlCommand indexCmd = new SqlCommand();
                indexCmd.Connection = indexCon;
                // Only unindexed rows are read, so the Indexed = 0 written by InsertRecords marks
                // the pending work.
                SqlCommand cmd = new SqlCommand("SELECT [RowID], [Title], [Description] FROM [tblFeeds] WHERE Indexed = 0", con);
                SqlDataReader reader = cmd.ExecuteReader();
                Utility helper = new Utility();
                
                while(reader.Read())
                {
                    try
                    {
                        int feedsRowId = reader.GetInt32(0);
                        string title = reader.GetString(1);
                        if(title == null) title="";
                        string description = reader.GetString(2);
                        if(description==null) description="";
                        // GetIndexWords returns the distinct words of title and description,
                        // without stop words, single characters or tokens starting with a digit.
                        Hashtable stringsFound = helper.GetIndexWords(title + " " + description);
                        foreach(string str in stringsFound.Keys)
                        {
                            try
                            {
                                // Parameters are cleared for each word because both branches below
                                // add @rowIDs to the same command.
                                indexCmd.Parameters.Clear();
                                indexCmd.Parameters.AddWithValue("@word", str.Trim());
                                indexCmd.CommandText = exists;
                                // Both branches append the id with a trailing comma, the format
                                // Search expects. E.g. a word stored as "3," that appears again in
                                // row 7 becomes "3,7,".
                                if( Convert.ToInt32( indexCmd.ExecuteScalar()) <=0)
                                {
                                    indexCmd.CommandText = "INSERT INTO [tblIndex] ([Word], [FeedsRowIDs]) VALUES (@word, @rowIDs)";
                                    indexCmd.Parameters.AddWithValue("@rowIDs", feedsRowId.ToString() + ",");
                                }
                                else
                                {
                                    indexCmd.CommandText = "SELECT [FeedsRowIDs] FROM [tblIndex] WHERE [Word] = @word";
                                    string oldrowIDs = Convert.ToString( indexCmd.ExecuteScalar());
                                    oldrowIDs += feedsRowId.ToString() + ",";
                                    indexCmd.CommandText = "UPDATE [tblIndex] SET [FeedsRowIDs] = @rowIDs WHERE [Word] = @word";
                                    indexCmd.Parameters.AddWithValue("@rowIDs", oldrowIDs);
                                }
                                indexCmd.ExecuteNonQuery();
                            }
                            catch(Exception e1)
                            {
                                // A failed word is logged and the loop goes on, and the row is
                                // still marked indexed afterwards.
                                DebugLog.Instance.REPORT(e1);
                            }
                        }

                        // mark the record as indexed now
                        indexCmd.Parameters.Clear();
                        // Marking comes after all of the row's words, so a row that throws before
                        // this point stays at Indexed = 0.
                        indexCmd.CommandText = string.Format("UPDATE [tblFeeds] SET [Indexed] = 1 WHERE [RowID] = {0}", feedsRowId.ToString());
                        indexCmd.ExecuteNonQuery();
                        
                        // count grows only after the mark has succeeded.
                        count++;
                    }
                    catch(Exception e)
                    {
                        DebugLog.Instance.REPORT(e);
                    }
                }


            }
            catch(Exception e)
            {
                this.lastError = e.Message;
                DebugLog.Instance.REPORT(e);
                
            }
            finally
            {
                try
                {
                    if(con.State == ConnectionState.Open)
                        con.Close();
                }
                catch(Exception)
                {
                }
                // Each connection is closed in its own try, so a failure on one still lets the
                // other close.
                try
                {
                    if(indexCon.State == ConnectionState.Open)
                        indexCon.Close();
                }
                catch(Exception)
                {
                } 
            }
            DebugLog.Instance.DEBUG3("Database Indexing Complete. " + count.ToString() + " records indexed.");
            return count;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Walks the item iterator and inserts each item whose link isn't already in tblFeeds,
        /// returning the number of rows inserted. The namespace manager must map the dc, xhtml and
        /// content prefixes used below.
        /// </summary>
        protected override int InsertRecords(XPathNodeIterator feedIter, XmlNamespaceManager nsManager)
        {
            int count = 0;
            SqlConnection con = new SqlConnection(this.connectionString);
            try
            {
                con.Open();
                // populate the database
                while(feedIter.MoveNext())
                {
                    // insert record to DB
                    try
                    {
                        XPathNavigator itemNav = feedIter.Current;
                        XPathExpression expr;
                        string title = "";
                        string pubDate = "";
                        string link = "";
                        string content = "";
                        try
                        {
                            // The link is read first because it is the duplicate key; if
                            // evaluation fails, the check uses the empty string.
                            link = Convert.ToString(itemNav.Evaluate("string(link)"));
                        }
                        catch(Exception)
                        {
                        }
                        SqlCommand cmd = new SqlCommand();
                        cmd.Connection = con;
                        string sqlExists = "SELECT COUNT([RowID]) FROM [tblFeeds] WHERE [Link] = @link";
                        cmd.CommandText = sqlExists;
                        cmd.Parameters.AddWithValue("@link", link);
                        // Only new links are stored; a known link is logged and skipped without
                        // updating the existing row.
                        if(Convert.ToInt32(cmd.ExecuteScalar())<=0)
                        {
                            try
                            {
                                title = Convert.ToString(itemNav.Evaluate("string(title)"));
                            }
                            catch(Exception)
                            {
                            }
                            try
                            {
                                // The date comes from pubDate, or from dc:date when that is empty;
                                // prefixed expressions need SetContext so their prefix resolves.
                                expr = itemNav.Compile("string(pubDate)");
                                pubDate = Convert.ToString(itemNav.Evaluate(expr));
                                if(pubDate.Length <=0)
                                {
                                    expr = itemNav.Compile("string(dc:date)");
                                    expr.SetContext(nsManager);
                                    pubDate = Convert.ToString(itemNav.Evaluate(expr));
                                }

                            }
                            catch(Exception)
                            {
                            }
                            try
                            {
                                // The body text is the first non-empty value of xhtml:body,
                                // content:encoded and description.
                                expr = itemNav.Compile("string(xhtml:body)"); 
                                expr.SetContext(nsManager);
                                content = Convert.ToString(itemNav.Evaluate(expr));
                                if(content.Length <=0)
                                {
                                    expr = itemNav.Compile("string(content:encoded)"); 
                                    expr.SetContext(nsManager);
                                    content = Convert.ToString(itemNav.Evaluate(expr));
                                    if(content.Length <=0)
                                    {
                                        expr = itemNav.Compile("string(description)");
                                        content = Convert.ToString(itemNav.Evaluate(expr));
                                    }
                                }
                            }
                            catch(Exception)
                            {
                            }
                            // New rows start with Indexed = 0 so the next IndexDB call picks them
                            // up; the date is stored as the feed's own text.
                            string sql = "INSERT INTO [tblFeeds] ([Title], [Date], [Link], [Description], [Indexed]) VALUES (@title, @pubDate, @link, @content, 0)";
                            cmd.CommandText = sql;
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@title", title);
                            cmd.Parameters.AddWithValue("@pubDate", pubDate);
                            cmd.Parameters.AddWithValue("@link", link);
                            cmd.Parameters.AddWithValue("@content", content);
                            // ExecuteNonQuery returns the rows affected, 1 per insert, so count is
                            // the number of new items.
                            count += cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            DebugLog.Instance.DEBUG3(link + " is already in the database.");
                        }
                    }
                    catch(Exception e)
                    {
                        // A failing item is logged and the loop moves on to the next one.
                        DebugLog.Instance.REPORT(e);
                    }
                }
            }
            catch(Exception e)
            {
                this.lastError = e.Message;
                DebugLog.Instance.REPORT(e);                
            }
            finally
            {
                try
                {
                    if(con.State == ConnectionState.Open)
                        con.Close();
                }
                catch(Exception)
                {
                }
            }

            return count;
        }

        #endregion
    }
}
