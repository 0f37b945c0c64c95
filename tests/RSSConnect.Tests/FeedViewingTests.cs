/*
 * Drives the main window against a Feeds.xml written by each test. The first test checks that
 * startup builds the tree under one root node, reselects the node saved in the options and marks
 * the default skin in the menu. The second serves an RSS feed from a LocalServer, selects it and
 * waits for the rendered HTML in the cache. It then switches to the raw XML view and refreshes,
 * then downloads a mis-encoded feed through Utility. The options singleton and Feeds.xml are
 * shared, so each test sets both before starting the window.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class FeedViewingTests
    {
        [Fact]
        public void StartBuildsTreeFromFeedsFileAndRestoresLastSelectedNode()
        {
            // Feed addresses point at port 1 on loopback; this test only looks at the tree and the
            // selection.
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" />" +
                "<treenode text=\"Two\" feedUrl=\"http://127.0.0.1:1/two.xml\" /></treenode><treenode text=\"Three\" feedUrl=\"http://127.0.0.1:1/three.xml\" />");
            // The option holds a node's text; with 'News' the folder, not a feed, is expected to
            // come back selected.
            AppOptions.Instance.SetOption("selNodeWhenAppExited", "News");

            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                TreeNode root = tree.Nodes[0];
                // Nodes from the file hang under a single root node, and the file's top-level
                // entries become its children in file order.
                Assert.Equal("RSSConnect", root.Text);
                Assert.Equal(new[] { "News", "Three" }, new[] { root.Nodes[0].Text, root.Nodes[1].Text });
                Assert.Equal(2, root.Nodes[0].Nodes.Count);
                Assert.Same(root.Nodes[0], tree.SelectedNode);

                MenuItem skins = Harness.Get<MenuItem>(form, "menuViewSkin");
                // Index 2 is the third entry of the skin menu, which the test expects to be the
                // checked default skin.
                Assert.Contains("Default", skins.MenuItems[2].Text);
                Assert.True(skins.MenuItems[2].Checked);
            }
        }

        [Fact]
        public void SelectingFeedShowsItemsThroughSkinThenXmlAndRefreshDownloadsAgain()
        {
            using(LocalServer server = new LocalServer())
            {
                server.Files["news.xml"] = Harness.SampleRss;
                string url = server.BaseUrl + "news.xml";
                Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"Local News\" feedUrl=\"" + url + "\" /></treenode>");
                // An empty value names no node to restore, so no feed is shown until the test
                // selects one.
                AppOptions.Instance.SetOption("selNodeWhenAppExited", "");

                using(frmMain form = Harness.Start())
                {
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    StatusBarPanel treeInfo = Harness.Get<StatusBarPanel>(form, "statusBarPanelTreeInfo");
                    StatusBarPanel browserInfo = Harness.Get<StatusBarPanel>(form, "statusBarPanelBrowserDetails");

                    // The feed is shown through the window's own thread, as Windows Forms requires.
                    Control.CheckForIllegalCrossThreadCalls = true;
                    try
                    {
                        tree.SelectedNode = Harness.FindNode(tree.Nodes, "Local News");
                        // Waits up to ten seconds, WaitFor's default, while pumping messages; the
                        // status text is passed as the failure message.
                        Assert.True(Harness.WaitFor(() => treeInfo.Text.Contains("local cache last updated")), treeInfo.Text);
                    }
                    finally
                    {
                        // The flag is static, so it is reset even when the wait throws, keeping it
                        // from reaching later tests.
                        Control.CheckForIllegalCrossThreadCalls = false;
                    }
                    Assert.StartsWith("Local News", treeInfo.Text);

                    // The cache name is derived from the URL, so a fresh Utility yields the name
                    // the window used; the rendered page is that name with '.html' appended.
                    string cacheFile = new Utility().GetCacheFileNameFromUrl(url);
                    Assert.EndsWith(".html", browserInfo.Text);
                    string html = File.ReadAllText(cacheFile + ".html");
                    Assert.Contains("Parser released", html);
                    Assert.Contains("Sunny weather with light winds.", html);
                    // Rendering the page reused the one download, with no second request.
                    Assert.Equal(1, server.HitCount("news.xml"));

                    // Handlers are invoked by name through reflection, with the form as sender.
                    Harness.Click(form, "menuViewFeedXML_Click");
                    Assert.EndsWith(".cache.xml", browserInfo.Text);

                    Harness.Click(form, "menuRefreshCurrentFeed_Click");
                    // Refresh requests the feed again even though its cache file exists.
                    Assert.Equal(2, server.HitCount("news.xml"));

                    // A feed that declares UTF-8 but holds a Latin-1 byte fails to load and is
                    // fetched again through XMLHTTP, then read from the cache file.
                    string latinUrl = server.BaseUrl + "latin.xml";
                    server.Files["latin.xml"] = Encoding.GetEncoding("ISO-8859-1").GetBytes(Harness.SampleRss.Replace("Weather", "Caf\u00e9"));
                    Utility utility = new Utility();
                    // DownloadAndSave returns a DOM whose selectNodes(...).length counts the two
                    // items; the two hits are the failed first load and the XMLHTTP fetch.
                    Assert.Equal(2, utility.DownloadAndSave(latinUrl, utility.GetCacheFileNameFromUrl(latinUrl), false).selectNodes("//item").length);
                    Assert.Equal(2, server.HitCount("latin.xml"));
                }
            }
        }
    }
}
