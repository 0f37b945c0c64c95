/*
 * Tests window-level behaviour of frmMain: the options dialog, view toggles, the skin list,
 * browser navigation and search, cache clearing on exit, the debug log, and hiding to the tray.
 * Each test sets options through the shared AppOptions.Instance before starting a window. It then
 * checks the live controls and the text of OptionsVer1.1.xml. Tests that change options put them
 * back in a finally block, since later tests read the same instance. Handlers are called by name
 * through Harness.Click or Harness.Call, and dialogs are answered by Harness.Answer callbacks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

namespace RSSConnect.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Reads the options file again on each call, so every assert sees what has been written up
        /// to that moment.
        /// </summary>
        private static string OptionsFile()
        {
            return File.ReadAllText("OptionsVer1.1.xml");
        }

        [Fact]
        public void OptionsDialogLoadsSavesReopensOnLastPageAndCancelSavesNothing()
        {
            AppOptions.Instance.SetOption("confirmDelete", "1");
            AppOptions.Instance.SetOption("homepage", "about:blank");
            // A cached HTML page gives the cache size label something to measure and the clear
            // button something to delete. After the dialog closes, no .html file may remain in the
            // cache folder.
            File.WriteAllText(Path.Combine(Application.StartupPath, "cache", "page.cache.xml.html"), "<html/>");
            Harness.WriteFeeds("");
            using(frmMain form = Harness.Start())
            {
                using(Harness.Answer(dialog =>
                {
                    Assert.True(Harness.Get<CheckBox>(dialog, "chkConfirmDelete").Checked);
                    Assert.Equal("about:blank", Harness.Get<ComboBox>(dialog, "comboHomePage").Text);
                    TreeView pages = Harness.Get<TreeView>(dialog, "tvOptions");
                    // The On Exit page holds the cache controls. Startup is selected last before
                    // OK, so it is the page saved as optionsDlgTab, stored as the node's full
                    // path.
                    pages.SelectedNode = Harness.FindNode(pages.Nodes, "On Exit");
                    Assert.Contains("current size: ", Harness.Get<Label>(dialog, "lblCacheFolderSize").Text);
                    Harness.Get<Button>(dialog, "btnClearHTMLCache").PerformClick();
                    Harness.Get<CheckBox>(dialog, "chkConfirmDelete").Checked = false;
                    pages.SelectedNode = Harness.FindNode(pages.Nodes, "Startup");
                    Harness.Get<Button>(dialog, "btnOK").PerformClick();
                }))
                {
                    Harness.Click(form, "menuOptions_Click");
                }
                Assert.Empty(Directory.GetFiles(Path.Combine(Application.StartupPath, "cache"), "*.html"));
                Assert.Contains("<option key=\"confirmDelete\" value=\"0\" />", OptionsFile());
                Assert.Contains("<option key=\"optionsDlgTab\" value=\"Options\\Environment\\Startup\" />", OptionsFile());

                string reopenedOn = null;
                // Opening the dialog a second time checks that it starts on the saved page. It
                // also checks that a change followed by Cancel leaves confirmDelete at 0 in the
                // file.
                using(Harness.Answer(dialog =>
                {
                    reopenedOn = Harness.Get<TreeView>(dialog, "tvOptions").SelectedNode.FullPath;
                    Harness.Get<CheckBox>(dialog, "chkConfirmDelete").Checked = true;
                    Harness.Get<Button>(dialog, "btnCancel").PerformClick();
                }))
                {
                    Harness.Click(form, "menuOptions_Click");
                }
                Assert.Equal("Options\\Environment\\Startup", reopenedOn);
                Assert.Contains("<option key=\"confirmDelete\" value=\"0\" />", OptionsFile());
            }
        }

        [Fact]
        public void ViewTogglesSkinChoiceAndBrowserBarWork()
        {
            // Copying Default.xsl to Plain.xsl adds a skin. After the refresh the test expects it
            // as menu item 3, titled without its extension, and clicking it stores "Plain.xsl" as
            // xsltFile. The finally deletes the copy and resets xsltFile.
            File.Copy(Path.Combine(Application.StartupPath, "style", "Default.xsl"), Path.Combine(Application.StartupPath, "style", "Plain.xsl"), true);
            AppOptions.Instance.SetOption("showStatusBar", "1");
            AppOptions.Instance.SetOption("homepage", "http://127.0.0.1:1/home");
            Harness.WriteFeeds("<treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" />");
            try
            {
                using(frmMain form = Harness.Start())
                {
                    // Turning the status bar off is expected in the options file at once, before
                    // any exit. The second window checks that the menu reads it back unchecked.
                    Harness.Click(form, "menuViewStatusBar_Click");
                    Assert.Contains("<option key=\"showStatusBar\" value=\"0\" />", OptionsFile());

                    MenuItem skins = Harness.Get<MenuItem>(form, "menuViewSkin");
                    Harness.Click(form, "menuRefreshSkinList_Click");
                    Assert.Equal("Plain", skins.MenuItems[3].Text);
                    skins.MenuItems[3].PerformClick();
                    Assert.Equal("Plain.xsl", AppOptions.Instance.GetOption("xsltFile"));

                    StatusBarPanel browserInfo = Harness.Get<StatusBarPanel>(form, "statusBarPanelBrowserDetails");
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                    Harness.Click(form, "menuViewHomePage_Click");
                    // Waits for the home page with WaitFor instead of checking once. On failure
                    // the message shows what the panel held.
                    Assert.True(Harness.WaitFor(() => browserInfo.Text == "http://127.0.0.1:1/home"), browserInfo.Text);

                    TextBox address = Harness.Get<TextBox>(form, "txtAddressBar");
                    address.Text = "example";
                    Harness.Call(form, "txtAddressBar_KeyUp", address, new KeyEventArgs(Keys.Enter | Keys.Control));
                    Assert.Equal("http://www.example.com", browserInfo.Text);
                    Harness.Click(form, "pictureBack_Click");
                    Assert.Equal("http://127.0.0.1:1/home", browserInfo.Text);
                    Harness.Click(form, "pictureForward_Click");
                    Assert.Equal("http://www.example.com", browserInfo.Text);

                    // The news search is expected to encode the space as "+" and "&" as "%26" in
                    // the query.
                    Harness.Get<TextBox>(form, "txtSearchText").Text = "a b&c";
                    Harness.Click(form, "tcmGoogleNewsSearch_Click");
                    Assert.Equal("http://news.google.com/news?hl=en&lr=&ie=UTF-8&oe=UTF-8&q=a+b%26c", browserInfo.Text);
                    Harness.Click(form, "tcmGoogleWebSearch_Click");
                    Harness.Get<TextBox>(form, "txtSearchText").Text = "xml";
                    // After tcmGoogleWebSearch_Click, pressing Enter in the search box is expected
                    // to produce the web search address for "xml".
                    Harness.Call(form, "txtSearchText_KeyUp", form, new KeyEventArgs(Keys.Enter));
                    Assert.Equal("http://www.google.com/search?hl=en&ie=UTF-8&oe=UTF-8&q=xml", browserInfo.Text);
                }
                using(frmMain form = Harness.Start())
                {
                    Assert.False(Harness.Get<MenuItem>(form, "menuViewStatusBar").Checked);
                }
            }
            finally
            {
                File.Delete(Path.Combine(Application.StartupPath, "style", "Plain.xsl"));
                AppOptions.Instance.SetOption("xsltFile", "Default.xsl");
                AppOptions.Instance.SetOption("showStatusBar", "1");
            }
        }

        [Fact]
        public void ExitClearsCachesAsOptionsSayAndRemembersSelectedNode()
        {
            string cache = Path.Combine(Application.StartupPath, "cache");
            // Only the HTML file should go on exit, because clearHTMLCacheOnExit is 1 and
            // clearXMLCacheOnExit is 0.
            File.WriteAllText(Path.Combine(cache, "exit.cache.xml.html"), "<html/>");
            File.WriteAllText(Path.Combine(cache, "exit.cache.xml"), "<rss/>");
            AppOptions.Instance.SetOption("clearHTMLCacheOnExit", "1");
            AppOptions.Instance.SetOption("clearXMLCacheOnExit", "0");
            Harness.WriteFeeds("<treenode text=\"News\" type=\"folder\"><treenode text=\"One\" feedUrl=\"http://127.0.0.1:1/one.xml\" /></treenode>");
            try
            {
                using(frmMain form = Harness.Start())
                {
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    tree.SelectedNode = Harness.FindNode(tree.Nodes, "One");
                    Harness.Click(form, "menuExit_Click");
                    // menuExit_Click disposes the form itself, so the using block's Dispose runs
                    // on a form that is already disposed.
                    Assert.True(form.IsDisposed);
                }
                Assert.False(File.Exists(Path.Combine(cache, "exit.cache.xml.html")));
                Assert.True(File.Exists(Path.Combine(cache, "exit.cache.xml")));
                using(frmMain form = Harness.Start())
                {
                    TreeView tree = Harness.Get<TreeView>(form, "tvFeeds");
                    // The node selected at exit comes back selected on the next start. The finally
                    // clears selNodeWhenAppExited so later tests start without it.
                    Assert.Equal("One", tree.SelectedNode.Text);
                    // The window's own close, with hideWhenClosed 0, exits the same way.
                    tree.SelectedNode = Harness.FindNode(tree.Nodes, "News");
                    form.Close();
                    Assert.True(form.IsDisposed);
                }
                using(frmMain form = Harness.Start())
                {
                    Assert.Equal("News", Harness.Get<TreeView>(form, "tvFeeds").SelectedNode.Text);
                }
            }
            finally
            {
                AppOptions.Instance.SetOption("clearHTMLCacheOnExit", "0");
                AppOptions.Instance.SetOption("selNodeWhenAppExited", "");
            }
        }

        [Fact]
        public void DebugLogKeepsPreviousRunAsPrevLog()
        {
            // BeginLog is expected to keep the existing file's text as the same path plus
            // ".PREV.log". The reported line is then found in the new run.log after EndLog.
            string log = Path.GetFullPath("run.log");
            File.WriteAllText(log, "earlier run");
            DebugLog.Instance.BeginLog(log);
            DebugLog.Instance.REPORT("reported line");
            DebugLog.Instance.EndLog();
            Assert.Equal("earlier run", File.ReadAllText(log + ".PREV.log"));
            Assert.Contains("reported line", File.ReadAllText(log));
        }

        [Fact]
        public void ClosingHidesToTrayWhenOptionsSaySoAndTrayMenuOpensAndExits()
        {
            // With hideWhenClosed at 1, Close hides the form and shows the tray icon without
            // disposing the form. Open swaps the two back, and the tray's Exit disposes the form.
            AppOptions.Instance.SetOption("hideWhenClosed", "1");
            Harness.WriteFeeds("");
            try
            {
                using(frmMain form = Harness.Start())
                {
                    NotifyIcon tray = Harness.Get<NotifyIcon>(form, "trayRSSConnect");
                    form.Close();
                    Assert.True(tray.Visible);
                    Assert.False(form.Visible);
                    Harness.Click(form, "traymenuOpen_Click");
                    Assert.True(form.Visible);
                    Assert.False(tray.Visible);

                    Harness.Click(form, "traymenuExit_Click");
                    Assert.True(form.IsDisposed);
                }
            }
            finally
            {
                AppOptions.Instance.SetOption("hideWhenClosed", "0");
            }
        }

        [Fact]
        public void MinimizingHidesToTrayAndOpenRestoresEveryTime()
        {
            // Only a window manager minimizes a window: openbox runs on the test display meanwhile.
            System.Diagnostics.Process windowManager = System.Diagnostics.Process.Start("openbox");
            AppOptions.Instance.SetOption("hideWhenMinimized", "1");
            Harness.WriteFeeds("");
            try
            {
                // The condition never holds, so this waits out the full timeout, giving openbox
                // time to take the display before the form starts.
                Harness.WaitFor(() => false, 1000);
                using(frmMain form = Harness.Start())
                {
                    NotifyIcon tray = Harness.Get<NotifyIcon>(form, "trayRSSConnect");
                    // Two rounds check that hiding on minimize still works after a restore, not
                    // only the first time.
                    for(int i = 0; i < 2; i++)
                    {
                        form.WindowState = FormWindowState.Minimized;
                        Assert.True(Harness.WaitFor(() => tray.Visible && !form.Visible), "minimize " + i);
                        Harness.Click(form, "traymenuOpen_Click");
                        // Waits out the full timeout again so the restore has settled before both
                        // visibilities are checked.
                        Harness.WaitFor(() => false, 1000);
                        Assert.True(form.Visible && !tray.Visible, "open " + i);
                    }
                }
            }
            finally
            {
                // Killing the window manager in the finally ends it even when an assert fails.
                windowManager.Kill();
                AppOptions.Instance.SetOption("hideWhenMinimized", "0");
            }
        }

        [Fact]
        public void AboutBoxShowsVersion()
        {
            Harness.WriteFeeds("");
            using(frmMain form = Harness.Start())
            {
                string version = null;
                using(Harness.Answer(dialog =>
                {
                    version = Harness.Get<Label>(dialog, "lblVersionText").Text;
                    Harness.Get<Button>(dialog, "btnOK").PerformClick();
                }))
                {
                    Harness.Click(form, "menuAbout_Click");
                }
                // The label must show the version of frmMain's assembly exactly as
                // Version.ToString() formats it.
                Assert.Equal(typeof(frmMain).Assembly.GetName().Version.ToString(), version);
            }
        }
    }
}
