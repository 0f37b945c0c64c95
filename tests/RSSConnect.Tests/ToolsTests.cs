/*
 * Covers the Tools features that read local or served XML. The tests add a favorite, select its
 * node through the menu and remove it in Options. They offer new feeds from a served list while
 * leaving out feeds already in the tree, and check for application updates. Dialogs opened by the
 * handlers are answered by Harness.Answer timers, which fill and click their controls while each
 * dialog is modal.
 */
using System.IO;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void FavoriteIsListedSelectsItsNodeAndOptionsRemoveIt()
        {
            // The favorites file starts empty, so the favorite added below is the only one.
            File.WriteAllText("Fav.xml", "<Fav />");
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"A&amp;B\" feedUrl=\"http://127.0.0.1:1/ab.xml\" /></treenode>");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                tree.SelectedNode = Harness.FindNode(tree.Nodes, "A&B");
                Harness.Click(form, "menuAddToFav_Click");
                // The feed URL is the key; the name is stored with its ampersand doubled, 'A&B' to
                // 'A&&B', then XML-escaped in the file.
                Assert.Contains("key=\"http://127.0.0.1:1/ab.xml\" value=\"A&amp;&amp;B\"", File.ReadAllText("Fav.xml"));

                tree.SelectedNode = tree.Nodes[0];
                MenuItem favorites = Harness.Get<MenuItem>(form, "menuFav");
                // Runs the popup handler directly; the test expects three entries, with the
                // favorite at index 2.
                Harness.Click(form, "menuFav_Popup");
                Assert.Equal(3, favorites.MenuItems.Count);
                favorites.MenuItems[2].PerformClick();
                // Clicking the favorite selects the node it names, whose text shows one ampersand.
                Assert.Equal("A&B", tree.SelectedNode.Text);

                using(Harness.Answer(dialog =>
                {
                    TreeView pages = Harness.Get<TreeView>(dialog, "tvOptions");
                    // Opens the Favorites page by selecting its node in the options tree.
                    pages.SelectedNode = Harness.FindNode(pages.Nodes, "Favorites");
                    ListView list = Harness.Get<ListView>(dialog, "lvFavorites");
                    // The list shows the plain name, with a single ampersand.
                    Assert.Equal("A&B", list.Items[0].Text);
                    list.Items[0].Checked = true;
                    Harness.Get<Button>(dialog, "btnRemoveFav").PerformClick();
                    Harness.Get<Button>(dialog, "btnOK").PerformClick();
                }))
                {
                    Harness.Click(form, "menuOptions_Click");
                }
            }
            // Checked after the window is disposed: no entry is left in the file.
            Assert.DoesNotContain("<add", File.ReadAllText("Fav.xml"));
        }

        [Fact]
        public void NewFeedsLeaveOutKnownOnesAndAddTickedUnderTheirParent()
        {
            using(LocalServer server = new LocalServer())
            {
                // One's URL is already in the tree, and Two's parent exists, but Three's parent
                // 'Brand New' does not.
                server.Files["new.xml"] = "<NewFeeds><add url=\"http://127.0.0.1:1/one.xml\" title=\"One\" desc=\"Known\" parent=\"News\" />" +
                    "<add url=\"http://127.0.0.1:1/two.xml\" title=\"Two\" desc=\"Second\" parent=\"News\" />" +
                    "<add url=\"http://127.0.0.1:1/three.xml\" title=\"Three\" desc=\"Third\" parent=\"Brand New\" /></NewFeeds>";
                AppOptions.Instance.SetOption("newFeedsUrl", server.BaseUrl + "new.xml");
                Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" /></treenode>");
                using(frmMain form = Harness.Start())
                {
                    string[] offered = null;
                    using(Harness.Answer(dialog =>
                    {
                        ListView list = Harness.Get<ListView>(dialog, "lvNewFeeds");
                        offered = new[] { list.Items[0].Text, list.Items[1].Text, list.Items.Count.ToString() };
                        foreach(ListViewItem item in list.Items)
                            item.Checked = true;
                        Harness.Get<Button>(dialog, "btnAdd").PerformClick();
                    }))
                    {
                        Harness.Click(form, "menuCheckForNewFeeds_Click");
                    }
                    // Only the two feeds not in the tree are offered, in list order.
                    Assert.Equal(new[] { "Two", "Three", "2" }, offered);
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    Assert.Equal("News", Harness.FindNode(tree.Nodes, "Two").Parent.Text);
                    // Three lands in a new 'Brand New' folder created directly under the root.
                    Assert.Same(tree.Nodes[0], Harness.FindNode(tree.Nodes, "Three").Parent.Parent);
                }

                server.Files["new.xml"] = "<NewFeeds />";
                // Built and shown directly with an empty table; with an empty served list the
                // dialog shows one message item and disables the list.
                using(frmNewFeeds dialog = new frmNewFeeds(new System.Collections.Hashtable()))
                {
                    dialog.Show();
                    ListView list = Harness.Get<ListView>(dialog, "lvNewFeeds");
                    Assert.Equal("No new feeds are available at this time. Please check back later.", list.Items[0].Text);
                    Assert.False(list.Enabled);
                }
            }
        }

        [Fact]
        public void CheckForUpdatesListsReleasesOrSaysThereAreNone()
        {
            using(LocalServer server = new LocalServer())
            {
                server.Files["updates"] = "<appUpdates><update version=\"2.0\" link=\"http://127.0.0.1:1/get\" text=\"Faster.\" /></appUpdates>";
                // The server ignores the query string, so whatever follows 'curVer=' is still
                // served from 'updates'.
                AppOptions.Instance.SetOption("applicationUpdateUrl", server.BaseUrl + "updates?curVer=");
                Harness.WriteFeeds("");
                using(frmMain form = Harness.Start())
                {
                    string shown = null;
                    using(Harness.Answer(box => { shown = Harness.MessageText(box); box.DialogResult = DialogResult.OK; }))
                    {
                        Harness.Click(form, "menuCheckAppUpdates_Click");
                    }
                    // The message joins the version, text and link with newline characters.
                    Assert.Equal("Version 2.0 is now available. Faster.\nVisit http://127.0.0.1:1/get for more information.\n\n", shown);
                }
                server.Files["updates"] = "<appUpdates />";
                // With no update elements the method returns the no-updates text itself.
                Assert.Equal("No new RSSConnect releases are available at this time. Please check back later.", new Utility().CheckForAppUpdates());
            }
        }
    }
}
