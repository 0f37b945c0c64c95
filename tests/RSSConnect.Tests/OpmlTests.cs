/*
 * Covers OPML both ways and OPML-backed nodes. One test imports a file into a folder and reloads
 * the saved tree, and another exports a tree and imports it back. A third fills a node from a
 * served OPML list and refreshes it, and the last edits that node's list address through its
 * properties dialog. Shape renders a subtree as text, so each test compares a whole tree in one
 * assertion.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class OpmlTests
    {
        /// <summary>
        /// Tech nests a feed and a folder whose only outline has neither xmlUrl nor children;
        /// Weather has a title attribute instead of text.
        /// </summary>
        private const string Opml = "<?xml version=\"1.0\"?><opml version=\"1.0\"><head><title>Mine</title></head><body>" +
            "<outline text=\"Tech\"><outline text=\"Parsers\" type=\"rss\" xmlUrl=\"http://127.0.0.1:1/parsers.xml\" />" +
            "<outline text=\"Empty\"><outline text=\"No address\" /></outline></outline>" +
            "<outline title=\"Weather\" type=\"rss\" xmlUrl=\"http://127.0.0.1:1/weather.xml\" /></body></opml>";

        /// <summary>
        /// Renders a node as its text, then its children's shapes in parentheses separated by
        /// single spaces, e.g. 'A(B C(D))'; a leaf has no parentheses.
        /// </summary>
        private static string Shape(TreeNode node)
        {
            string shape = node.Text;
            if(node.Nodes.Count > 0)
            {
                shape += "(";
                foreach(TreeNode child in node.Nodes)
                    shape += Shape(child) + " ";
                shape = shape.TrimEnd() + ")";
            }
            return shape;
        }

        [Fact]
        public void ImportIntoFolderKeepsOutlineShapeAndLaterSiblings()
        {
            File.WriteAllText("mine.opml", Opml);
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\">News</treenode><treenode text=\"After\" feedUrl=\"http://127.0.0.1:1/after.xml\" />");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                tree.SelectedNode = Harness.FindNode(tree.Nodes, "News");
                // ImportOPML is private and takes the target node and a full path; the import
                // becomes a node named after the file without its extension, 'mine', inside News.
                Harness.Call(form, "ImportOPML", tree.SelectedNode, Path.GetFullPath("mine.opml"));
                // 'No address' is absent while 'Empty' stays, and 'After' keeps its place after
                // News.
                Assert.Equal("RSSConnect(News(mine(Tech(Parsers Empty) Weather)) After)", Shape(tree.Nodes[0]));
            }
            // A second window reads Feeds.xml again, so the same shape here shows the import was
            // saved.
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                Assert.Equal("RSSConnect(News(mine(Tech(Parsers Empty) Weather)) After)", Shape(tree.Nodes[0]));
                // Weather took its name from the title attribute and keeps its xmlUrl as feedUrl.
                Assert.Equal("http://127.0.0.1:1/weather.xml", ((TreeNodeTag)Harness.FindNode(tree.Nodes, "Weather").Tag).feedUrl);
            }
        }

        [Fact]
        public void ExportedTreeImportsBackIntoRoot()
        {
            // The entity gives the node the text 'One & Two', which must be escaped again on
            // export.
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One &amp; Two\" feedUrl=\"http://127.0.0.1:1/one.xml\" /></treenode>");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                Assert.True(new Utility().ExportNodeToOPMLFile(tree.Nodes[0], Path.GetFullPath("exported.opml")));
                XmlDocument exported = new XmlDocument();
                exported.Load("exported.opml");
                // The XPath compares the unescaped text, so it also checks the ampersand's round
                // trip.
                Assert.Equal("http://127.0.0.1:1/one.xml", exported.SelectSingleNode("//outline[@text='One & Two']/@xmlUrl").Value);

                tree.SelectedNode = tree.Nodes[0];
                Harness.Call(form, "ImportOPML", tree.Nodes[0], Path.GetFullPath("exported.opml"));
                // The whole exported tree comes back as one node under 'exported', beside the
                // original News folder.
                Assert.Equal("RSSConnect(News(One & Two) exported(RSSConnect by IxsaFen.example(News(One & Two))))", Shape(tree.Nodes[0]));
            }
        }

        [Fact]
        public void OpmlNodeFillsChildrenFromListAndRefreshDownloadsAgain()
        {
            using(LocalServer server = new LocalServer())
            {
                server.Files["list.opml"] = Opml;
                Harness.WriteFeeds("<treenode text=\"Shared\" opmlUrl=\"" + server.BaseUrl + "list.opml\" />");
                using(frmMain form = Harness.Start())
                {
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    TreeNode shared = Harness.FindNode(tree.Nodes, "Shared");
                    // A list's outlines appear flat under Shared in document order: folders, the
                    // outline without an address and feeds alike.
                    Assert.Equal("Shared(Tech Parsers Empty No address Weather)", Shape(shared));
                    // Nodes filled from a list carry the flag childNodeToOPML in addition to their
                    // kind.
                    Assert.Equal(nodeTypeEnum.feedNode | nodeTypeEnum.childNodeToOPML, ((TreeNodeTag)Harness.FindNode(shared.Nodes, "Weather").Tag).nodeType);

                    // Renames the outline on the server, so the refresh must request the list
                    // again to see it.
                    server.Files["list.opml"] = Opml.Replace("Weather", "Climate");
                    tree.SelectedNode = shared;
                    Harness.Click(form, "tcmRefreshOPML_Click");
                    // Two requests: one at startup and one for the refresh.
                    Assert.Equal(2, server.HitCount("list.opml"));
                    Assert.NotNull(Harness.FindNode(shared.Nodes, "Climate"));
                    Assert.Contains("{OPML list last updated: ", Harness.Get<StatusBarPanel>(form, "statusBarPanelTreeInfo").Text);
                }
            }
        }

        [Fact]
        public void PropertiesOfOpmlNodeSaveItsNewListAddress()
        {
            Harness.WriteFeeds("<treenode text=\"Shared\" opmlUrl=\"http://127.0.0.1:1/old.opml\" />");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                tree.SelectedNode = Harness.FindNode(tree.Nodes, "Shared");
                using(Harness.Answer(dialog =>
                {
                    Harness.Get<TextBox>(dialog, "txtOPMLUrl").Text = "http://127.0.0.1:1/new.opml";
                    // The handler fills and confirms the properties dialog on a timer tick while
                    // it is modal.
                    Harness.Get<Button>(dialog, "btnAdd").PerformClick();
                }))
                {
                    Harness.Click(form, "tcmProperties_Click");
                }
            }
            // Read after the window is disposed; the saved node holds the new list address.
            Assert.Contains("opmlUrl=\"http://127.0.0.1:1/new.opml\"", File.ReadAllText("Feeds.xml"));
        }
    }
}
