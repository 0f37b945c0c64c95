/*
 * Each test gets its own port, database copy, server and options, because xUnit builds a new
 * instance per test and calls Dispose after it. The connection string comes from the Options
 * dialog's own builder. The tests check connection testing, export of long text and repeated
 * links, index counts and both search modes. They read the database file directly with
 * Mono.Data.Sqlite where the stored data matters.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    /// <summary>
    /// The SQL Server database type, through Mono's SqlClient and the stand-in server started
    /// here on a free loopback port over a copy of the empty database.
    /// </summary>
    public class SqlServerDatabaseTests : IDisposable
    {
        private readonly TdsServer.Server server;
        private readonly string databaseFile;
        private readonly int port;

        public SqlServerDatabaseTests()
        {
            port = FreePort();
            // A unique name per test, so exports never see rows left by another test.
            databaseFile = Path.GetFullPath("sql-" + Guid.NewGuid().ToString("N") + ".db");
            File.Copy("RSSConnect.MDB", databaseFile);
            server = new TdsServer.Server(port, databaseFile);
            server.Start();
            AppOptions.Instance.SetOption("dbType", "SQLorMSDE");
            AppOptions.Instance.SetOption("connectionString", ConnectionString(port));
            // Indexing after export is off here, so the index tests call RefreshDBIndex
            // themselves.
            AppOptions.Instance.SetOption("updateIndexAfterExport", "0");
        }

        public void Dispose()
        {
            server.Stop();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port, released at once, so nothing listens there
            // until a server binds it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        /// <summary>
        /// The connection string as the Options dialog builds it from its fields.
        /// </summary>
        private static string ConnectionString(int port)
        {
            // The dialog gets an empty table; only its fields and private GetSQLConnectionString
            // are used, and it is disposed without being shown.
            using(frmOptions dialog = new frmOptions(new System.Collections.Hashtable()))
            {
                Harness.Get<ComboBox>(dialog, "comboSQLServer").Text = "127.0.0.1," + port;
                Harness.Get<TextBox>(dialog, "txtLoginID").Text = "sa";
                Harness.Get<TextBox>(dialog, "txtPassword").Text = "secret";
                Harness.Get<ComboBox>(dialog, "comboDatabase").Text = "RSSConnect";
                return (string)Harness.Call(dialog, "GetSQLConnectionString", true);
            }
        }

        private static string Feed(string description)
        {
            return "<rss version=\"2.0\"><channel><title>Local</title>" +
                "<item><title>Parser released</title><link>http://127.0.0.1/a</link><description>" + description + "</description></item>" +
                "<item><title>Weather report</title><link>http://127.0.0.1/b</link><description>Sunny weather.</description></item>" +
                "<item><title>Parser weather</title><link>http://127.0.0.1/c</link><description>Both.</description></item></channel></rss>";
        }

        [Fact]
        public void TestConnectionSucceedsAndReportsAServerThatIsNotRunning()
        {
            // Server and port are joined by a comma, followed by the login, password and database
            // filled in above.
            Assert.Equal("SERVER=127.0.0.1," + port + ";User ID=sa;Password=secret;Database=RSSConnect;", ConnectionString(port));
            Assert.True(new SQLMSDEHelper(ConnectionString(port)).TestConnection());

            // A new free port has no server on it, so the attempt fails and an error text is kept.
            SQLMSDEHelper stopped = new SQLMSDEHelper(ConnectionString(FreePort()));
            Assert.False(stopped.TestConnection());
            Assert.NotEqual("", stopped.LastError);
        }

        [Fact]
        public void ExportKeepsLongDescriptionsAndSkipsStoredLinks()
        {
            // 5000 characters plus ' tail' makes 5005, so a shortened description would lose the
            // tail.
            string longText = new string('x', 5000) + " tail";
            File.WriteAllText("sql.xml", Feed(longText));
            Utility utility = new Utility();
            Assert.Equal(new[] { 3, 3 }, utility.ExportFeedToDatabase(Path.GetFullPath("sql.xml")));
            // The second run processes all three items but stores none, because their links exist.
            Assert.Equal(new[] { 3, 0 }, utility.ExportFeedToDatabase(Path.GetFullPath("sql.xml")));

            // Opens the same file the server uses, asking for WAL journal mode.
            using(SqliteConnection connection = new SqliteConnection("Data Source=" + databaseFile + ";Journal Mode=WAL"))
            {
                connection.Open();
                Assert.Equal(longText, new SqliteCommand("SELECT Description FROM tblFeeds WHERE Link = 'http://127.0.0.1/a'", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void IndexThenSearchAllAndAnyWordsWithStopWord()
        {
            File.WriteAllText("sql2.xml", Feed("Released today."));
            Utility utility = new Utility();
            utility.ExportFeedToDatabase(Path.GetFullPath("sql2.xml"));
            // The three stored rows are indexed, and the second refresh finds nothing new.
            Assert.Equal(3, utility.RefreshDBIndex());
            Assert.Equal(0, utility.RefreshDBIndex());

            // 'the' is skipped as a stop word, and only the third item holds both 'parser' and
            // 'weather'.
            string all = File.ReadAllText(utility.PerformSearch("the parser weather", searchTypeEnum.allWords));
            Assert.Contains("Parser weather", all);
            Assert.DoesNotContain("Parser released", all);
            Assert.Contains("Stop words ignored: the", all);
            // A word with no index entry leaves an all-words search empty.
            Assert.Contains("0 found.", File.ReadAllText(utility.PerformSearch("nothingmatches parser", searchTypeEnum.allWords)));

            // 'released' matches the first item's description and 'sunny' the second's; the third
            // has neither word.
            string any = File.ReadAllText(utility.PerformSearch("released sunny", searchTypeEnum.anyWords));
            Assert.Contains("Parser released", any);
            Assert.Contains("Weather report", any);
            Assert.DoesNotContain("Parser weather", any);
        }

        [Fact]
        public void SearchReparsesStoredIdsBeforeTheInList()
        {
            File.WriteAllText("sql3.xml", Feed("Released today."));
            new Utility().ExportFeedToDatabase(Path.GetFullPath("sql3.xml"));
            using(SqliteConnection connection = new SqliteConnection("Data Source=" + databaseFile + ";Journal Mode=WAL"))
            {
                connection.Open();
                // The stored id list for 'odd' mixes numbers with other text; the search is
                // expected to keep only the whole ids 1 and 3 for its IN list.
                new SqliteCommand("INSERT INTO tblIndex (Word, FeedsRowIDs) VALUES ('odd', ' 1,x) OR (1=1,3,')", connection).ExecuteNonQuery();
            }
            string html = File.ReadAllText(new Utility().PerformSearch("odd", searchTypeEnum.allWords));
            Assert.Contains("Parser released", html);
            Assert.Contains("Parser weather", html);
            // The second exported item is not in that list, so it stays out of the results.
            Assert.DoesNotContain("Weather report", html);
        }
    }
}
