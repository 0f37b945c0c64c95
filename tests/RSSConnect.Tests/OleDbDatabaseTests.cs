/*
 * Exercises the OLE DB database type, each test on a fresh copy of the empty database. The tests
 * export feeds from the menu and through Utility, build the word index, search in all-words and
 * any-words modes and test connections. Each test sets updateIndexAfterExport in the shared
 * options before it exports anything.
 */
using System.IO;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class OleDbDatabaseTests
    {
        /// <summary>
        /// Builds an RSS document with one item per title; each link uses the title's hash code, so
        /// a repeated title yields the same link, and each description is 'About ' plus the title.
        /// </summary>
        private static string Rss(params string[] items)
        {
            string rss = "<rss version=\"2.0\"><channel><title>Local</title>";
            for(int i = 0; i < items.Length; i++)
                rss += "<item><title>" + items[i] + "</title><link>http://127.0.0.1/" + items[i].GetHashCode() + "</link>" +
                    "<pubDate>Sun, 13 Dec 2026</pubDate><description>About " + items[i] + "</description></item>";
            return rss + "</channel></rss>";
        }

        [Fact]
        public void ExportFromMenuCountsItemsAndSkipsStoredLinks()
        {
            Harness.UseFreshOleDbDatabase();
            AppOptions.Instance.SetOption("updateIndexAfterExport", "0");
            using(LocalServer server = new LocalServer())
            {
                server.Files["feed.xml"] = Rss("Parser released", "Weather report");
                Harness.WriteFeeds("<treenode text=\"Local\" feedUrl=\"" + server.BaseUrl + "feed.xml\" />");
                using(frmMain form = Harness.Start())
                {
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    tree.SelectedNode = Harness.FindNode(tree.Nodes, "Local");
                    string first = null, second = null;
                    // Each export answers with a message box, which the handler reads and closes
                    // with OK; each timer is disposed before the next export, so it only sees its
                    // own box.
                    using(Harness.Answer(box => { first = Harness.MessageText(box); box.DialogResult = DialogResult.OK; }))
                    {
                        Harness.Click(form, "menuExport_Click");
                    }
                    using(Harness.Answer(box => { second = Harness.MessageText(box); box.DialogResult = DialogResult.OK; }))
                    {
                        Harness.Click(form, "menuExport_Click");
                    }
                    Assert.Equal("2 entries processed. 2 entries exported to the database.", first);
                    // The second export processes both items again but stores none, because their
                    // links are already in the database.
                    Assert.Equal("2 entries processed. 0 entries exported to the database.", second);
                }
            }
        }

        [Fact]
        public void IndexAfterExportThenSearchAllAndAnyWords()
        {
            Harness.UseFreshOleDbDatabase();
            AppOptions.Instance.SetOption("updateIndexAfterExport", "1");
            File.WriteAllText("one.xml", Rss("Parser released", "Weather report", "Parser weather"));
            Utility utility = new Utility();
            // The two numbers are items processed and items stored, and all three items are new.
            Assert.Equal(new[] { 3, 3 }, utility.ExportFeedToDatabase(Path.GetFullPath("one.xml")));
            // With indexing on, the export already indexed the rows, so a refresh finds none left.
            Assert.Equal(0, utility.RefreshDBIndex());

            // PerformSearch returns the path of an HTML results file; matching ignores case, only
            // 'Parser weather' holds both words, and the heading repeats the query as typed.
            string all = File.ReadAllText(utility.PerformSearch("parser WEATHER", searchTypeEnum.allWords));
            Assert.Contains("Parser weather", all);
            Assert.DoesNotContain("Parser released", all);
            Assert.Contains("Search results for: parser WEATHER", all);
            // A word with no index entry leaves an all-words search empty.
            Assert.Contains("0 found.", File.ReadAllText(utility.PerformSearch("nothingmatches parser", searchTypeEnum.allWords)));

            // Any-words: 'released' and 'report' each match one title, and the third item has
            // neither word.
            string any = File.ReadAllText(utility.PerformSearch("released report", searchTypeEnum.anyWords));
            Assert.Contains("Parser released", any);
            Assert.Contains("Weather report", any);
            Assert.DoesNotContain("Parser weather", any);
        }

        [Fact]
        public void SearchListsStopWordsAndSkipsThemWithOneLetterWords()
        {
            Harness.UseFreshOleDbDatabase();
            AppOptions.Instance.SetOption("updateIndexAfterExport", "0");
            File.WriteAllText("two.xml", Rss("Parser released"));
            Utility utility = new Utility();
            utility.ExportFeedToDatabase(Path.GetFullPath("two.xml"));
            // Indexing was off during the export, so the one stored row is indexed now.
            Assert.Equal(1, utility.RefreshDBIndex());

            // 'the' is listed as an ignored stop word and the one-letter 'x' is dropped, leaving
            // 'parser' to match.
            string html = File.ReadAllText(utility.PerformSearch("the x parser", searchTypeEnum.allWords));
            Assert.Contains("Parser released", html);
            Assert.Contains("Stop words ignored: the", html);

            // Every word here is ignored, so nothing is searched and the page reports zero.
            html = File.ReadAllText(utility.PerformSearch("the a", searchTypeEnum.allWords));
            Assert.Contains("0 found.", html);
            html = File.ReadAllText(utility.PerformSearch("nothingmatches", searchTypeEnum.anyWords));
            Assert.Contains("0 found.", html);
        }

        [Fact]
        public void TestConnectionSucceedsAndReportsMissingFile()
        {
            string file = Harness.UseFreshOleDbDatabase();
            Assert.True(new OLEDBHelper("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file).TestConnection());
            OLEDBHelper missing = new OLEDBHelper("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=missing.mdb");
            Assert.False(missing.TestConnection());
            // The error text names the file that could not be opened.
            Assert.Contains("missing.mdb", missing.LastError);
        }
    }
}
