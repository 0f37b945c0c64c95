/*
 * Checks that edits made in the main window's feed tree are written to Feeds.xml and show up when
 * a new window starts. The edits covered are new folders, added feeds, renames, drag and drop,
 * deletes and property changes. Each test seeds the feed file with Harness.WriteFeeds, starts
 * frmMain, calls its event handlers by name, then disposes the form and starts a second one to
 * read the tree back. A dialog opened by a handler is answered by the callback given to
 * Harness.Answer, which is set up before the click that opens the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class TreeEditingTests
    {
        /// <summary>
        /// Builds drop arguments that land on the target node. The point is 2 pixels in from the
        /// node's left edge and halfway down its height, converted to screen coordinates because
        /// DragEventArgs carries screen X and Y. For example, bounds X 20, Y 40 and height 16 give
        /// the client point (22, 48). All effects are allowed and Move is the chosen one.
        /// </summary>
        private static DragEventArgs DropOn(TreeView tree, TreeNode target, string format, object data)
        {
            Point center = tree.PointToScreen(new Point(target.Bounds.X + 2, target.Bounds.Y + target.Bounds.Height / 2));
            return new DragEventArgs(new DataObject(format, data), 0, center.X, center.Y, DragDropEffects.All, DragDropEffects.Move);
        }

        [Fact]
        public void EditsAreSavedToFeedsFileAndSeenAfterRestart()
        {
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" /></treenode>");
            // With confirmDelete at 0, the tcmDelete_Click call near the end deletes with no
            // message box for the test to answer.
            AppOptions.Instance.SetOption("confirmDelete", "0");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                TreeNode root = tree.Nodes[0];
                tree.SelectedNode = root;
                Harness.Click(form, "menuNewFolder_Click");
                TreeNode folder = Harness.FindNode(tree.Nodes, "New Folder");
                // Ends the label edit by cancelling it, so the folder keeps the text "New Folder".
                // The lookup before the delete depends on that text.
                folder.EndEdit(true);

                tree.SelectedNode = folder;
                bool addWasOffWhileTitleEmpty = false;
                // The callback records that btnAdd is disabled while the title is still empty,
                // then fills title and address and expects the button to be enabled before
                // clicking it.
                using(Harness.Answer(dialog =>
                {
                    Button add = Harness.Get<Button>(dialog, "btnAdd");
                    addWasOffWhileTitleEmpty = !add.Enabled;
                    Harness.Get<TextBox>(dialog, "txtFeedTitle").Text = "Two";
                    Harness.Get<TextBox>(dialog, "txtFeedUrl").Text = "http://127.0.0.1:1/two.xml";
                    Assert.True(add.Enabled);
                    add.PerformClick();
                }))
                {
                    Harness.Click(form, "tcmAddFeed_Click");
                }
                Assert.True(addWasOffWhileTitleEmpty);

                TreeNode one = Harness.FindNode(tree.Nodes, "One");
                tree.SelectedNode = one;
                // Calls the after-label-edit handler directly with the new label "First", which
                // the check after restart expects as the first feed under News.
                Harness.Call(form, "tvFeeds_AfterLabelEdit", tree, new NodeLabelEditEventArgs(one, "First"));

                TreeNode news = Harness.FindNode(tree.Nodes, "News");
                // The first drop carries a TreeNode under its type's full name and moves "Two"
                // into News. The second carries plain text, which the check after restart expects
                // to become a feed titled with the dropped address, placed last.
                Harness.Call(form, "tvFeeds_DragDrop", tree, DropOn(tree, news, typeof(TreeNode).FullName, Harness.FindNode(tree.Nodes, "Two")));
                Harness.Call(form, "tvFeeds_DragDrop", tree, DropOn(tree, news, DataFormats.Text, "http://127.0.0.1:1/three.xml"));

                // The new folder is empty by now because "Two" was moved out, and deleting it
                // leaves News as the root's only child.
                tree.SelectedNode = Harness.FindNode(tree.Nodes, "New Folder");
                Harness.Click(form, "tcmDelete_Click");
            }

            // A fresh window loads the tree again, so these asserts see only what the first window
            // saved.
            using(frmMain form = Harness.Start())
            {
                TreeNode root = Harness.Get<TreeView>(form, "tvFeeds").Nodes[0];
                Assert.Equal(1, root.Nodes.Count);
                TreeNode news = root.Nodes[0];
                Assert.Equal(new[] { "First", "Two", "http://127.0.0.1:1/three.xml" },
                    new[] { news.Nodes[0].Text, news.Nodes[1].Text, news.Nodes[2].Text });
                // The moved node's tag still holds the address typed into the add dialog.
                Assert.Equal("http://127.0.0.1:1/two.xml", ((TreeNodeTag)news.Nodes[1].Tag).feedUrl);
            }
        }

        [Fact]
        public void PropertiesChangeTitleAndAddressOfFeed()
        {
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" /></treenode>");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                tree.SelectedNode = Harness.FindNode(tree.Nodes, "One");
                using(Harness.Answer(dialog =>
                {
                    Assert.Equal("One", Harness.Get<TextBox>(dialog, "txtFeedTitle").Text);
                    // For a feed node, the properties dialog shows the OPML address box disabled.
                    Assert.False(Harness.Get<TextBox>(dialog, "txtOPMLUrl").Enabled);
                    Harness.Get<TextBox>(dialog, "txtFeedTitle").Text = "Uno";
                    Harness.Get<TextBox>(dialog, "txtFeedUrl").Text = "http://127.0.0.1:1/uno.xml";
                    Harness.Get<Button>(dialog, "btnAdd").PerformClick();
                }))
                {
                    Harness.Click(form, "tcmProperties_Click");
                }
            }
            // Reads the saved file after the window is disposed. The element must carry the new
            // title and address and no opmlUrl attribute.
            string saved = File.ReadAllText("Feeds.xml");
            Assert.Contains("<treenode text=\"Uno\" feedUrl=\"http://127.0.0.1:1/uno.xml\" />", saved);
            Assert.DoesNotContain("opmlUrl", saved);
        }

        [Fact]
        public void DeleteChildNodesAsksWhenConfirmIsOnAndKeepsThemOnNo()
        {
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" />" +
                "<treenode text=\"Two\" feedUrl=\"http://127.0.0.1:1/two.xml\" /></treenode>");
            // With confirmDelete at 1, tcmDeleteChilds_Click shows a question before it deletes.
            AppOptions.Instance.SetOption("confirmDelete", "1");
            using(frmMain form = Harness.Start())
            {
                TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                TreeNode news = Harness.FindNode(tree.Nodes, "News");
                tree.SelectedNode = news;
                string asked = null;
                // The first answer records the question and replies No, so both children stay. The
                // second replies Yes and clears them.
                using(Harness.Answer(box => { asked = Harness.MessageText(box); box.DialogResult = DialogResult.No; }))
                {
                    Harness.Click(form, "tcmDeleteChilds_Click");
                }
                Assert.Equal("Are you sure you want to delete all child nodes of 'News' ?", asked);
                Assert.Equal(2, news.Nodes.Count);

                using(Harness.Answer(box => box.DialogResult = DialogResult.Yes))
                {
                    Harness.Click(form, "tcmDeleteChilds_Click");
                }
                Assert.Equal(0, news.Nodes.Count);
            }
            // After restart, News still exists as the root's only child and has no children.
            using(frmMain form = Harness.Start())
            {
                TreeNode root = Harness.Get<TreeView>(form, "tvFeeds").Nodes[0];
                Assert.Equal(1, root.Nodes.Count);
                Assert.Equal(0, root.Nodes[0].Nodes.Count);
            }
        }

        [Fact]
        public void FeedAddedByParentTitleGoesToFirstFolderOfThatTitleInTreeAndFile()
        {
            // Two folders share the title News: one at the top level and one nested inside Other.
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\">News</treenode>" +
                "<treenode text=\"Other\" type=\"folder\"><treenode text=\"News\" type=\"folder\">News</treenode></treenode>");
            using(frmMain form = Harness.Start())
            {
                // Adding by parent title "News" is expected to use the first matching folder in
                // tree order, the top-level one. The nested folder under Other stays empty, both
                // now and after restart.
                form.AddFeedNode("Fresh", "http://127.0.0.1:1/fresh.xml", "News");
                TreeNode root = Harness.Get<TreeView>(form, "tvFeeds").Nodes[0];
                Assert.Equal("Fresh", root.Nodes[0].Nodes[0].Text);
            }
            using(frmMain form = Harness.Start())
            {
                TreeNode root = Harness.Get<TreeView>(form, "tvFeeds").Nodes[0];
                Assert.Equal("Fresh", root.Nodes[0].Nodes[0].Text);
                Assert.Equal(0, root.Nodes[1].Nodes[0].Nodes.Count);
            }
        }
    }
}
