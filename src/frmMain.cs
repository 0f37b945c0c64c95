/*
 * Runs the main window of a feed reader. The left side holds two trees: feeds and folders read
 * from an XML file, and the user's Favorites folder of .url shortcuts. The right side holds an
 * embedded web browser that shows a feed either as HTML (through an XSLT skin) or as raw XML from
 * a local cache file. Each tree node carries a TreeNodeTag in its Tag. Edits to the tree are
 * written to a lazily loaded XmlDocument, which is saved after every change, and feedList maps
 * each known feed address to its title. Tree nodes are found in the XML by their label. Selecting
 * a node starts a one-shot timer guarded by threadSyncData; the timer calls back onto the window
 * thread to render the feed, and ShowRSS then clears the guard.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Data.OleDb;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace RSSConnect
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{

        #region Member Variables

        /// <summary>
        /// Created by the constructor only when the splash option allows it; otherwise it stays
        /// null. frmMain_Load tests it for null before it waits and disposes it.
        /// </summary>
        frmSplash                               splashScreen;
        /// <summary>
        /// First node of tvFeeds, set in PrepareUI. It has no Tag, which is how ShowRSS recognises
        /// it. Add methods map it to the XML document element instead of looking it up by label.
        /// </summary>
        TreeNode                                rootNode;
        /// <summary>
        /// First node of tvWebSites. LoadWebSitesTree fills it, and the Web Sites context menu
        /// allows Refresh only when the mouse is over this node.
        /// </summary>
        TreeNode                                webSitesRootNode;
        /// <summary>
        /// Null until LoadFeedXMLInDOM runs on the first edit or lookup. The tree is built from its
        /// own XmlTextReader, so this DOM is only the write-back copy: every add, rename, move,
        /// delete and import changes it and then saves the whole document to feedsFileName.
        /// </summary>
        XmlDocument                             feedsXMLDoc             =   null;
        /// <summary>
        /// Loaded on demand by LoadFavXMLInDOM. Its entries are read as /Fav/add elements with
        /// "key" (feed address) and "value" (menu text) attributes.
        /// </summary>
        XmlDocument                             favXMLDoc               =   null;
        /// <summary>
        /// Set to the result of LoadWebSitesTree. If loading fails it stays false, so the next
        /// switch to the Web Sites tab tries again.
        /// </summary>
        bool                                    websitesTabLoaded;
        /// <summary>
        /// Read from the application config key "FeedsXmlFile"; a missing or empty value falls back
        /// to "Feeds.xml", which resolves against the current directory.
        /// </summary>
        string                                  feedsFileName;
        /// <summary>
        /// Read from the config key "FavoritesDataFile"; a missing or empty value falls back to
        /// "Fav.xml".
        /// </summary>
        string                                  favFileName;
        /// <summary>
        /// Maps feed address to node title. ProcessXML and AddFeedNode fill it, DeleteNode and
        /// CleanFeedListForNode remove from it, and it is handed to frmNewFeeds. Because the
        /// indexer is used, an address that appears twice keeps the title stored last.
        /// </summary>
        Hashtable                               feedList;
        /// <summary>
        /// Maps favorite key (feed address) to its menu text, with ampersands doubled.
        /// LoadFavMenuItems and AddSelectedNodeToFav fill it, and frmOptions receives it so the
        /// user can mark entries for removal.
        /// </summary>
        Hashtable                               favList;
        /// <summary>
        /// Holds the IsInThread flag shared by the selection handler, the timer callback and
        /// ShowRSS(bool). While the flag is set, further selections do not start another timer.
        /// Both writers take a lock on this object.
        /// </summary>
        Synchronizer                            threadSyncData          =   new Synchronizer();
        /// <summary>
        /// Keeps a reference to the most recent one-shot timer so it is not collected before its
        /// single callback fires. A new selection replaces the reference.
        /// </summary>
        System.Threading.Timer                  feedsTimer;

        #endregion Member Variables
        
        #region Public Constructors
        
        /// <summary>
        /// Builds the controls first, then decides on the splash, so the splash appears while the
        /// form is still hidden. The initial Hashtable sizes of 250 and 25 are only capacity hints;
        /// both tables grow past them.
        /// </summary>
        public frmMain()
		{
            // init variables
            websitesTabLoaded       =   false;
            feedList                =   new Hashtable(250);
            favList                 =   new Hashtable(25);
			// Required for Windows Form Designer support
			InitializeComponent();
            // splash screen things
            bool showSplash = true;
            try
            {
                // Any value that converts to 0 or less hides the splash. Text that cannot be
                // converted to an integer throws; the exception is logged and showSplash stays
                // true.
                if(Convert.ToInt32( AppOptions.Instance.GetOption("showSplashScreen") ) <= 0)
                    showSplash  = false;
            }
            catch(Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            if(showSplash)
            {
                splashScreen        =   new frmSplash();
                splashScreen.Show();
                // Pumps pending messages so the splash paints now. The feed tree is loaded later
                // in frmMain_Load on this same thread and would otherwise block painting.
                Application.DoEvents();
            }
            // eof splash screen
        }

        #endregion Pblic Constructors
        
        #region Destructors
        
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed dispose path releases the container. The container owns the tray
			// icon, both image lists and the tooltip, because they were created with
			// this.components.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion Destructors
		
        #region Windows Designer Generated Code

        
        /// <summary>
        /// Hidden at start. ShowAsTrayIcon toggles it against the window's visibility, and
        /// frmMain_Resize reads its Visible flag to tell a fresh minimize from a restore in
        /// progress.
        /// </summary>
        private System.Windows.Forms.NotifyIcon trayRSSConnect;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuView;
		/// <summary>
		/// Its first two children, Add to Favorites and a separator, are fixed. LoadFavMenuItems
		/// deletes and rebuilds everything from index 2 on.
		/// </summary>
		private System.Windows.Forms.MenuItem menuFav;
		private System.Windows.Forms.MenuItem menuAddToFav;
		private System.Windows.Forms.MenuItem menuTools;
		private System.Windows.Forms.MenuItem menuOptions;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuContact;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ImageList imagelistMisc;
		private System.Windows.Forms.ContextMenu contextMenuTree;
		private System.Windows.Forms.MenuItem tcmRefresh;
		private System.Windows.Forms.ContextMenu contextMenuTray;
		private System.Windows.Forms.MenuItem traymenuOpen;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem traymenuExit;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem tcmRename;
		private System.Windows.Forms.MenuItem tcmDelete;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem tcmAddToFav;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuSearch;
		private System.Windows.Forms.MenuItem menuCheckForNewFeeds;
		private System.Windows.Forms.MenuItem menuRefreshCurrentFeed;
		private System.Windows.Forms.MenuItem menuViewFeedListTree;
		private System.Windows.Forms.MenuItem menuViewStatusBar;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuViewHomePage;
		private System.Windows.Forms.ImageList imagelistTabs;
		private System.Windows.Forms.MenuItem menuItem5;
		/// <summary>
		/// Its first two children, the refresh item and a separator, are fixed. BuildSkinsMenu
		/// removes and re-adds every skin entry after them.
		/// </summary>
		private System.Windows.Forms.MenuItem menuViewSkin;
		private System.Windows.Forms.MenuItem tcmProperties;
		private System.Windows.Forms.MenuItem menuViewFeedXML;
		private System.Windows.Forms.MenuItem tcmAdd;
		private System.Windows.Forms.MenuItem tcmAddFeed;
		private System.Windows.Forms.MenuItem tcmAddFolder;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuViewFeedHTML;
		private System.Windows.Forms.MenuItem menuExport;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.ContextMenu contextMenuWebsites;
		private System.Windows.Forms.MenuItem tcmWebSitesRefresh;
		private System.Windows.Forms.MenuItem menuItem7;
		/// <summary>
		/// Disabled by default. EnableDisableMenuItems enables it only when the selected node's
		/// type is exactly opmlNode.
		/// </summary>
		private System.Windows.Forms.MenuItem tcmRefreshOPML;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuNewFeed;
		private System.Windows.Forms.MenuItem menuNewFolder;
		private System.Windows.Forms.Panel browserOuterPanel;
		private System.Windows.Forms.MenuItem menuViewWebNavigation;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// The Text of each item doubles as the stored "searchUsing" option value.
		/// contextMenuSearch_Popup and txtSearchText_KeyUp match the saved value against these
		/// texts, so renaming an item breaks the match with a saved preference.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenuSearch;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItem24;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem tcmGoogleWebSearch;
		private System.Windows.Forms.MenuItem tcmGoogleGroupsSearch;
		private System.Windows.Forms.MenuItem tcmGoogleNewsSearch;
		private System.Windows.Forms.MenuItem tcmMSDNSearch;
		private System.Windows.Forms.MenuItem tcmMSKBSearch;
		private System.Windows.Forms.MenuItem tcmIBMdWSearch;
		private System.Windows.Forms.MenuItem tcmIxsaFenSearch;
		private System.Windows.Forms.MenuItem tcmJavaSearch;
		private System.Windows.Forms.MenuItem menuCheckAppUpdates;
		private System.Windows.Forms.MenuItem tcmExport;
		private System.Windows.Forms.MenuItem menuViewRecentSearchResults;
		private System.Windows.Forms.MenuItem menuOPMLImport;
		private System.Windows.Forms.MenuItem menuOPMLExport;
		private System.Windows.Forms.MenuItem tcmDeleteChilds;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.MenuItem menuItem14;

        /// <summary>
        /// Container for components that need disposal with the form; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        #endregion Windows Designer Generated code

        #region Windows Designer Generated Code

        private System.Windows.Forms.TabControl tabControlMain;
		private System.Windows.Forms.TabPage tabRSSFeeds;
		private System.Windows.Forms.TreeView tvFeeds;
		private System.Windows.Forms.TabPage tabWebSites;
		private System.Windows.Forms.TreeView tvWebSites;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel browserInnerPanel;
		private System.Windows.Forms.StatusBar statusMain;
		private System.Windows.Forms.StatusBarPanel statusBarPanelTreeInfo;
		private System.Windows.Forms.StatusBarPanel statusBarPanelBrowserDetails;
		/// <summary>
		/// ActiveX web browser that shows every page, cached feed file and search result. All
		/// navigation goes through BrowseWebSite, except Back and Forward.
		/// </summary>
		private AxSHDocVw.AxWebBrowser axFeedReaderWebBrowser;
		private System.Windows.Forms.Panel panelBrowserNavigation;
		private System.Windows.Forms.PictureBox pictureSearch;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtSearchText;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.PictureBox pictureGO;
		private System.Windows.Forms.TextBox txtAddressBar;
		private System.Windows.Forms.PictureBox pictureForward;
		private System.Windows.Forms.PictureBox pictureBack;
        private System.Windows.Forms.MenuItem menuRefreshSkinList;
        private System.Windows.Forms.MenuItem menuItem17;

        #endregion Windows Designer Generated Code

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            this.trayRSSConnect = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuTray = new System.Windows.Forms.ContextMenu();
            this.traymenuOpen = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.traymenuExit = new System.Windows.Forms.MenuItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuNewFeed = new System.Windows.Forms.MenuItem();
            this.menuNewFolder = new System.Windows.Forms.MenuItem();
            this.menuRefreshCurrentFeed = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuOPMLImport = new System.Windows.Forms.MenuItem();
            this.menuOPMLExport = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuExport = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.menuViewFeedListTree = new System.Windows.Forms.MenuItem();
            this.menuViewStatusBar = new System.Windows.Forms.MenuItem();
            this.menuViewWebNavigation = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuViewSkin = new System.Windows.Forms.MenuItem();
            this.menuRefreshSkinList = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuViewFeedHTML = new System.Windows.Forms.MenuItem();
            this.menuViewFeedXML = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuViewHomePage = new System.Windows.Forms.MenuItem();
            this.menuViewRecentSearchResults = new System.Windows.Forms.MenuItem();
            this.menuFav = new System.Windows.Forms.MenuItem();
            this.menuAddToFav = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuTools = new System.Windows.Forms.MenuItem();
            this.menuOptions = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuSearch = new System.Windows.Forms.MenuItem();
            this.menuCheckForNewFeeds = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuCheckAppUpdates = new System.Windows.Forms.MenuItem();
            this.menuContact = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuAbout = new System.Windows.Forms.MenuItem();
            this.contextMenuTree = new System.Windows.Forms.ContextMenu();
            this.tcmRefresh = new System.Windows.Forms.MenuItem();
            this.tcmExport = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.tcmAddToFav = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.tcmAdd = new System.Windows.Forms.MenuItem();
            this.tcmAddFeed = new System.Windows.Forms.MenuItem();
            this.tcmAddFolder = new System.Windows.Forms.MenuItem();
            this.tcmRename = new System.Windows.Forms.MenuItem();
            this.tcmDelete = new System.Windows.Forms.MenuItem();
            this.tcmDeleteChilds = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.tcmProperties = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.tcmRefreshOPML = new System.Windows.Forms.MenuItem();
            this.imagelistMisc = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuWebsites = new System.Windows.Forms.ContextMenu();
            this.tcmWebSitesRefresh = new System.Windows.Forms.MenuItem();
            this.imagelistTabs = new System.Windows.Forms.ImageList(this.components);
            this.browserOuterPanel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pictureSearch = new System.Windows.Forms.PictureBox();
            this.contextMenuSearch = new System.Windows.Forms.ContextMenu();
            this.tcmGoogleWebSearch = new System.Windows.Forms.MenuItem();
            this.tcmGoogleGroupsSearch = new System.Windows.Forms.MenuItem();
            this.tcmGoogleNewsSearch = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.tcmIxsaFenSearch = new System.Windows.Forms.MenuItem();
            this.menuItem25 = new System.Windows.Forms.MenuItem();
            this.tcmMSDNSearch = new System.Windows.Forms.MenuItem();
            this.tcmMSKBSearch = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.tcmIBMdWSearch = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.tcmJavaSearch = new System.Windows.Forms.MenuItem();
            this.pictureGO = new System.Windows.Forms.PictureBox();
            this.pictureForward = new System.Windows.Forms.PictureBox();
            this.pictureBack = new System.Windows.Forms.PictureBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusMain = new System.Windows.Forms.StatusBar();
            this.statusBarPanelTreeInfo = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelBrowserDetails = new System.Windows.Forms.StatusBarPanel();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabRSSFeeds = new System.Windows.Forms.TabPage();
            this.tvFeeds = new System.Windows.Forms.TreeView();
            this.tabWebSites = new System.Windows.Forms.TabPage();
            this.tvWebSites = new System.Windows.Forms.TreeView();
            this.browserInnerPanel = new System.Windows.Forms.Panel();
            this.axFeedReaderWebBrowser = new AxSHDocVw.AxWebBrowser();
            this.panelBrowserNavigation = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSearchText = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.txtAddressBar = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelTreeInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelBrowserDetails)).BeginInit();
            this.tabControlMain.SuspendLayout();
            this.tabRSSFeeds.SuspendLayout();
            this.tabWebSites.SuspendLayout();
            this.browserInnerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axFeedReaderWebBrowser)).BeginInit();
            this.panelBrowserNavigation.SuspendLayout();
            this.SuspendLayout();
            // 
            // trayRSSConnect
            // 
            this.trayRSSConnect.ContextMenu = this.contextMenuTray;
            this.trayRSSConnect.Icon = ((System.Drawing.Icon)(resources.GetObject("trayRSSConnect.Icon")));
            this.trayRSSConnect.Text = "RSSConnect by IxsaFen.com";
            this.trayRSSConnect.DoubleClick += new System.EventHandler(this.trayRSSConnect_DoubleClick);
            // 
            // contextMenuTray
            // 
            this.contextMenuTray.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.traymenuOpen,
                this.menuItem8,
                this.traymenuExit});
            this.traymenuOpen.Index = 0;
            this.traymenuOpen.Text = "&Open RSSConnect...";
            this.traymenuOpen.Click += new System.EventHandler(this.traymenuOpen_Click);
            this.menuItem8.Index = 1;
            this.menuItem8.Text = "-";
            this.traymenuExit.Index = 2;
            this.traymenuExit.Text = "E&xit";
            this.traymenuExit.Click += new System.EventHandler(this.traymenuExit_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuFile,
                this.menuView,
                this.menuFav,
                this.menuTools,
                this.menuHelp});
            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuItem15,
                this.menuRefreshCurrentFeed,
                this.menuItem1,
                this.menuOPMLImport,
                this.menuOPMLExport,
                this.menuItem14,
                this.menuExport,
                this.menuItem13,
                this.menuExit});
            this.menuFile.Text = "&File";
            this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
            this.menuItem15.Index = 0;
            this.menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuNewFeed,
                this.menuNewFolder});
            this.menuItem15.Text = "&New";
            this.menuNewFeed.Index = 0;
            this.menuNewFeed.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.menuNewFeed.Text = "&Feed";
            this.menuNewFeed.Click += new System.EventHandler(this.menuNewFeed_Click);
            this.menuNewFolder.Index = 1;
            this.menuNewFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftN;
            this.menuNewFolder.Text = "F&older";
            this.menuNewFolder.Click += new System.EventHandler(this.menuNewFolder_Click);
            this.menuRefreshCurrentFeed.Index = 1;
            this.menuRefreshCurrentFeed.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.menuRefreshCurrentFeed.Text = "&Refresh Current Feed";
            this.menuRefreshCurrentFeed.Click += new System.EventHandler(this.menuRefreshCurrentFeed_Click);
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            this.menuOPMLImport.Index = 3;
            this.menuOPMLImport.Text = "&Import Local OPML File...";
            this.menuOPMLImport.Click += new System.EventHandler(this.menuOPMLImport_Click);
            this.menuOPMLExport.Index = 4;
            this.menuOPMLExport.Text = "&Export as OPML File...";
            this.menuOPMLExport.Click += new System.EventHandler(this.menuOPMLExport_Click);
            this.menuItem14.Index = 5;
            this.menuItem14.Text = "-";
            this.menuExport.Index = 6;
            this.menuExport.Text = "&Export to Database";
            this.menuExport.Click += new System.EventHandler(this.menuExport_Click);
            this.menuItem13.Index = 7;
            this.menuItem13.Text = "-";
            this.menuExit.Index = 8;
            this.menuExit.Text = "E&xit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuView
            // 
            this.menuView.Index = 1;
            this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuViewFeedListTree,
                this.menuViewStatusBar,
                this.menuViewWebNavigation,
                this.menuItem3,
                this.menuViewSkin,
                this.menuItem5,
                this.menuViewFeedHTML,
                this.menuViewFeedXML,
                this.menuItem11,
                this.menuViewHomePage,
                this.menuViewRecentSearchResults});
            this.menuView.Text = "&View";
            this.menuView.Popup += new System.EventHandler(this.menuView_Popup);
            this.menuViewFeedListTree.Checked = true;
            this.menuViewFeedListTree.Index = 0;
            this.menuViewFeedListTree.Shortcut = System.Windows.Forms.Shortcut.F11;
            this.menuViewFeedListTree.Text = "&Feeds / Web sites Tree";
            this.menuViewFeedListTree.Click += new System.EventHandler(this.menuViewFeedListTree_Click);
            this.menuViewStatusBar.Checked = true;
            this.menuViewStatusBar.Index = 1;
            this.menuViewStatusBar.Shortcut = System.Windows.Forms.Shortcut.F12;
            this.menuViewStatusBar.Text = "&Status Bar";
            this.menuViewStatusBar.Click += new System.EventHandler(this.menuViewStatusBar_Click);
            this.menuViewWebNavigation.Checked = true;
            this.menuViewWebNavigation.Index = 2;
            this.menuViewWebNavigation.Shortcut = System.Windows.Forms.Shortcut.Ctrl0;
            this.menuViewWebNavigation.Text = "&Browser Navigation Bar";
            this.menuViewWebNavigation.Click += new System.EventHandler(this.menuViewWebNavigation_Click);
            this.menuItem3.Index = 3;
            this.menuItem3.Text = "-";
            this.menuViewSkin.Index = 4;
            this.menuViewSkin.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuRefreshSkinList,
                this.menuItem17});
            this.menuViewSkin.Text = "Sk&in";
            this.menuRefreshSkinList.Index = 0;
            this.menuRefreshSkinList.Text = "&Refresh this Skin Files List";
            this.menuRefreshSkinList.Click += new System.EventHandler(this.menuRefreshSkinList_Click);
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "-";
            this.menuItem5.Index = 5;
            this.menuItem5.Text = "-";
            this.menuViewFeedHTML.Checked = true;
            this.menuViewFeedHTML.Index = 6;
            this.menuViewFeedHTML.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
            this.menuViewFeedHTML.Text = "Feed as &HTML";
            this.menuViewFeedHTML.Click += new System.EventHandler(this.menuViewFeedHTML_Click);
            this.menuViewFeedXML.Index = 7;
            this.menuViewFeedXML.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            this.menuViewFeedXML.Text = "Feed as &XML";
            this.menuViewFeedXML.Click += new System.EventHandler(this.menuViewFeedXML_Click);
            this.menuItem11.Index = 8;
            this.menuItem11.Text = "-";
            this.menuViewHomePage.Index = 9;
            this.menuViewHomePage.Text = "&Home Page";
            this.menuViewHomePage.Click += new System.EventHandler(this.menuViewHomePage_Click);
            this.menuViewRecentSearchResults.Index = 10;
            this.menuViewRecentSearchResults.Text = "&Recent Search Results";
            this.menuViewRecentSearchResults.Click += new System.EventHandler(this.menuViewRecentSearchResults_Click);
            // 
            // menuFav
            // 
            this.menuFav.Index = 2;
            this.menuFav.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuAddToFav,
                this.menuItem10});
            this.menuFav.Text = "F&avorites";
            this.menuFav.Popup += new System.EventHandler(this.menuFav_Popup);
            this.menuAddToFav.Index = 0;
            this.menuAddToFav.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.menuAddToFav.Text = "&Add to Favorites";
            this.menuAddToFav.Click += new System.EventHandler(this.menuAddToFav_Click);
            this.menuItem10.Index = 1;
            this.menuItem10.Text = "-";
            // 
            // menuTools
            // 
            this.menuTools.Index = 3;
            this.menuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuOptions,
                this.menuItem2,
                this.menuSearch,
                this.menuCheckForNewFeeds});
            this.menuTools.Text = "&Tools";
            this.menuOptions.Index = 0;
            this.menuOptions.Text = "&Options...";
            this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            this.menuSearch.Index = 2;
            this.menuSearch.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.menuSearch.Text = "&Search...";
            this.menuSearch.Click += new System.EventHandler(this.menuSearch_Click);
            this.menuCheckForNewFeeds.Index = 3;
            this.menuCheckForNewFeeds.Text = "&Check for New Feeds...";
            this.menuCheckForNewFeeds.Click += new System.EventHandler(this.menuCheckForNewFeeds_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.Index = 4;
            this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuCheckAppUpdates,
                this.menuContact,
                this.menuItem6,
                this.menuAbout});
            this.menuHelp.Text = "&Help";
            this.menuCheckAppUpdates.Index = 0;
            this.menuCheckAppUpdates.Text = "&Check for Updates";
            this.menuCheckAppUpdates.Click += new System.EventHandler(this.menuCheckAppUpdates_Click);
            this.menuContact.Index = 1;
            this.menuContact.Text = "Contact &IxsaFen.com...";
            this.menuContact.Click += new System.EventHandler(this.menuContact_Click);
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "-";
            this.menuAbout.Index = 3;
            this.menuAbout.Text = "&About RSSConnect...";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.tcmRefresh,
                this.tcmExport,
                this.menuItem4,
                this.tcmAddToFav,
                this.menuItem12,
                this.tcmAdd,
                this.tcmRename,
                this.tcmDelete,
                this.tcmDeleteChilds,
                this.menuItem9,
                this.tcmProperties,
                this.menuItem7,
                this.tcmRefreshOPML});
            this.contextMenuTree.Popup += new System.EventHandler(this.contextMenuTree_Popup);
            this.tcmRefresh.Index = 0;
            this.tcmRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.tcmRefresh.Text = "&Refresh";
            this.tcmRefresh.Click += new System.EventHandler(this.tcmRefresh_Click);
            this.tcmExport.Index = 1;
            this.tcmExport.Text = "&Export to Database";
            this.tcmExport.Click += new System.EventHandler(this.tcmExport_Click);
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            this.tcmAddToFav.Index = 3;
            this.tcmAddToFav.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.tcmAddToFav.Text = "Add to &Favorites";
            this.tcmAddToFav.Click += new System.EventHandler(this.tcmAddToFav_Click);
            this.menuItem12.Index = 4;
            this.menuItem12.Text = "-";
            this.tcmAdd.Index = 5;
            this.tcmAdd.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.tcmAddFeed,
                this.tcmAddFolder});
            this.tcmAdd.Text = "&Add";
            this.tcmAddFeed.Index = 0;
            this.tcmAddFeed.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.tcmAddFeed.Text = "&Feed...";
            this.tcmAddFeed.Click += new System.EventHandler(this.tcmAddFeed_Click);
            this.tcmAddFolder.Index = 1;
            this.tcmAddFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftN;
            this.tcmAddFolder.Text = "F&older...";
            this.tcmAddFolder.Click += new System.EventHandler(this.tcmAddFolder_Click);
            this.tcmRename.Index = 6;
            this.tcmRename.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.tcmRename.Text = "Re&name";
            this.tcmRename.Click += new System.EventHandler(this.tcmRename_Click);
            this.tcmDelete.Index = 7;
            this.tcmDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.tcmDelete.Text = "&Delete this Node";
            this.tcmDelete.Click += new System.EventHandler(this.tcmDelete_Click);
            this.tcmDeleteChilds.Index = 8;
            this.tcmDeleteChilds.Text = "Delete &Child Nodes";
            this.tcmDeleteChilds.Click += new System.EventHandler(this.tcmDeleteChilds_Click);
            this.menuItem9.Index = 9;
            this.menuItem9.Text = "-";
            this.tcmProperties.Index = 10;
            this.tcmProperties.Text = "&Properties...";
            this.tcmProperties.Click += new System.EventHandler(this.tcmProperties_Click);
            this.menuItem7.Index = 11;
            this.menuItem7.Text = "-";
            this.tcmRefreshOPML.Enabled = false;
            this.tcmRefreshOPML.Index = 12;
            this.tcmRefreshOPML.Text = "Refresh &OPML List";
            this.tcmRefreshOPML.Click += new System.EventHandler(this.tcmRefreshOPML_Click);
            // 
            // imagelistMisc
            // 
            this.imagelistMisc.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imagelistMisc.ImageSize = new System.Drawing.Size(16, 16);
            this.imagelistMisc.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagelistMisc.ImageStream")));
            this.imagelistMisc.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // contextMenuWebsites
            // 
            this.contextMenuWebsites.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.tcmWebSitesRefresh});
            this.contextMenuWebsites.Popup += new System.EventHandler(this.contextMenuWebsites_Popup);
            this.tcmWebSitesRefresh.Index = 0;
            this.tcmWebSitesRefresh.Text = "&Refresh";
            this.tcmWebSitesRefresh.Click += new System.EventHandler(this.tcmWebSitesRefresh_Click);
            // 
            // imagelistTabs
            // 
            this.imagelistTabs.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imagelistTabs.ImageSize = new System.Drawing.Size(18, 18);
            this.imagelistTabs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagelistTabs.ImageStream")));
            this.imagelistTabs.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // browserOuterPanel
            // 
            this.browserOuterPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(123)), ((System.Byte)(150)), ((System.Byte)(222)));
            this.browserOuterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserOuterPanel.Location = new System.Drawing.Point(0, 0);
            this.browserOuterPanel.Name = "browserOuterPanel";
            this.browserOuterPanel.Size = new System.Drawing.Size(688, 377);
            this.browserOuterPanel.TabIndex = 11;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Gray;
            this.splitter1.Location = new System.Drawing.Point(232, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 355);
            this.splitter1.TabIndex = 14;
            this.splitter1.TabStop = false;
            this.toolTip1.SetToolTip(this.splitter1, "Double click here to hide the tree");
            this.splitter1.DoubleClick += new System.EventHandler(this.splitter1_DoubleClick);
            // 
            // pictureSearch
            // 
            this.pictureSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureSearch.BackColor = System.Drawing.SystemColors.Control;
            this.pictureSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureSearch.BackgroundImage")));
            this.pictureSearch.ContextMenu = this.contextMenuSearch;
            this.pictureSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureSearch.Location = new System.Drawing.Point(408, 3);
            this.pictureSearch.Name = "pictureSearch";
            this.pictureSearch.Size = new System.Drawing.Size(35, 36);
            this.pictureSearch.TabIndex = 6;
            this.pictureSearch.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureSearch, "Search...");
            this.pictureSearch.Click += new System.EventHandler(this.pictureSearch_Click);
            // 
            // contextMenuSearch
            // 
            this.contextMenuSearch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.tcmGoogleWebSearch,
                this.tcmGoogleGroupsSearch,
                this.tcmGoogleNewsSearch,
                this.menuItem19,
                this.tcmIxsaFenSearch,
                this.menuItem25,
                this.tcmMSDNSearch,
                this.tcmMSKBSearch,
                this.menuItem22,
                this.tcmIBMdWSearch,
                this.menuItem24,
                this.tcmJavaSearch});
            this.contextMenuSearch.Popup += new System.EventHandler(this.contextMenuSearch_Popup);
            this.tcmGoogleWebSearch.Index = 0;
            this.tcmGoogleWebSearch.Text = "Google &Web";
            this.tcmGoogleWebSearch.Click += new System.EventHandler(this.tcmGoogleWebSearch_Click);
            this.tcmGoogleGroupsSearch.Index = 1;
            this.tcmGoogleGroupsSearch.Text = "Google &Groups";
            this.tcmGoogleGroupsSearch.Click += new System.EventHandler(this.tcmGoogleGroupsSearch_Click);
            this.tcmGoogleNewsSearch.Index = 2;
            this.tcmGoogleNewsSearch.Text = "Google &News";
            this.tcmGoogleNewsSearch.Click += new System.EventHandler(this.tcmGoogleNewsSearch_Click);
            this.menuItem19.Index = 3;
            this.menuItem19.Text = "-";
            this.tcmIxsaFenSearch.Checked = true;
            this.tcmIxsaFenSearch.Index = 4;
            this.tcmIxsaFenSearch.Text = "&IxsaFen.com";
            this.tcmIxsaFenSearch.Click += new System.EventHandler(this.tcmIxsaFenSearch_Click);
            this.menuItem25.Index = 5;
            this.menuItem25.Text = "-";
            this.tcmMSDNSearch.Index = 6;
            this.tcmMSDNSearch.Text = "&MSDN";
            this.tcmMSDNSearch.Click += new System.EventHandler(this.tcmMSDNSearch_Click);
            this.tcmMSKBSearch.Index = 7;
            this.tcmMSKBSearch.Text = "Microsoft &KB Articles";
            this.tcmMSKBSearch.Click += new System.EventHandler(this.tcmMSKBSearch_Click);
            this.menuItem22.Index = 8;
            this.menuItem22.Text = "-";
            this.tcmIBMdWSearch.Index = 9;
            this.tcmIBMdWSearch.Text = "IBM &developerWorks";
            this.tcmIBMdWSearch.Click += new System.EventHandler(this.tcmIBMdWSearch_Click);
            this.menuItem24.Index = 10;
            this.menuItem24.Text = "-";
            this.tcmJavaSearch.Index = 11;
            this.tcmJavaSearch.Text = "java.&sun.com";
            this.tcmJavaSearch.Click += new System.EventHandler(this.tcmJavaSearch_Click);
            // 
            // pictureGO
            // 
            this.pictureGO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureGO.BackColor = System.Drawing.SystemColors.Control;
            this.pictureGO.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureGO.BackgroundImage")));
            this.pictureGO.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureGO.Location = new System.Drawing.Point(224, 14);
            this.pictureGO.Name = "pictureGO";
            this.pictureGO.Size = new System.Drawing.Size(22, 22);
            this.pictureGO.TabIndex = 3;
            this.pictureGO.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureGO, "GO");
            this.pictureGO.Click += new System.EventHandler(this.pictureGO_Click);
            // 
            // pictureForward
            // 
            this.pictureForward.BackColor = System.Drawing.SystemColors.Control;
            this.pictureForward.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureForward.BackgroundImage")));
            this.pictureForward.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureForward.Location = new System.Drawing.Point(44, 5);
            this.pictureForward.Name = "pictureForward";
            this.pictureForward.Size = new System.Drawing.Size(55, 31);
            this.pictureForward.TabIndex = 1;
            this.pictureForward.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureForward, "Forward");
            this.pictureForward.Click += new System.EventHandler(this.pictureForward_Click);
            // 
            // pictureBack
            // 
            this.pictureBack.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBack.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBack.BackgroundImage")));
            this.pictureBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBack.Location = new System.Drawing.Point(2, 4);
            this.pictureBack.Name = "pictureBack";
            this.pictureBack.Size = new System.Drawing.Size(37, 31);
            this.pictureBack.TabIndex = 0;
            this.pictureBack.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBack, "Back");
            this.pictureBack.Click += new System.EventHandler(this.pictureBack_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "opml";
            this.openFileDialog.Filter = "OPML files (*.opml)|*.opml|All files (*.*)|*.*";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.Title = "Select OPML File to Import into RSSConnect";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "opml";
            this.saveFileDialog.Filter = "OPML files (*.opml)|*.opml|All files (*.*)|*.*";
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // statusMain
            // 
            this.statusMain.Location = new System.Drawing.Point(0, 355);
            this.statusMain.Name = "statusMain";
            this.statusMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                this.statusBarPanelTreeInfo,
                this.statusBarPanelBrowserDetails});
            this.statusMain.ShowPanels = true;
            this.statusMain.Size = new System.Drawing.Size(688, 22);
            this.statusMain.SizingGrip = false;
            this.statusMain.TabIndex = 12;
            // 
            // statusBarPanelTreeInfo
            // 
            this.statusBarPanelTreeInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.statusBarPanelTreeInfo.MinWidth = 320;
            this.statusBarPanelTreeInfo.Text = "Ready";
            this.statusBarPanelTreeInfo.Width = 320;
            // 
            // statusBarPanelBrowserDetails
            // 
            this.statusBarPanelBrowserDetails.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanelBrowserDetails.Width = 368;
            // 
            // tabControlMain
            // 
            this.tabControlMain.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControlMain.Controls.Add(this.tabRSSFeeds);
            this.tabControlMain.Controls.Add(this.tabWebSites);
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControlMain.ImageList = this.imagelistTabs;
            this.tabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.ShowToolTips = true;
            this.tabControlMain.Size = new System.Drawing.Size(232, 355);
            this.tabControlMain.TabIndex = 13;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            // 
            // tabRSSFeeds
            // 
            this.tabRSSFeeds.BackColor = System.Drawing.SystemColors.Control;
            this.tabRSSFeeds.Controls.Add(this.tvFeeds);
            this.tabRSSFeeds.ImageIndex = 1;
            this.tabRSSFeeds.Location = new System.Drawing.Point(4, 4);
            this.tabRSSFeeds.Name = "tabRSSFeeds";
            this.tabRSSFeeds.Size = new System.Drawing.Size(224, 326);
            this.tabRSSFeeds.TabIndex = 0;
            this.tabRSSFeeds.Text = "RSS Feeds";
            this.tabRSSFeeds.ToolTipText = "View RSS Feeds";
            // 
            // tvFeeds
            // 
            this.tvFeeds.AllowDrop = true;
            this.tvFeeds.ContextMenu = this.contextMenuTree;
            this.tvFeeds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvFeeds.HideSelection = false;
            this.tvFeeds.ImageIndex = 1;
            this.tvFeeds.ImageList = this.imagelistMisc;
            this.tvFeeds.Indent = 19;
            this.tvFeeds.LabelEdit = true;
            this.tvFeeds.Location = new System.Drawing.Point(0, 0);
            this.tvFeeds.Name = "tvFeeds";
            this.tvFeeds.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                new System.Windows.Forms.TreeNode("RSSConnect", 0, 0)});
            this.tvFeeds.SelectedImageIndex = 1;
            this.tvFeeds.ShowLines = false;
            this.tvFeeds.Size = new System.Drawing.Size(224, 326);
            this.tvFeeds.TabIndex = 7;
            this.tvFeeds.DragOver += new System.Windows.Forms.DragEventHandler(this.tvFeeds_DragOver);
            this.tvFeeds.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFeeds_AfterSelect);
            this.tvFeeds.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvFeeds_AfterLabelEdit);
            this.tvFeeds.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvFeeds_DragEnter);
            this.tvFeeds.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvFeeds_ItemDrag);
            this.tvFeeds.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvFeeds_DragDrop);
            // 
            // tabWebSites
            // 
            this.tabWebSites.BackColor = System.Drawing.SystemColors.Control;
            this.tabWebSites.Controls.Add(this.tvWebSites);
            this.tabWebSites.ImageIndex = 0;
            this.tabWebSites.Location = new System.Drawing.Point(4, 4);
            this.tabWebSites.Name = "tabWebSites";
            this.tabWebSites.Size = new System.Drawing.Size(224, 326);
            this.tabWebSites.TabIndex = 1;
            this.tabWebSites.Text = "Web Sites";
            this.tabWebSites.ToolTipText = "View Favorites Web sites";
            this.tabWebSites.Visible = false;
            // 
            // tvWebSites
            // 
            this.tvWebSites.ContextMenu = this.contextMenuWebsites;
            this.tvWebSites.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvWebSites.HideSelection = false;
            this.tvWebSites.ImageList = this.imagelistTabs;
            this.tvWebSites.Indent = 19;
            this.tvWebSites.Location = new System.Drawing.Point(0, 0);
            this.tvWebSites.Name = "tvWebSites";
            this.tvWebSites.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
                new System.Windows.Forms.TreeNode("Web Sites", 0, 0)});
            this.tvWebSites.ShowLines = false;
            this.tvWebSites.Size = new System.Drawing.Size(224, 326);
            this.tvWebSites.TabIndex = 0;
            this.tvWebSites.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvWebSites_AfterSelect);
            // 
            // browserInnerPanel
            // 
            this.browserInnerPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(123)), ((System.Byte)(150)), ((System.Byte)(222)));
            this.browserInnerPanel.Controls.Add(this.axFeedReaderWebBrowser);
            this.browserInnerPanel.Controls.Add(this.panelBrowserNavigation);
            this.browserInnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserInnerPanel.DockPadding.All = 3;
            this.browserInnerPanel.Location = new System.Drawing.Point(235, 0);
            this.browserInnerPanel.Name = "browserInnerPanel";
            this.browserInnerPanel.Size = new System.Drawing.Size(453, 355);
            this.browserInnerPanel.TabIndex = 15;
            // 
            // axFeedReaderWebBrowser
            // 
            this.axFeedReaderWebBrowser.ContainingControl = this;
            this.axFeedReaderWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axFeedReaderWebBrowser.Enabled = true;
            this.axFeedReaderWebBrowser.Location = new System.Drawing.Point(3, 3);
            this.axFeedReaderWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axFeedReaderWebBrowser.OcxState")));
            this.axFeedReaderWebBrowser.Size = new System.Drawing.Size(447, 309);
            this.axFeedReaderWebBrowser.TabIndex = 1;
            this.axFeedReaderWebBrowser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.axFeedReaderWebBrowser_StatusTextChange);
            // 
            // panelBrowserNavigation
            // 
            this.panelBrowserNavigation.BackColor = System.Drawing.Color.White;
            this.panelBrowserNavigation.Controls.Add(this.pictureSearch);
            this.panelBrowserNavigation.Controls.Add(this.label1);
            this.panelBrowserNavigation.Controls.Add(this.txtSearchText);
            this.panelBrowserNavigation.Controls.Add(this.lblAddress);
            this.panelBrowserNavigation.Controls.Add(this.pictureGO);
            this.panelBrowserNavigation.Controls.Add(this.txtAddressBar);
            this.panelBrowserNavigation.Controls.Add(this.pictureForward);
            this.panelBrowserNavigation.Controls.Add(this.pictureBack);
            this.panelBrowserNavigation.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBrowserNavigation.Location = new System.Drawing.Point(3, 312);
            this.panelBrowserNavigation.Name = "panelBrowserNavigation";
            this.panelBrowserNavigation.Size = new System.Drawing.Size(447, 40);
            this.panelBrowserNavigation.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(261, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "&Search";
            // 
            // txtSearchText
            // 
            this.txtSearchText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchText.BackColor = System.Drawing.SystemColors.Window;
            this.txtSearchText.Location = new System.Drawing.Point(262, 16);
            this.txtSearchText.Name = "txtSearchText";
            this.txtSearchText.Size = new System.Drawing.Size(144, 20);
            this.txtSearchText.TabIndex = 4;
            this.txtSearchText.Text = "";
            this.txtSearchText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSearchText_KeyUp);
            // 
            // lblAddress
            // 
            this.lblAddress.Location = new System.Drawing.Point(110, 1);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(48, 12);
            this.lblAddress.TabIndex = 2;
            this.lblAddress.Text = "A&ddress";
            // 
            // txtAddressBar
            // 
            this.txtAddressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddressBar.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddressBar.Location = new System.Drawing.Point(112, 16);
            this.txtAddressBar.Name = "txtAddressBar";
            this.txtAddressBar.Size = new System.Drawing.Size(111, 20);
            this.txtAddressBar.TabIndex = 3;
            this.txtAddressBar.Text = "";
            this.txtAddressBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtAddressBar_KeyUp);
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 377);
            this.Controls.Add(this.browserInnerPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.statusMain);
            this.Controls.Add(this.browserOuterPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "frmMain";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "RSSConnect by IxsaFen.com";
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelTreeInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelBrowserDetails)).EndInit();
            this.tabControlMain.ResumeLayout(false);
            this.tabRSSFeeds.ResumeLayout(false);
            this.tabWebSites.ResumeLayout(false);
            this.browserInnerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axFeedReaderWebBrowser)).EndInit();
            this.panelBrowserNavigation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
        
        #region Main and code

        /// <summary>
        /// The embedded ActiveX browser and Windows Forms COM interop need a single-threaded
        /// apartment on the UI thread.
        /// </summary>
        [STAThread]
		static void Main() 
		{
            // The log opens before the form is constructed, so errors from the constructor and
            // from loading are recorded. EndLog runs only after Application.Run returns, that is
            // after Application.Exit has closed the window.
            DebugLog.Instance.BeginLog( Application.ExecutablePath + ".log" );
			Application.Run(new frmMain());
            DebugLog.Instance.EndLog();
		}
		/// <summary>
		/// Runs once after the constructor. PrepareUI builds both trees and applies the saved
		/// options, and the ApplicationExit hook lets ExitApplication run even when the program
		/// ends by another route.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
            try
            {
                // This text stays until ShowRSS, BrowseWebSite or another handler overwrites the
                // tree-info panel.
                statusBarPanelTreeInfo.Text     =   "Please wait...";

                this.Cursor =   Cursors.WaitCursor;

                PrepareUI();

                // register event handlers
                Application.ApplicationExit     +=  new EventHandler(ExitApplication);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
                MessageBox.Show(ex.ToString(), "Error");
            }
            finally
            {
                this.Cursor =   Cursors.Default;

                // Runs in finally, so the splash is removed even if PrepareUI throws. The
                // two-second sleep blocks the UI thread to keep the splash on screen a little
                // longer after loading finishes.
                if(splashScreen != null)
                {
                    System.Threading.Thread.Sleep(2000);
                    splashScreen.Dispose();
                }
            }
		}

        /// <summary>
        /// Both the window state and the tray icon's visibility are checked. When the option is
        /// anything other than "1", minimizing behaves normally.
        /// </summary>
        private void frmMain_Resize(object sender, System.EventArgs e)
        {
            // Minimizing hides the window into the tray only when the option is exactly "1".
            // Mono raises Resize, still minimized, while ShowAsTrayIcon(false) shows the window
            // again; the tray icon is still visible then, so that Resize is ignored.
            if(this.WindowState == FormWindowState.Minimized && !trayRSSConnect.Visible && AppOptions.Instance.GetOption("hideWhenMinimized").CompareTo("1") == 0)
            {
                ShowAsTrayIcon(true);
            }
        }

        private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the exact string "1" hides the window to the tray; any other value lets the
            // close go ahead.
            if(AppOptions.Instance.GetOption("hideWhenClosed").CompareTo("1") == 0)
            {
                ShowAsTrayIcon(true);
                // Closing is cancelled and the app keeps running in the tray. Exit goes through
                // ExitApplication, which unhooks this handler first.
                e.Cancel    =   true;
                return;
            }
            e.Cancel    =   false;
            // Saves the selected node while the tree still exists, then ends the program.
            ExitApplication(sender, e);
        }

        /// <summary>
        /// Copies the browser's status text, such as link hover text, into the right-hand status
        /// panel. A null text leaves the panel unchanged.
        /// </summary>
        private void axFeedReaderWebBrowser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
        {
            try
            {
                if(e.text != null)
                    statusBarPanelBrowserDetails.Text   =   e.text;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        #endregion Main and code
        
        #region Events

        /// <summary>
        /// ShowAsTrayIcon(false) hides the tray icon, shows the window again and maximizes it.
        /// </summary>
        private void traymenuOpen_Click(object sender, System.EventArgs e)
        {
            ShowAsTrayIcon(false);
        }

        /// <summary>
        /// Same restore path as the tray menu's Open item.
        /// </summary>
        private void trayRSSConnect_DoubleClick(object sender, System.EventArgs e)
        {
            ShowAsTrayIcon(false);
        }

        /// <summary>
        /// Goes through ExitApplication rather than Close, so the hideWhenClosed option cannot
        /// cancel the exit.
        /// </summary>
        private void traymenuExit_Click(object sender, System.EventArgs e)
        {
            ExitApplication(sender, e);
        }

        /// <summary>
        /// Debounces tree navigation. The first selection sets the flag and starts a 750 ms timer;
        /// selections that arrive while the flag is set are skipped, because the timer reads
        /// SelectedNode when it fires. Example: pressing the down arrow five times within half a
        /// second starts one timer, and the last node reached is rendered. ShowRSS(bool) clears the
        /// flag in its finally block, which opens the door for the next selection.
        /// </summary>
        private void tvFeeds_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
			try
            {
                if(!threadSyncData.IsInThread)
                {
                    DebugLog.Instance.DEBUG3("Entering...");
                    lock(threadSyncData)
                    {
                        threadSyncData.IsInThread   =   true;
                    }
                    // A one-shot timer (no period) runs TimerFeeds once, 750 ms after the first
                    // selection. By then SelectedNode holds the node the user settled on, not the
                    // first one clicked.
                    TimerCallback   callback    =   new TimerCallback(TimerFeeds);

                    // start the timer; the field keeps it from being collected before it fires
                    feedsTimer  =   new System.Threading.Timer(callback, null, 750, Timeout.Infinite );
                }
                else
                    DebugLog.Instance.DEBUG3("Skipping...");
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tvFeeds_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            try
            {
                TreeNode    curTreeNode         =   tvFeeds.SelectedNode;
                if(curTreeNode != null)
                {
                    string oldLabel =   curTreeNode.Text;
                    string newLabel =   e.Label;

                    if(newLabel != null && newLabel.Length > 0)
                    {
                        if(oldLabel.CompareTo(newLabel) != 0)
                        {
                            // Label lookup returns the first matching element in document order,
                            // so with duplicate labels the first one in the file is the one
                            // renamed.
                            XmlNode curXmlNode  =   GetFeedXmlNodeByName(oldLabel);
                            XmlNode	attNode		=	curXmlNode.Attributes["text"];
						
                            if(attNode != null)
                            {
                                attNode.Value       =   newLabel;
                                DebugLog.Instance.DEBUG2("Saving the updated document...");
                                feedsXMLDoc.Save(feedsFileName);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// A right-click in a TreeView does not move the selection, so the node under the mouse is
        /// selected here before the menu's items are enabled or disabled for it. Over empty space
        /// GetNodeAt gives null and the selection is cleared. Setting SelectedNode to a node raises
        /// AfterSelect, which also starts the feed display timer.
        /// </summary>
        private void contextMenuTree_Popup(object sender, System.EventArgs e)
        {
            System.Drawing.Point     mousePos    =   new Point( Control.MousePosition.X, Control.MousePosition.Y );
            
            mousePos        =   tvFeeds.PointToClient(mousePos);

            tvFeeds.SelectedNode    =   tvFeeds.GetNodeAt(mousePos.X, mousePos.Y);

            // update menus as per the state of tree
            EnableDisableMenuItems();
        }

        private void splitter1_DoubleClick(object sender, System.EventArgs e)
        {
            ShowHideTree();
        }

        /// <summary>
        /// Same action as File &gt; Export to Database.
        /// </summary>
        private void tcmExport_Click(object sender, System.EventArgs e)
        {
            ExportToDatabase();
        }

        /// <summary>
        /// Opens the add/edit dialog prefilled with the selected node's title and addresses.
        /// Because a node can carry combined flags, one type is chosen for the dialog in priority
        /// order: OPML child, then OPML container, then feed, else the raw value. Example: an entry
        /// read from a downloaded OPML list has feedNode | childNodeToOPML, so the dialog receives
        /// childNodeToOPML.
        /// </summary>
        private void tcmProperties_Click(object sender, System.EventArgs e)
        {
            try
            {
                TreeNode    selectedTreeNode    =   tvFeeds.SelectedNode;

                string oldNodeTitle     =   selectedTreeNode.Text;
                string oldFeedUrl       =   null;
                string oldOPMLUrl       =   null;
            
                frmAddNew   frmDlg      =   new frmAddNew();

                if(selectedTreeNode != null && selectedTreeNode.Tag != null)
                {
                    nodeTypeEnum    nodeType    =   ((TreeNodeTag)selectedTreeNode.Tag).nodeType;

                    if( (nodeType & nodeTypeEnum.childNodeToOPML) == nodeTypeEnum.childNodeToOPML )
                        frmDlg.nodeType     =   nodeTypeEnum.childNodeToOPML;
                    else if( (nodeType & nodeTypeEnum.opmlNode) == nodeTypeEnum.opmlNode )
                        frmDlg.nodeType     =   nodeTypeEnum.opmlNode;
                    else if( (nodeType & nodeTypeEnum.feedNode) == nodeTypeEnum.feedNode )
                        frmDlg.nodeType     =   nodeTypeEnum.feedNode;
                    else
                        frmDlg.nodeType     =   nodeType;

                    oldFeedUrl              =   ((TreeNodeTag)selectedTreeNode.Tag).feedUrl;
                    frmDlg.feedUrl          =   oldFeedUrl;

                    oldOPMLUrl              =   ((TreeNodeTag)selectedTreeNode.Tag).opmlUrl;
                    frmDlg.opmlUrl          =   oldOPMLUrl;
                }
                frmDlg.feedTitle            =   oldNodeTitle;

                // The old title and addresses go along with the new ones: UpdateNode finds the XML
                // element by the old title and clears the old address's feedList entry.
                if(frmDlg.ShowDialog() == DialogResult.OK)
                {
                    UpdateNode(oldNodeTitle, oldFeedUrl, oldOPMLUrl, frmDlg.feedTitle, frmDlg.feedUrl, frmDlg.opmlUrl, selectedTreeNode);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Passing true makes the lower ShowRSS download the feed again instead of reusing the
        /// cached file.
        /// </summary>
        private void tcmRefresh_Click(object sender, System.EventArgs e)
        {
            ShowRSS(true);
        }

        /// <summary>
        /// Starts in-place editing; tvFeeds_AfterLabelEdit writes the result to the feeds file.
        /// </summary>
        private void tcmRename_Click(object sender, System.EventArgs e)
        {
            TreeNode    selectedTreeNode    =   tvFeeds.SelectedNode;
            if(selectedTreeNode != null)
                selectedTreeNode.BeginEdit();        
        }

        /// <summary>
        /// Downloads the OPML list again and rebuilds the selected node's children from it.
        /// </summary>
        private void tcmRefreshOPML_Click(object sender, System.EventArgs e)
        {
            RefreshOPMLNode(tvFeeds.SelectedNode);        
        }


        /// <summary>
        /// Adds the folder under the selected node and opens its label for editing right away.
        /// </summary>
        private void tcmAddFolder_Click(object sender, System.EventArgs e)
        {
            // create a new folder by default.
            AddFolderNode(tvFeeds.SelectedNode, "New Folder", true);
       }

        private void tcmAddFeed_Click(object sender, System.EventArgs e)
        {
            AddFeedNodeWithUI();
        }

        /// <summary>
        /// false removes the node itself together with its subtree.
        /// </summary>
        private void tcmDelete_Click(object sender, System.EventArgs e)
        {
            DeleteNode(false);
        }

        private void tcmAddToFav_Click(object sender, System.EventArgs e)
        {
            AddSelectedNodeToFav();
        }

        /// <summary>
        /// true keeps the node and removes only its children.
        /// </summary>
        private void tcmDeleteChilds_Click(object sender, System.EventArgs e)
        {
            DeleteNode(true);
        }

        /// <summary>
        /// The TreeNode object itself becomes the drag data, and tvFeeds_DragDrop retrieves it by
        /// its type name "System.Windows.Forms.TreeNode".
        /// </summary>
        private void tvFeeds_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            // Move the dragged node.
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        /// <summary>
        /// Move is allowed for any data, so nodes dragged inside the tree are accepted. Text, such
        /// as an address dragged from a browser, is given All, which includes Copy and Link.
        /// </summary>
        private void tvFeeds_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                // By default, the value of the e.Effet property is DragDropEffects.None
                e.Effect    =   DragDropEffects.Move;

                // Only drops a string of text and the data is not formatted as a TreeNode object.
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    e.Effect    =   DragDropEffects.All;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Handles both kinds of drop: a tree node is moved under the node at the drop point, and
        /// plain text is added as a new feed there.
        /// </summary>
        private void tvFeeds_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                // Retrieve the client coordinates of the drop location.
                Point   targetDropAtPoint   =   ((TreeView)sender).PointToClient(new Point(e.X, e.Y));

                // Retrieve the node at the drop location.
                TreeNode    targetDropNode  =   ((TreeView)sender).GetNodeAt(targetDropAtPoint);

                // Dropping onto empty space gives a null target, and a tree node dropped there is
                // ignored.
                if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                {
                    // this means the dragged item is a TreeNode
                    TreeNode    dragNode    =   (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode");

                    if(targetDropNode != null && dragNode != null)
                        MoveNode(dragNode, targetDropNode);
                }
                else // otherwise retrieve the dragged item as string and add it to tree
                {
				    // The dropped text serves as both the feed title and its address. If the
				    // target is null, AddFeedNode returns without adding anything.
				    string newFeedUrl   =   e.Data.GetData(DataFormats.Text,false).ToString();

				    if(newFeedUrl != null && newFeedUrl.Length > 0)
                        AddFeedNode(newFeedUrl, newFeedUrl, targetDropNode);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Scrolls the tree while the user drags. tvHeight is the distance from the pointer to the
        /// bottom edge.
        /// </summary>
        private void tvFeeds_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                // Only allow if the data is text.
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    e.Effect = DragDropEffects.All;
                }

                // auto scrolling stuff
                // Retrieve the client coordinates of the drop location.
                Point   targetDropAtPoint   =   tvFeeds.PointToClient(new Point(e.X, e.Y));
			
                // Example with a tree height of 326: a pointer at y=300 gives 26, which is in the
                // lower half, so the next visible node is scrolled into view. A pointer at y=20
                // gives 306, which is in the upper half, so the previous visible node is scrolled
                // into view. The whole half triggers scrolling, not only a strip at the edge.
                int tvHeight                =   tvFeeds.Height - targetDropAtPoint.Y;
                if(tvHeight < tvFeeds.Height/2 && tvHeight > 0)
                {
                    TreeNode    targetDropNode  =   tvFeeds.GetNodeAt(targetDropAtPoint.X, targetDropAtPoint.Y);
                    if(targetDropNode != null && targetDropNode.NextVisibleNode != null)
                        targetDropNode.NextVisibleNode.EnsureVisible();
                }
                if(tvHeight > tvFeeds.Height/2 && tvHeight < tvFeeds.Height)
                {
                    TreeNode    targetDropNode  =   tvFeeds.GetNodeAt(targetDropAtPoint.X, targetDropAtPoint.Y);
                    if(targetDropNode != null && targetDropNode.PrevVisibleNode != null)
                        targetDropNode.PrevVisibleNode.EnsureVisible();
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// The Web Sites tree is built on the first visit to that tab only. Later visits reuse it,
        /// and its context menu's Refresh rebuilds it.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // since Web Sites tab enumerates whole file system, we do it on demmand instead of at startup.
                if(tabControlMain.SelectedIndex == 1 && !websitesTabLoaded)    // Web Sites tab
                {
                    DebugLog.Instance.DEBUG2("Loading Web sites tree...");
                    websitesTabLoaded   =   LoadWebSitesTree();
                    // Expands the root even when loading failed. websitesTabLoaded stays false in
                    // that case, so the next tab switch tries to load again.
                    webSitesRootNode.Expand();
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Each shortcut node's Tag is the address read from its .url file. Folder nodes have no
        /// Tag, so selecting a folder navigates nowhere.
        /// </summary>
        private void tvWebSites_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                TreeNode    curNode =   tvWebSites.SelectedNode;
                if(curNode != null && curNode.Tag != null && curNode.Text != null)
                {
                    string  webUrl  =   curNode.Tag.ToString();
                    BrowseWebSite(webUrl, true);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Enables Refresh only when the right-click is on the root node, because refreshing
        /// rebuilds the whole tree from that root.
        /// </summary>
        private void contextMenuWebsites_Popup(object sender, System.EventArgs e)
        {
            try
            {
                System.Drawing.Point     mousePos    =   new Point( Control.MousePosition.X, Control.MousePosition.Y );
            
                mousePos        =   tvWebSites.PointToClient(mousePos);

                TreeNode    curNode =   tvWebSites.GetNodeAt(mousePos.X, mousePos.Y);

                // only allow on root node
                tcmWebSitesRefresh.Enabled  =   curNode == webSitesRootNode;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmWebSitesRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clearing first is required, because LoadWebSitesTree appends nodes and would
                // otherwise duplicate every entry.
                webSitesRootNode.Nodes.Clear();
                websitesTabLoaded   =   LoadWebSitesTree();
                webSitesRootNode.Expand();
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Switches to the XSLT-rendered view and redraws the current feed from cache.
        /// </summary>
        private void menuViewFeedHTML_Click(object sender, System.EventArgs e)
        {
            SwitchToXML(false);
        }

        /// <summary>
        /// Switches to the raw XML view and redraws the current feed from cache.
        /// </summary>
        private void menuViewFeedXML_Click(object sender, System.EventArgs e)
        {
			SwitchToXML(true);
        }

        private void menuViewFeedListTree_Click(object sender, System.EventArgs e)
        {
            ShowHideTree();
        }

        /// <summary>
        /// Stores "1" or "0", which ProcessStartupOptions reads at the next start to restore the
        /// status bar.
        /// </summary>
        private void menuViewStatusBar_Click(object sender, System.EventArgs e)
        {
            try
            {
                menuViewStatusBar.Checked   = !menuViewStatusBar.Checked;
                statusMain.Visible          = menuViewStatusBar.Checked;
                if(menuViewStatusBar.Checked)
                    AppOptions.Instance.SetOption("showStatusBar", "1");
                else
                    AppOptions.Instance.SetOption("showStatusBar", "0");
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Stores "1" or "0" under "navigationBar", which ProcessStartupOptions reads at the next
        /// start.
        /// </summary>
        private void menuViewWebNavigation_Click(object sender, System.EventArgs e)
        {
            try
            {
                menuViewWebNavigation.Checked   =   !menuViewWebNavigation.Checked;
                panelBrowserNavigation.Visible  =   menuViewWebNavigation.Checked;
                if(menuViewWebNavigation.Checked)
                    AppOptions.Instance.SetOption("navigationBar", "1");
                else
                    AppOptions.Instance.SetOption("navigationBar", "0");
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Enables Recent Search Results only when the saved results page exists in the cache
        /// folder under the program's startup directory.
        /// </summary>
        private void menuView_Popup(object sender, System.EventArgs e)
        {
            try
            {
                string  curDir      =   Application.StartupPath;
                string  searchFile  =   curDir + "\\cache\\SearchResult.html";

                menuViewRecentSearchResults.Enabled = File.Exists(searchFile);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Builds the same path as menuView_Popup and checks again that the file exists before
        /// navigating to it.
        /// </summary>
        private void menuViewRecentSearchResults_Click(object sender, System.EventArgs e)
        {
            try
            {
                string  curDir      =   Application.StartupPath;
                string  searchFile  =   curDir + "\\cache\\SearchResult.html";

                if(File.Exists(searchFile))
                    BrowseWebSite(searchFile, false);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Rescans the style folder so skin files added while the program runs appear in the menu.
        /// </summary>
        private void menuRefreshSkinList_Click(object sender, System.EventArgs e)
        {
            BuildSkinsMenu();
        }

		private void menuAddToFav_Click(object sender, System.EventArgs e)
		{
            AddSelectedNodeToFav();
		}

		/// <summary>
		/// Rebuilds the favorites each time the menu opens, so entries saved since the last opening
		/// appear.
		/// </summary>
		private void menuFav_Popup(object sender, System.EventArgs e)
		{
            LoadFavMenuItems();
		}

		/// <summary>
		/// LoadFavMenuItems runs first so favList is current when the dialog shows it. Each key in
		/// removedFavs is deleted from the favorites file and from favList, and the menu itself is
		/// rebuilt on its next popup.
		/// </summary>
		private void menuOptions_Click(object sender, System.EventArgs e)
		{
            try
            {
                LoadFavMenuItems();

                frmOptions	dlgOptions		=	new frmOptions(favList);

                if(DialogResult.OK == dlgOptions.ShowDialog() )
                {
                    // remove marked feeds from Favorites
                    foreach(string strKey in dlgOptions.removedFavs)
                    {
                        RemoveFavorite( strKey );
                        favList.Remove(strKey);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
		}

		/// <summary>
		/// Utility.PerformSearch returns a location that the browser then opens. The finally block
		/// always resets the cursor and sets the status to "Search Results", even when the dialog
		/// is cancelled or the text is empty.
		/// </summary>
		private void menuSearch_Click(object sender, System.EventArgs e)
		{
            try
            {
                frmSearch	dlgSearch		=	new frmSearch();
                if(DialogResult.OK == dlgSearch.ShowDialog() )
                {
                    this.Cursor = Cursors.WaitCursor;
            
                    // show status
                    statusBarPanelTreeInfo.Text =   "Please wait...";

                    if(dlgSearch.searchText != null && dlgSearch.searchText.Length > 0)
                    {
                        Utility	myUtility		=	new Utility();

                        string theResponse		=	myUtility.PerformSearch( dlgSearch.searchText, dlgSearch.searchType );

                        if(theResponse != null && theResponse.Length > 0)
                        {
                            BrowseWebSite(theResponse, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            
                // show status
                statusBarPanelTreeInfo.Text =   "Search Results";
            }
		}

		/// <summary>
		/// Ends through ExitApplication, which cannot be cancelled by the hideWhenClosed option.
		/// </summary>
		private void menuExit_Click(object sender, System.EventArgs e)
		{
			ExitApplication(sender, e);
		}

		/// <summary>
		/// Same as the context menu's Refresh: the selected feed is downloaded again.
		/// </summary>
		private void menuRefreshCurrentFeed_Click(object sender, System.EventArgs e)
		{
			ShowRSS(true);
		}

        private void menuNewFeed_Click(object sender, System.EventArgs e)
        {
            AddFeedNodeWithUI();
        }     

        private void menuNewFolder_Click(object sender, System.EventArgs e)
        {
            // create a new folder by default.
            AddFolderNode(tvFeeds.SelectedNode, "New Folder", true);
        }     

        private void menuNewOPML_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The dialog receives feedList, and each feed the user accepts that has an address is
        /// added through the name-based AddFeedNode overload. That overload creates the named
        /// parent folder under the root when it does not exist yet.
        /// </summary>
        private void menuCheckForNewFeeds_Click(object sender, System.EventArgs e)
        {
            try
            {
                frmNewFeeds  newFeedsDlg    = new frmNewFeeds(feedList);

                if(newFeedsDlg.ShowDialog() == DialogResult.OK)
                {
                    foreach(NewFeedInfo newFeedInfo in newFeedsDlg.newFeedsColl)
                    {
                        if(newFeedInfo.feedUrl != null)
                        {
                            DebugLog.Instance.DEBUG2("Adding new feed node..." + newFeedInfo.feedTitle + " " + newFeedInfo.feedUrl);
                            AddFeedNode(newFeedInfo.feedTitle, newFeedInfo.feedUrl, newFeedInfo.parentFolderName);
                        }
                    }                
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Opens the contact page through the shell, that is, in the system's default browser.
        /// </summary>
        private void menuContact_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.IxsaFen.com/ContactUs.asp");
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Reuses the splash form as a modal About box by setting its flag before showing it.
        /// </summary>
        private void menuAbout_Click(object sender, System.EventArgs e)
        {
            frmSplash   frmSplashDlg    =   new frmSplash();
            frmSplashDlg.showAsAboutBox =   true;
            frmSplashDlg.ShowDialog();
        }

        /// <summary>
        /// Selecting the root raises AfterSelect. The timer then calls ShowRSS, which sees the
        /// untagged root and opens the home page.
        /// </summary>
        private void menuViewHomePage_Click(object sender, System.EventArgs e)
        {
            tvFeeds.SelectedNode    =   rootNode;
        }

        /// <summary>
        /// Same action as the tree's Export to Database.
        /// </summary>
        private void menuExport_Click(object sender, System.EventArgs e)
        {
            ExportToDatabase();
        }

        // event handlers
        private void showFavFeed_Click(object sender, System.EventArgs e)
        {
            // Switches to the feeds tab and selects the tree node named by the clicked favorite.
            // Menu texts were saved with ampersands doubled so they show literally, so the
            // doubling is undone here. Example: the node "R&D" is stored as "R&&D", the menu shows
            // "R&D", and the search is for "R&D". The first node with that label in the tree wins;
            // with no match the selection becomes null.
            try
            {
                tabControlMain.SelectedIndex    =   0;

                MenuItem    menuItem    =   ((MenuItem)sender);
                string  nodeToSearch    =   menuItem.Text.Replace("&&","&");
                tvFeeds.SelectedNode    =   GetNodeByName(nodeToSearch, tvFeeds.Nodes);

                tvFeeds.Select();
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Stores the skin as the menu text plus ".xsl", the file name ShowRSS loads from the style
        /// folder. The feed is redrawn only in HTML view. Every sibling is unchecked, including the
        /// refresh item and the separator, and then the clicked item is checked.
        /// </summary>
        private void changeSkinMenu_Click(object sender, System.EventArgs e)
        {
            try
            {
                MenuItem    menuItem    =   ((MenuItem)sender);
                AppOptions.Instance.SetOption("xsltFile", (menuItem.Text + ".xsl") );
                if(menuViewFeedHTML.Checked)
                    ShowRSS(false);

                foreach(MenuItem curMI in menuItem.Parent.MenuItems)
                    curMI.Checked   =   false;
                menuItem.Checked    =   true;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread, so the window is blocked until Utility.CheckForAppUpdates returns
        /// a message; the message is then shown to the user.
        /// </summary>
        private void menuCheckAppUpdates_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                Utility	myUtility   =	new Utility();

                string result       =   myUtility.CheckForAppUpdates();

                this.Cursor =   Cursors.Default;

                MessageBox.Show(result, Application.ProductName);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        /// <summary>
        /// Importing is allowed only under the root or a folder node, because the imported entries
        /// become children of the selected node.
        /// </summary>
        private void menuFile_Popup(object sender, System.EventArgs e)
        {
            try
            {
                TreeNode    curTreeNode     =   tvFeeds.SelectedNode;
                if(curTreeNode == rootNode || (curTreeNode.Tag != null && ( ((TreeNodeTag)curTreeNode.Tag).nodeType & nodeTypeEnum.folderNode) == nodeTypeEnum.folderNode) )
                    menuOPMLImport.Enabled  =   true;
                else
                    menuOPMLImport.Enabled  =   false;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmAddOPML_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Imports the chosen OPML file under the selected node. The finally block expands that
        /// node so the new entries are visible even after a failure.
        /// </summary>
        private void menuOPMLImport_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                if(DialogResult.OK == openFileDialog.ShowDialog())
                {
                    ImportOPML(tvFeeds.SelectedNode, openFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
                tvFeeds.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// Offers the selected node's title, turned into a valid file name by Utility, as the
        /// default name. The file is written only after OK, and the success prompt appears only
        /// when ExportNodeToOPMLFile returns true; answering Yes opens the file in Notepad.
        /// </summary>
        private void menuOPMLExport_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                TreeNode    curTreeNode     =   tvFeeds.SelectedNode;
                string      opmlTitle       =   curTreeNode.Text;

                // prepare a file name to be suggested for saving
                Utility MyUtility           =   new Utility();
                string  validOPMLTitle      =   MyUtility.GetValidFileName(opmlTitle);

                saveFileDialog.Title        =   "Export " + curTreeNode.Text + " to";

                // If the suggested name is rejected by the dialog's FileName setter, the field
                // falls back to empty and the user types a name.
                try{ saveFileDialog.FileName  =   validOPMLTitle + ".opml"; } catch(Exception){ saveFileDialog.FileName = ""; }

                if(DialogResult.OK == saveFileDialog.ShowDialog()
                    && MyUtility.ExportNodeToOPMLFile(curTreeNode, saveFileDialog.FileName))
                {
                    if(MessageBox.Show(curTreeNode.Text + " successfully exported as OPML to " + saveFileDialog.FileName + "\n\n" +
                        "Would you like to view this file now?", Application.ProductName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        System.Diagnostics.Process.Start("notepad.exe", saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        // perform search handling routines
        private void tcmGoogleWebSearch_Click(object sender, System.EventArgs e)
        {
            // Each engine handler passes its query prefix, the search box text and its own menu
            // text. BrowseSearchPage encodes the text, appends it, and stores the menu text as the
            // preferred engine.
            try
            {
                BrowseSearchPage("http://www.google.com/search?hl=en&ie=UTF-8&oe=UTF-8&q=", txtSearchText.Text, tcmGoogleWebSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmGoogleGroupsSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://groups.google.com/groups?hl=en&lr=&ie=UTF-8&oe=UTF-8&q=", txtSearchText.Text, tcmGoogleGroupsSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmGoogleNewsSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://news.google.com/news?hl=en&lr=&ie=UTF-8&oe=UTF-8&q=", txtSearchText.Text, tcmGoogleNewsSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmIxsaFenSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://www.IxsaFen.com/SiteSearch.asp?sType=1&x=35&y=10&searchText=", txtSearchText.Text, tcmIxsaFenSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmMSDNSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://search.microsoft.com/default.asp?so=RECCNT&siteid=us%2Fdev&p=1&nq=NEW&IntlSearch=&boolean=ALL&ig=01&i=00&i=01&i=02&i=03&i=04&i=05&i=06&i=07&i=08&i=09&i=10&i=11&i=12&i=13&i=14&i=15&i=16&i=17&i=18&i=19&i=20&i=21&i=22&i=23&i=24&i=25&i=26&i=27&i=28&i=29&i=30&i=31&i=32&i=33&i=34&i=35&i=36&i=37&i=38&i=39&i=40&i=41&ig=02&i=42&i=43&i=44&i=45&i=46&i=47&i=48&i=49&i=50&i=51&i=52&i=53&i=54&i=55&i=56&i=57&i=58&i=59&i=60&i=61&i=62&i=63&ig=03&ig=04&ig=05&ig=06&ig=07&ig=08&i=99&qu=", txtSearchText.Text, tcmMSDNSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmMSKBSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://support.microsoft.com/search/default.aspx?Catalog=LCID%3D1033%26CDID%3DEN-US-KB%26PRODLISTSRC%3DON&withinResults=&QuerySource=gASr_Query&Product=msall&Queryc=xml&KeywordType=ALL&maxResults=150&Titles=false&numDays=&Query=", txtSearchText.Text, tcmMSKBSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmIBMdWSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://www-106.ibm.com/search/searchResults.jsp?searchType=1&searchSite=dW&searchScope=dW&Search.x=46&Search.y=17&query=", txtSearchText.Text, tcmIBMdWSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void tcmJavaSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                BrowseSearchPage("http://search.java.sun.com/search/java/?&Search.x=0&Search.y=0&qt=", txtSearchText.Text, tcmJavaSearch.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Checks the item whose text equals the saved "searchUsing" value and disables every item,
        /// separators included, while the search box is empty.
        /// </summary>
        private void contextMenuSearch_Popup(object sender, System.EventArgs e)
        {
            try
            {
                bool enableMenu             =   txtSearchText.Text.Length > 0;

                string currentlySearchingUsing  =   AppOptions.Instance.GetOption("searchUsing");
                foreach(MenuItem curMenuItem in contextMenuSearch.MenuItems)
                {
                    curMenuItem.Checked     =   currentlySearchingUsing.CompareTo(curMenuItem.Text) == 0;
                    curMenuItem.Enabled     =   enableMenu;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// A left click on the search picture opens the same engine menu that a right click shows,
        /// at the mouse position.
        /// </summary>
        private void pictureSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Drawing.Point     mousePos    =   new Point( Control.MousePosition.X, Control.MousePosition.Y );
            
                mousePos    =   pictureSearch.PointToClient(mousePos);

                contextMenuSearch.Show(pictureSearch, mousePos);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        // web browser navigation events
        private void txtAddressBar_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyUp fires for every key. The address is only expanded and opened when Enter is
            // released.
            try
            {
                string	strAddress			=	txtAddressBar.Text;

                // add www. to the front and .com to the end if the user presses ctrl+Enter after typing the site name
                if(strAddress.Length > 0 && (e.Modifiers & Keys.Control) == Keys.Control && e.KeyCode == Keys.Enter)
                {
                    strAddress  =   "http://www." + strAddress + ".com";
                    txtAddressBar.Text  =   strAddress;
                }

                // Plain Enter and Ctrl+Enter both navigate; an empty box is ignored.
                if(e.KeyCode == Keys.Enter)
                {
                    try
                    {
                        if(strAddress.Length > 0)
                            BrowseWebSite(strAddress, true);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Instance.REPORT(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Same navigation as pressing Enter in the address box.
        /// </summary>
        private void pictureGO_Click(object sender, System.EventArgs e)
        {
            try
            {
                string	strAddress		=	txtAddressBar.Text;

                if(strAddress.Length > 0)
                    BrowseWebSite(strAddress, true);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void pictureForward_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any error from the browser when it has no page to move to is logged, and nothing
                // else happens.
                axFeedReaderWebBrowser.GoForward();
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void pictureBack_Click(object sender, System.EventArgs e)
        {
            try
            {
                axFeedReaderWebBrowser.GoBack();
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        private void txtSearchText_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Enter runs the saved engine by clicking its menu item and returns at once. The
                // built-in site search below is used only when no item text matches the saved
                // value.
                string searchText   =   txtSearchText.Text;

                if(e.KeyCode == Keys.Enter)
                {
                    string currentlySearchingUsing  =   AppOptions.Instance.GetOption("searchUsing");

                    // search the currently selected site and exit
                    foreach(MenuItem curMenuItem in contextMenuSearch.MenuItems)
                    {
                        if(curMenuItem.Text.CompareTo(currentlySearchingUsing) == 0)
                        {
                            curMenuItem.PerformClick();
                            return;
                        }
                    }
                    try
                    {
                        if(searchText.Length > 0)
                        {
                            // encode this searchText
                            searchText          =   System.Web.HttpUtility.UrlEncode(searchText); // HttpUtility
                            // The text was URL-encoded above, so spaces and symbols cannot break
                            // the query string.
                            string curUrl       =   "http://www.IxsaFen.com/SiteSearch.asp?" +
                                                        "searchText=" + searchText +
                                                        "&sType=1&x=35&y=10";

                            BrowseWebSite(curUrl, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Instance.REPORT(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }
        
        #endregion Events

        #region UI Management

        /// <summary>
        /// Startup sequence: resolve the two file names, fix the root nodes, stream the feeds file
        /// into the tree, restore the last selection, and apply the view options.
        /// ProcessStartupOptions sits outside the try block, so the options are still applied when
        /// loading the tree fails.
        /// </summary>
        private void PrepareUI()
        {
            try
            {
                // is there an app setting? if not then take the default set in compiled dll.
                feedsFileName   =   System.Configuration.ConfigurationSettings.AppSettings["FeedsXmlFile"];
                favFileName     =   System.Configuration.ConfigurationSettings.AppSettings["FavoritesDataFile"];

                if(feedsFileName == null)
                    feedsFileName   =   "Feeds.xml";
                if(feedsFileName.Length <= 0)
                    feedsFileName   =   "Feeds.xml";

                DebugLog.Instance.DEBUG2("Feeds XML File is: " + feedsFileName);

                if(favFileName == null)
                    favFileName    =   "Fav.xml";
                if(favFileName.Length <= 0)
                    favFileName    =   "Fav.xml";

                DebugLog.Instance.DEBUG2("Favorites XML File is: " + favFileName);

                // set up the RSS feed root node
                if(tvFeeds.Nodes.Count <= 0)
                    tvFeeds.Nodes.Add("RSSConnect");
                if(tvWebSites.Nodes.Count <= 0)
                    tvWebSites.Nodes.Add("Web Sites");

                // The root nodes come from InitializeComponent; the count checks above add them
                // only if the trees are empty. rootNode gets the home image here whatever that
                // first node was given at design time.
                rootNode                =   tvFeeds.Nodes[0];
                rootNode.ImageIndex     =   (int)feedTreeImageEnum.home;
                rootNode.SelectedImageIndex =   (int)feedTreeImageEnum.home;

                webSitesRootNode        =   tvWebSites.Nodes[0];

                // now read feeds XML and construct the tree.
                XmlTextReader   xmlReader;
                // ProcessXML reads this reader to its end. BeginUpdate suspends repainting during
                // the build, and any error keeps the nodes added so far and is only logged.
                xmlReader       =   new XmlTextReader(feedsFileName);
                try
                {
                    tvFeeds.BeginUpdate();
                    ProcessXML( xmlReader, rootNode);
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
                finally
                {
                    tvFeeds.EndUpdate();
                    try{ xmlReader.Close(); }catch(Exception){};
                }
                rootNode.Expand();

                // set the last selected node
                try
                {
                    // Restores the node selected at the last exit by searching the whole tree for
                    // its label. If the name is not found, the selection is left unchanged. An
                    // empty value selects the root, which leads to the home page.
                    string strSelNodeText   =   AppOptions.Instance.GetOption("selNodeWhenAppExited");
                    if(strSelNodeText.Length > 0)
                    {
                        TreeNode   oldSelNode   =   GetNodeByName(strSelNodeText, tvFeeds.Nodes);
                        if(oldSelNode != null)
                            tvFeeds.SelectedNode    =   oldSelNode;
                    }
                    else
                    {
                        tvFeeds.SelectedNode    =   rootNode;
                        tvFeeds.Select();
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }

            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
                MessageBox.Show(ex.ToString(), "Error");
            }

            // process startup options
            ProcessStartupOptions();
        }

        /// <summary>
        /// Builds tree nodes from a reader that recursive calls share, so each call continues where
        /// the inner call stopped. Only type="folder" makes a level deeper: the recursive call
        /// reads the folder's children and returns at the next treenode end tag. Outline end tags
        /// never end a level, so OPML outlines without that type become siblings under the current
        /// parent. Each node is wrapped in its own try block, so one bad element is logged and the
        /// read goes on.
        /// </summary>
        private void ProcessXML(XmlTextReader reader, TreeNode curParentNode)
        {
            while(reader.Read())
            {
                try
                {
                    // if we see the folder closed tag, then no more siblings left, we return
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.CompareTo("treenode") == 0 && reader.AttributeCount == 0) // for older DB schema
                        break;

                    // Only treenode (feeds file) and outline (OPML) elements become tree nodes;
                    // every other element is read past.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if(reader.Name.CompareTo("treenode") == 0 || reader.Name.CompareTo("outline") == 0)
                        {
                            // add new node under parent
                            TreeNode    newTreeNode =   new TreeNode();
                            newTreeNode.Tag         =   new TreeNodeTag();
                            curParentNode.Nodes.Add(newTreeNode);

                            // Attributes are read in document order, and the "type" case recurses
                            // at once and moves the reader past this element. Attributes written
                            // after "type" are therefore never read for this node, which is why
                            // UpdateNode rewrites "type" as the last attribute.
                            while (reader.MoveToNextAttribute())
                            {
                                switch(reader.Name)
                                {
                                    // An OPML entry's address marks the node as a feed that came
                                    // from an OPML list. EnableDisableMenuItems then blocks
                                    // rename, delete and add on it, because the feeds file has no
                                    // element for it.
                                    case "xmlUrl" :         // for OPML nodes
                                        ((TreeNodeTag)newTreeNode.Tag).feedUrl  =   reader.Value;
                                        ((TreeNodeTag)newTreeNode.Tag).nodeType =   nodeTypeEnum.feedNode | nodeTypeEnum.childNodeToOPML;
                                        newTreeNode.ImageIndex                  =   (int)feedTreeImageEnum.feed;
                                        newTreeNode.SelectedImageIndex          =   (int)feedTreeImageEnum.feed;
                                        break;
                                    case "feedUrl" :
                                        ((TreeNodeTag)newTreeNode.Tag).feedUrl  =   reader.Value;
                                        ((TreeNodeTag)newTreeNode.Tag).nodeType =   nodeTypeEnum.feedNode;
                                        newTreeNode.ImageIndex                  =   (int)feedTreeImageEnum.feed;
                                        newTreeNode.SelectedImageIndex          =   (int)feedTreeImageEnum.feed;
                                        break;
                                    // "title" and "text" both set the label, and whichever comes
                                    // later in the element wins.
                                    case "title" :          // for OPML nodes also
                                    case "text":
                                        newTreeNode.Text        =   reader.Value;
                                        break;
                                    case "type" :
                                        string  strType     =   reader.Value;
                                        if(strType != null)
                                        strType = strType.ToUpper();
                                        else
                                        strType     =   "";
                                        // The type is compared in upper case, so "folder",
                                        // "Folder" and "FOLDER" all count. The folder flag is ORed
                                        // in, so a node that already has a feed address keeps its
                                        // feed flag.
                                        if(strType.CompareTo("FOLDER") == 0)
                                        {
                                            newTreeNode.ImageIndex          =   (int)feedTreeImageEnum.folder;
                                            newTreeNode.SelectedImageIndex  =   (int)feedTreeImageEnum.folder;
                                            ((TreeNodeTag)newTreeNode.Tag).nodeType =    ((TreeNodeTag)newTreeNode.Tag).nodeType | nodeTypeEnum.folderNode;
                                            ProcessXML(reader, newTreeNode);
                                        }
                                        break;
                                    // An OPML container replaces any earlier flags with opmlNode.
                                    // Its list is fetched into the cache, where true allows an
                                    // existing cached copy to be used, and then read into this
                                    // node. The XmlResolver is set to null so no external DTD is
                                    // fetched.
                                    case "opmlUrl":
                                        // this node is an OPML container node. go and try to retrieve the URL.
                                        try
                                        {
                                            newTreeNode.ImageIndex          =   (int)feedTreeImageEnum.opml;
                                            newTreeNode.SelectedImageIndex  =   (int)feedTreeImageEnum.opml;

                                            string theUrl                               =   reader.Value;
                                            ((TreeNodeTag)newTreeNode.Tag).nodeType     =   nodeTypeEnum.opmlNode;
                                            ((TreeNodeTag)newTreeNode.Tag).opmlUrl      =   theUrl;

                                            DebugLog.Instance.DEBUG2("Processing OPML URL " + theUrl);

                                            Utility myUtility = new Utility();
                                        
                                            string cacheFile                =   myUtility.GetCacheFileNameFromUrl(theUrl);
                                            MSXML2.DOMDocument30Class	xmlDoc30Srvr	=	myUtility.DownloadAndSave(theUrl, cacheFile, true);
                                            // Only the saved cache file is read below, so the COM
                                            // document is released right away.
                                            try{ System.Runtime.InteropServices.Marshal.ReleaseComObject(xmlDoc30Srvr); }catch(Exception exx){DebugLog.Instance.REPORT(exx);};                                    
                                            if(File.Exists(cacheFile))
                                            {
                                                XmlTextReader thisXMLReader = new XmlTextReader(cacheFile);
                                                thisXMLReader.XmlResolver   =   null;
                                                try
                                                {
                                                    ProcessXML(thisXMLReader, newTreeNode);
                                                }
                                                finally
                                                {
                                                    thisXMLReader.Close();
                                                }
                                            }
                                            else
                                            {
                                                DebugLog.Instance.REPORT("OPML file '" + cacheFile + "' not found!");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLog.Instance.REPORT(ex);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Only nodes flagged as feeds that also have an address enter
                            // feedList, keyed by address with the node's label as value.
                            if( ((((TreeNodeTag)newTreeNode.Tag).nodeType & nodeTypeEnum.feedNode) == nodeTypeEnum.feedNode) && ((TreeNodeTag)newTreeNode.Tag).feedUrl != null)
                            {
                                // add to the global feedList
                                try
                                {
                                    feedList[((TreeNodeTag)newTreeNode.Tag).feedUrl]    =   newTreeNode.Text;
                                }
                                catch (Exception ex)
                                {
                                    DebugLog.Instance.REPORT(ex);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
            }
        }

        /// <summary>
        /// Clears the cache files if the options say so, then stores the selected node's label for
        /// the next start. With no selection the save throws and is logged; the cache clearing has
        /// already happened by then. The tray icon is hidden so it does not stay in the
        /// notification area after the process ends.
        /// </summary>
        private void ExitApplication(object sender, EventArgs e)
        {
            try
            {
                // First, check if we have options to clear the cache files in the cache directory
                if(AppOptions.Instance.GetOption("clearHTMLCacheOnExit").CompareTo("1") == 0)
                {
                    Utility myUtility = new Utility();
                    // Clear *.html files
                    myUtility.ClearCacheFiles("*.html");
                }
                if(AppOptions.Instance.GetOption("clearXMLCacheOnExit").CompareTo("1") == 0)
                {
                    Utility myUtility = new Utility();
                    // Clear *.xml files
                    myUtility.ClearCacheFiles("*.xml");
                }
                AppOptions.Instance.SetOption("selNodeWhenAppExited", tvFeeds.SelectedNode.Text);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            trayRSSConnect.Visible  =   false;

            // Mono raises ApplicationExit only after the window is gone, and lets a cancelled
            // Closing stop Application.Exit, so both handlers are unhooked before exiting.
            Application.ApplicationExit     -=  new EventHandler(ExitApplication);
            this.Closing                    -=  new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            // The Closing handler was detached above, so the close raised by Exit cannot be
            // cancelled by hideWhenClosed.
            Application.Exit();
        }

        #endregion UI Management

        #region Favorites Management

        /// <summary>
        /// Loads the favorites file once and keeps the DOM for later calls. It returns true when
        /// the document was already in memory or loaded now, and false when Load throws. The file
        /// name is resolved again here in case PrepareUI did not set it.
        /// </summary>
        private bool LoadFavXMLInDOM()
        {
            bool finalResult    =   false;

            try
            {
                if(favXMLDoc == null)
                {
                    favXMLDoc       =   new XmlDocument();

                    if(favFileName == null)
                        favFileName   =   System.Configuration.ConfigurationSettings.AppSettings["FavoritesDataFile"];
                    if(favFileName == null)
                        favFileName    =   "Fav.xml";
                    if(favFileName.Length <= 0)
                        favFileName    =   "Fav.xml";

                    DebugLog.Instance.DEBUG2("Loading " + favFileName + "...");
                    favXMLDoc.Load( favFileName );
                    finalResult     =   true;
                }
                else
                {
                    DebugLog.Instance.DEBUG2(favFileName + " already loaded into DOM.");
                    finalResult     =   true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return finalResult;
        }

        /// <summary>
        /// Exports only when the selected node has a feed address. Utility.ExportFeedToDatabase
        /// returns two counts: entries processed in element 0 and entries exported in element 1;
        /// both are shown to the user.
        /// </summary>
        private void ExportToDatabase()
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                TreeNode    activeTreeNode  =   tvFeeds.SelectedNode;
                string      activeFeedUrl   =   null;

                if(activeTreeNode != null && activeTreeNode.Tag != null && ((TreeNodeTag)activeTreeNode.Tag).feedUrl != null )
                {
                    activeFeedUrl           =   ((TreeNodeTag)activeTreeNode.Tag).feedUrl;
                
                    Utility myUtility       =   new Utility();

                    int[]   result          =  myUtility.ExportFeedToDatabase(activeFeedUrl) ;
                    MessageBox.Show(result[0].ToString() + " entries processed. " + 
                        result[1].ToString() + " entries exported to the database." , Application.ProductName);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        /// <summary>
        /// Also refreshes the enabled state of the menu items so Add to Favorites matches the
        /// selection. The fixed entries stay in place, and everything after them is rebuilt from
        /// the file.
        /// </summary>
        private void LoadFavMenuItems()
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                EnableDisableMenuItems();

                LoadFavXMLInDOM();
            
                // first remove all existing ones, except first two
                int     mnuItemsCnt     =   menuFav.MenuItems.Count;
                int     mnuItemSep      =   2;  // existing ones

                // The count is taken once, and index 2 is removed on each pass. Example: with 5
                // items the loop runs for i = 2, 3 and 4, removing three items and leaving the two
                // fixed ones.
                for(int i = mnuItemSep; i < mnuItemsCnt; i++)
                    menuFav.MenuItems.RemoveAt(mnuItemSep);
            
                // now load from XML
                XmlNodeList nodesArray  =   favXMLDoc.SelectNodes(@"/Fav/add");

                foreach(XmlNode curNode in nodesArray)
                {
                    // Every add element must carry both attributes. favList entries are added or
                    // overwritten here, never cleared, so keys removed from the file elsewhere
                    // must also be removed from favList by the caller.
                    string value    =   curNode.Attributes["value"].Value;
                    string key      =   curNode.Attributes["key"].Value;

                    // add to the menu
                    MenuItem    newItem         =   menuFav.MenuItems.Add(value);
                    favList[key]                =   value;

                    newItem.Click               +=  new EventHandler(showFavFeed_Click);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        /// <summary>
        /// Returns true only when an entry with that key was found, removed and the file saved.
        /// XPath 1.0 string literals have no escape character, so the key is wrapped in the quote
        /// mark it does not contain. Example: a key containing an apostrophe is quoted with double
        /// quotes.
        /// </summary>
        private bool RemoveFavorite(string favFeedUrl)
        {
            bool finalResult    =   false;

            try
            {
                LoadFavXMLInDOM();
                if(favFeedUrl != null)
                {
                    //Select node, quoting the address with the quote mark it does not contain
                    string  quote       =   favFeedUrl.IndexOf("'") >= 0 ? "\"" : "'";
                    XmlNode singleNode  =   favXMLDoc.SelectSingleNode(@"/Fav/add[@key=" + quote + favFeedUrl + quote + "]");
                    if(singleNode != null)
                    {
                        singleNode.RemoveAll(); // remove all attribute and child nodes
                        singleNode.ParentNode.RemoveChild(singleNode);
                        favXMLDoc.Save(favFileName);
                        finalResult =   true;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return finalResult;
        }

        /// <summary>
        /// Adds or replaces the favorite for the selected feed node and saves the file. Nodes
        /// without a feed address are ignored and the method returns false.
        /// </summary>
        private bool AddSelectedNodeToFav()
        {
            bool finalResult    =   false;
        
            try
            {
                LoadFavXMLInDOM();

                TreeNode    activeTreeNode  =   tvFeeds.SelectedNode;
                string      activeFeedUrl   =   null;
                string      activeNodeText  =   null;

                if(activeTreeNode != null && activeTreeNode.Tag != null && ((TreeNodeTag)activeTreeNode.Tag).feedUrl != null )
                {
                    activeFeedUrl   =   ((TreeNodeTag)activeTreeNode.Tag).feedUrl;
                    activeNodeText  =   activeTreeNode.Text;

                    //Select node, quoting the address with the quote mark it does not contain
                    string  quote   =   activeFeedUrl.IndexOf("'") >= 0 ? "\"" : "'";
                    XmlNode singleNode = favXMLDoc.SelectSingleNode(@"/Fav/add[@key=" + quote + activeFeedUrl + quote + "]");
                    // A new entry is appended under the document element. An existing one has all
                    // its attributes removed and then rewritten, so the key stays unique.
                    if(singleNode == null)
                    {
                        DebugLog.Instance.DEBUG3("Adding new Favorite node " + activeFeedUrl + " " + activeNodeText);
                        singleNode = favXMLDoc.CreateElement("add");
                        favXMLDoc.DocumentElement.AppendChild(singleNode);
                    }
                    else
                    {
                        DebugLog.Instance.DEBUG3("Updating existing Favorite node " + activeFeedUrl + " " + activeNodeText);
                        singleNode.Attributes.RemoveAll();
                    }
                    ((XmlElement)singleNode).SetAttribute("key", "", activeFeedUrl);
                    // Ampersands are doubled so the menu shows them literally instead of treating
                    // them as access keys. Example: "A&B" is stored and listed as "A&&B".
                    // showFavFeed_Click undoes this before searching the tree.
                    activeNodeText      =   activeNodeText.Replace("&","&&");
                    ((XmlElement)singleNode).SetAttribute("value", "", activeNodeText);
                    favList[activeFeedUrl]   =   activeNodeText;

                    //Save the document.
                    favXMLDoc.Save(favFileName);
                    finalResult     =   true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return finalResult;
        }
        #endregion Favorites Management
        
        #region RSS Feeds Management

        /// <summary>
        /// Loads the feeds file into feedsXMLDoc once; later calls reuse it. It returns false only
        /// when Load throws. Every method that edits the feeds file calls it first.
        /// </summary>
        private bool LoadFeedXMLInDOM()
        {
            bool finalResult    =   false;

            try
            {
                if(feedsXMLDoc == null)
                {
                    feedsXMLDoc     =   new XmlDocument();

                    if(feedsFileName == null)
		                feedsFileName   =   System.Configuration.ConfigurationSettings.AppSettings["FeedsXmlFile"];
	                if(feedsFileName == null)
		                feedsFileName   =   "Feeds.xml";
	                if(feedsFileName.Length <= 0)
		                feedsFileName   =   "Feeds.xml";

                    DebugLog.Instance.DEBUG2("Loading " + feedsFileName + "...");
                    feedsXMLDoc.Load( feedsFileName );
                    finalResult     =   true;
                }
                else
                {
                    DebugLog.Instance.DEBUG2(feedsFileName + " already loaded into DOM.");
                    finalResult     =   true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return finalResult;
        }

        /// <summary>
        /// Depth-first, pre-order search using culture-sensitive, case-sensitive comparison. It
        /// returns the first node whose label matches and does not look at other branches once a
        /// match is found. It returns null when nothing matches.
        /// </summary>
        private TreeNode GetNodeByName(string nodeName, TreeNodeCollection nodesToSearch)
        {
            TreeNode    foundNode   =   null;

            foreach(TreeNode curNode in nodesToSearch)
            {
                if(curNode.Text.CompareTo(nodeName) == 0)
                {
                    foundNode   =   curNode;
                }
                else if(curNode.Nodes.Count > 0)
                {
                    foundNode   =   GetNodeByName(nodeName, curNode.Nodes);
                }

                if(foundNode != null)
                    break;
            }

            return foundNode;
        }

        /// <summary>
        /// Maps a tree label to its XML element. The root's label maps to the document element; any
        /// other label maps to the first //treenode whose text attribute equals it, in document
        /// order. Nodes read from an OPML cache file have no element in the feeds file, so they
        /// give null. The result is null on no match or any error.
        /// </summary>
        private XmlNode GetFeedXmlNodeByName(string nodeName)
        {
            XmlNode     finalResult     =   null;

            try
            {
                LoadFeedXMLInDOM();
                // if root node, return the document element
                if(nodeName.CompareTo(tvFeeds.Nodes[0].Text) == 0)
                    finalResult     =   feedsXMLDoc.DocumentElement;
                else
                {
                    // select node that matches text
                    string      xpath   =   null;
                    // The label is wrapped in the quote mark it does not contain, because XPath
                    // 1.0 literals cannot escape quotes.
                    if(nodeName.IndexOf("'") >= 0)
                        xpath   =   @"//treenode[@text=""" + nodeName + @"""]";
                    else
                        xpath   =   @"//treenode[@text='" + nodeName + @"']";
                    finalResult     =   feedsXMLDoc.SelectSingleNode(xpath);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return finalResult;
        }

        /// <summary>
        /// Renders the selected node and reports on it in the tree-info panel. The untagged root
        /// opens the home page. A feed node is passed to the lower overload; any other node just
        /// shows its label. A plain node with children then gets a count, and an OPML container
        /// gets its cache time.
        /// </summary>
        private bool ShowRSS(bool forceRefresh)
        {
            bool    finalResult =   false;

            TreeNode    treeNode    =   tvFeeds.SelectedNode;

            try
            {
                // if user is clicking on the root of RSSConnect, then just bring the home page up and exit
                if(treeNode != null && treeNode.Tag == null && treeNode.Parent == null)
                {
                    BrowseToHomePage();
                }
                else
                {
                    this.Cursor =   Cursors.WaitCursor;

                    try
                    {
                        bool applyXSLT  =   menuViewFeedHTML.Checked;

                        if(treeNode != null && treeNode.Tag != null && ((TreeNodeTag)treeNode.Tag).feedUrl != null)
                            finalResult     =   ShowRSS(((TreeNodeTag)treeNode.Tag).feedUrl, treeNode.Text, forceRefresh, applyXSLT);
                        else if(treeNode != null && treeNode.Text != null)
                            statusBarPanelTreeInfo.Text =   treeNode.Text;

                        if(treeNode != null && treeNode.Tag != null)
                        {
                            if(((TreeNodeTag)treeNode.Tag).opmlUrl == null)
                            {
                                int childNodesCnt   =   tvFeeds.SelectedNode.Nodes.Count;
                                if(childNodesCnt > 0)
                                {
                                    // Example: three children add " [3 nodes]", and a single child
                                    // adds " [one node]".
                                    if(childNodesCnt == 1)
                                        statusBarPanelTreeInfo.Text +=   " [one node]";
                                    else
                                        statusBarPanelTreeInfo.Text +=   " [" + childNodesCnt.ToString() + " nodes]";
                                }
                            }
                            else
                            {
                                statusBarPanelTreeInfo.Text     +=  GetOPMLLastUpdatedDateTime(tvFeeds.SelectedNode);
                            }
                        }
                        if(forceRefresh)    // only for thread syncing, skip altogether while launching the app
                        {
                            lock(threadSyncData)
                            {
                                threadSyncData.IsInThread   =   true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Instance.REPORT(ex);
                        MessageBox.Show(ex.ToString(), "Error");
                    }
                    finally
                    {
                        EnableDisableMenuItems();
                        this.Cursor =   Cursors.Default;
                    }
                }

            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                // reset the sync var always
                lock(threadSyncData)
                {
                    DebugLog.Instance.DEBUG3("Resetting the thread synchronization variable...");
                    threadSyncData.IsInThread   =   false;
                }
            }
            return finalResult;
        }

        /// <summary>
        /// Downloads or reuses the cached feed, shows it, and appends the cache file's time to the
        /// status text. refreshCache is inverted for DownloadAndSave, whose third argument true
        /// means an existing cached copy may be used. The COM document is released in finally
        /// whichever path was taken.
        /// </summary>
        private bool ShowRSS(string rssUrl, string strNodeText, bool refreshCache, bool applyXSLT)
        {
            bool    finalResult =   false;

            MSXML2.DOMDocument30Class	xmlDoc30Srvr	=	null;
            try
            {
                TreeNode    treeNode    =   tvFeeds.SelectedNode;

                statusBarPanelTreeInfo.Text =   strNodeText;

                DebugLog.Instance.DEBUG3("feedUrl = " + rssUrl);
                Utility	myUtility		=	new Utility();

                // Get the cache file for this URL
                string	strCacheFileName=	myUtility.GetCacheFileNameFromUrl(rssUrl);

                DebugLog.Instance.DEBUG3("cache File Name= " + strCacheFileName);

                // this function is overloaded. Passing true/false will prevent or perform downloading again
                xmlDoc30Srvr	=	myUtility.DownloadAndSave(rssUrl, strCacheFileName, !refreshCache );

                if(applyXSLT)
                {
                    // The skin file name from the options is resolved against the style folder
                    // next to the program.
                    string  xsltFile    =   AppOptions.Instance.GetOption("xsltFile");
                    xsltFile            =   Application.StartupPath + "\\style\\" + xsltFile;

                    DebugLog.Instance.DEBUG3("Loading the XSLT stylesheet: " + xsltFile);

                    MSXML2.DOMDocument30Class   xslDoc  =   new MSXML2.DOMDocument30Class();
                    // Synchronous load so the stylesheet is complete before transformNode;
                    // validation and external resolution are off, so no DTD is fetched.
                    xslDoc.async                =   false;
                    xslDoc.validateOnParse      =   false;
                    xslDoc.resolveExternals     =   false;

                    if(xslDoc.load(xsltFile))
                    {
                        // The HTML output is written beside the cache file by appending ".html" to
                        // its name, and the browser is pointed at that file.
                        string          cacheFile   =   strCacheFileName + ".html";
                        // Encoding.Unicode writes UTF-16 with a byte order mark, so the browser
                        // can tell the file's encoding from the file itself.
                        StreamWriter    htmlWriter  =   new StreamWriter(cacheFile, false, System.Text.Encoding.Unicode);

                        DebugLog.Instance.DEBUG3("Applying the stylesheet...");
                        try
                        {
                            htmlWriter.Write(xmlDoc30Srvr.transformNode(xslDoc));
                            // The writer is closed before navigating, so the browser reads a
                            // complete file; setting it to null stops the finally block from
                            // closing it again.
                            htmlWriter.Close();
                            htmlWriter      =   null;

                            DebugLog.Instance.DEBUG3("Navigating to HTML page...");
                            BrowseWebSite(cacheFile, false);
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Instance.REPORT(ex);
                            MessageBox.Show(ex.ToString(), "Error");
                        }
                        finally
                        {
                            try{ if(htmlWriter != null) htmlWriter.Close(); }catch(Exception){};
                        }
                    }
                    else
                    {
                        string  errorMessage    =   "Failed to load XSLT stylesheet file '" + xsltFile + "'.\n\nError: " + xslDoc.parseError.reason;
                        MessageBox.Show(errorMessage, "Error");
                        DebugLog.Instance.DEBUG1(errorMessage);
                    }

                    try{ System.Runtime.InteropServices.Marshal.ReleaseComObject(xslDoc); }catch(Exception exx){DebugLog.Instance.REPORT(exx);};
                }
                else
                {
                    try
                    {
                        // In XML view the browser opens the cached feed file as it is.
                        BrowseWebSite(strCacheFileName, false);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Instance.REPORT(ex);
                    }
                }

                // update statusbarpanel
                try
                {
                    // Appends the cache file's last write time, which changes only when the feed
                    // is downloaded again.
                    if(File.Exists(strCacheFileName))
                    {
                        string  cacheLastUpdatedTime    =   File.GetLastWriteTime(strCacheFileName).ToString();
                        if(cacheLastUpdatedTime != null && cacheLastUpdatedTime.Length > 0)
                            statusBarPanelTreeInfo.Text     +=  " (local cache last updated: " + cacheLastUpdatedTime + ")";
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
                try
                {
                    // A node marked as a folder that has a URL but no children is shown with the
                    // feed icon.
                    if(treeNode != null && treeNode.Tag != null && treeNode.Nodes.Count <= 0 && ((TreeNodeTag)treeNode.Tag).feedUrl != null
                        && ( ((TreeNodeTag)treeNode.Tag).nodeType & nodeTypeEnum.folderNode) == nodeTypeEnum.folderNode)
                    {
                        treeNode.ImageIndex             =   (int)feedTreeImageEnum.feed;
                        treeNode.SelectedImageIndex     =   (int)feedTreeImageEnum.feed;
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                try{if(xmlDoc30Srvr != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(xmlDoc30Srvr);}
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
            }
            return finalResult;
        }
        #endregion Feed Management

        #region Page Layout & Helper Methods

        /// <summary>
        /// Rebuilds the skin list from the *.xsl files in the style folder, keeping the two fixed
        /// entries. Ctrl+1 to Ctrl+9 go to the first nine files in the order Directory.GetFiles
        /// returns them. The current skin is checked by a case-insensitive name match. Example: the
        /// option "Blue.xsl" and the file "blue.xsl" both upper-case to "BLUE.XSL".
        /// </summary>
        private void BuildSkinsMenu()
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                int     mnuItemsCnt     =   menuViewSkin.MenuItems.Count;

                for(int i = 2; i < mnuItemsCnt; i++)
                    menuViewSkin.MenuItems.RemoveAt(2);

                string  curXsltFile     =   AppOptions.Instance.GetOption("xsltFile");

                string[]    xslCollArray    =   Directory.GetFiles(Application.StartupPath + @"\style", @"*.xsl");

                int     skinItemIndx    =   0;

                foreach(string suggestedSkinFile in xslCollArray)
                {
                    string  skinName        =   Path.GetFileNameWithoutExtension(suggestedSkinFile);
                    MenuItem    newItem     =   menuViewSkin.MenuItems.Add( skinName );

                    skinItemIndx            =   skinItemIndx + 1;
                    // only the first 9 should show through
                    if(skinItemIndx < 10)
                        newItem.ShowShortcut    =   true;
                    switch(skinItemIndx)
                    {
                        case 1:
                            newItem.Shortcut        =   Shortcut.Ctrl1;
                            break;
                        case 2:
                            newItem.Shortcut        =   Shortcut.Ctrl2;
                            break;
                        case 3:
                            newItem.Shortcut        =   Shortcut.Ctrl3;
                            break;
                        case 4:
                            newItem.Shortcut        =   Shortcut.Ctrl4;
                            break;
                        case 5:
                            newItem.Shortcut        =   Shortcut.Ctrl5;
                            break;
                        case 6:
                            newItem.Shortcut        =   Shortcut.Ctrl6;
                            break;
                        case 7:
                            newItem.Shortcut        =   Shortcut.Ctrl7;
                            break;
                        case 8:
                            newItem.Shortcut        =   Shortcut.Ctrl8;
                            break;
                        case 9:
                            newItem.Shortcut        =   Shortcut.Ctrl9;
                            break;
                    }
                    newItem.Click               +=  new EventHandler(changeSkinMenu_Click);

                    if(curXsltFile.ToUpper().CompareTo(Path.GetFileName(suggestedSkinFile).ToUpper()) == 0)
                        newItem.Checked     =   true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        /// <summary>
        /// Switches to the feeds tab, selects the root and opens the address stored in the
        /// "homepage" option; nothing happens when the option is null.
        /// </summary>
        private void BrowseToHomePage()
        {
            try
            {
                tabControlMain.SelectedIndex    =   0;
                string homepageStr      =   AppOptions.Instance.GetOption("homepage");
                
                if(homepageStr != null)
                {
                    tvFeeds.SelectedNode    =   rootNode;
                    BrowseWebSite(homepageStr, true);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }
        
        /// <summary>
        /// Applies the saved view options. Each one has its own try block, so a missing or bad
        /// option leaves only that setting at its designer default. Only the exact value "1" turns
        /// a setting on.
        /// </summary>
        private void ProcessStartupOptions()
        {
            // now read all options from config file and perform necessary configuration
            try
            {
                // see if we show the statusbar or not
                bool showStatusBar      =   AppOptions.Instance.GetOption("showStatusBar").CompareTo("1") == 0;
                statusMain.Visible      =   showStatusBar;
                menuViewStatusBar.Checked   =   showStatusBar;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            try
            {
                // see if we show the feed tree or not
                bool showFeedTree       =   AppOptions.Instance.GetOption("showFeedTree").CompareTo("1") == 0;
                tvFeeds.Visible          =   showFeedTree;
                tvWebSites.Visible       =   showFeedTree;
                splitter1.Visible       =   showFeedTree;
                tabControlMain.Visible  =   showFeedTree;
                menuViewFeedListTree.Checked    =   showFeedTree;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            try
            {
                // see if we show the navigation bar for web browser or not
                bool showWebBrowserNav      =   AppOptions.Instance.GetOption("navigationBar").CompareTo("1") == 0;
                panelBrowserNavigation.Visible     =   showWebBrowserNav;
                menuViewWebNavigation.Checked   =   showWebBrowserNav;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            try
            {
                // start maximized or not
                if(AppOptions.Instance.GetOption("mainWndMaximized").CompareTo("1") == 0)
                    this.WindowState    =   FormWindowState.Maximized;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            // Built after the options so the current skin is checked against the saved "xsltFile"
            // value.
            BuildSkinsMenu();

            // make sure menu items are enabled accordingly
            EnableDisableMenuItems();
        }

        /// <summary>
        /// Enables or disables the tree and main-menu actions for the selected node. The root
        /// cannot be deleted, renamed or edited. An OPML child cannot be deleted, renamed or given
        /// children, because its XML comes from the cache. Feed actions such as export, refresh,
        /// favorites and view mode need a feed address. Delete Child Nodes needs children and is
        /// off for OPML containers, whose children come from the download.
        /// </summary>
        private void EnableDisableMenuItems()
        {
            try
            {
                TreeNode    selectedTreeNode    =   tvFeeds.SelectedNode;
                bool        enableMenu          =   !(rootNode == selectedTreeNode);
                tcmDelete.Enabled               =   enableMenu;
                tcmProperties.Enabled           =   enableMenu;
                tcmRename.Enabled               =   enableMenu;
                menuViewHomePage.Enabled   		=	enableMenu;
                // Untagged nodes such as the root take new children and are no OPML list.
                tcmAdd.Enabled                  =   true;
                menuNewFeed.Enabled             =   true;
                tcmRefreshOPML.Enabled          =   false;
                if(selectedTreeNode != null && selectedTreeNode.Tag != null)
                {
                    nodeTypeEnum    nodeType    =   ((TreeNodeTag)selectedTreeNode.Tag).nodeType;

                    enableMenu                  =   !((nodeType & nodeTypeEnum.childNodeToOPML) == nodeTypeEnum.childNodeToOPML);
                    tcmDelete.Enabled           =   enableMenu;
                    tcmRename.Enabled           =   enableMenu;
                    tcmAdd.Enabled              =   enableMenu;
                    menuNewFeed.Enabled         =   enableMenu;

                    // An exact match is needed: a node whose flags combine opmlNode with others
                    // does not qualify.
                    tcmRefreshOPML.Enabled      =   ((TreeNodeTag)selectedTreeNode.Tag).nodeType == nodeTypeEnum.opmlNode;
                }
                enableMenu                      =   selectedTreeNode != null && selectedTreeNode.Tag != null && ((TreeNodeTag)selectedTreeNode.Tag).feedUrl != null;
                menuExport.Enabled              =   enableMenu;
                tcmExport.Enabled               =   enableMenu;

                tcmRefresh.Enabled              =   enableMenu;
                tcmAddToFav.Enabled             =   enableMenu;
                menuAddToFav.Enabled            =   enableMenu;
                menuRefreshCurrentFeed.Enabled  =   enableMenu;
                menuViewFeedHTML.Enabled        =   enableMenu;
                menuViewFeedXML.Enabled         =   enableMenu;
                menuViewSkin.Enabled            =   enableMenu;
        
                tcmDeleteChilds.Enabled         =   tvFeeds.SelectedNode.Nodes.Count > 0 && !tcmRefreshOPML.Enabled;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Showing the tray icon hides the window, and the other way round. A restore always
        /// maximizes the window, whatever its size was before.
        /// </summary>
        private void ShowAsTrayIcon(bool showIcon)
        {
            this.Visible            =   !showIcon;
            trayRSSConnect.Visible  =   showIcon;

            if(!showIcon)
                this.WindowState    =   FormWindowState.Maximized;
        }

        /// <summary>
        /// Sets the two view items like radio buttons and redraws the current feed from cache
        /// without downloading it again.
        /// </summary>
        private void SwitchToXML(bool xml)
        {
            try
            {
                menuViewFeedXML.Checked     =   xml;
                menuViewFeedHTML.Checked    =   ! xml;
                ShowRSS(false);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Builds the Web Sites tree from the user's Favorites special folder: subfolders with
        /// their shortcuts first, then the shortcuts in the top folder. It returns true unless an
        /// exception escapes, which the tab handler uses to decide whether to load again later.
        /// </summary>
        private bool LoadWebSitesTree()
        {
            bool    finalResult =   false;

            try
            {
                this.Cursor =   Cursors.WaitCursor;
            
                string      curPath =   Environment.GetFolderPath(Environment.SpecialFolder.Favorites);            

                tvWebSites.BeginUpdate();

                LoadFavFromFolder(new DirectoryInfo(curPath), webSitesRootNode);
                LoadFavFromPath(curPath, webSitesRootNode);

                finalResult     =   true;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            
                tvWebSites.EndUpdate();
            }

            return finalResult;
        }

        /// <summary>
        /// Adds a node for each subfolder and fills it recursively. The shortcuts in curDirInfo
        /// itself are added by the caller. Folder nodes have no Tag, which is how
        /// tvWebSites_AfterSelect tells them apart from shortcuts.
        /// </summary>
        private void LoadFavFromFolder(DirectoryInfo curDirInfo, TreeNode curNode)
        {
            try
            {
                foreach(DirectoryInfo thisFavFolder in curDirInfo.GetDirectories())
                {
                    // Create a new node under root web sites node
                    TreeNode	node;
                    if(curNode == null)
                        node	=	tvWebSites.Nodes.Add(thisFavFolder.Name);
                    else
                        node	=	curNode.Nodes.Add(thisFavFolder.Name);

                    // A folder with subfolders recurses into them. Every folder then gets its own
                    // .url files.
                    if(thisFavFolder.GetDirectories().Length > 0)
                        LoadFavFromFolder(thisFavFolder, node);
                    LoadFavFromPath(thisFavFolder.FullName, node);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Adds one node per .url file in the folder. The label is the file name without extension,
        /// and the Tag is the address read from the file, which may be null if none was found.
        /// </summary>
        private void LoadFavFromPath(string curPath, TreeNode curNode)
        {
            try
            {
                DirectoryInfo   curDirInfo  =   new DirectoryInfo(curPath);

                // first get files under root folder
                string  favUrlFullPath;
                foreach(FileInfo thisFavFile in curDirInfo.GetFiles("*.url"))
                {
                    TreeNode    node        =   new TreeNode();
                    favUrlFullPath          =   thisFavFile.FullName;
                    node.Tag                =   GetURLValue(favUrlFullPath);
                    node.Text               =   Path.GetFileNameWithoutExtension(favUrlFullPath);
                    node.ImageIndex         =   2;
                    node.SelectedImageIndex =   2;

                    if(curNode == null)
                        tvWebSites.Nodes.Add(node);
                    else
                        curNode.Nodes.Add(node);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Returns the text after "URL=" on the first line that contains it. It returns null when
        /// no line has it or the file cannot be read. The reader is closed in finally on both
        /// paths.
        /// </summary>
        private string GetURLValue(string fileName)
        {
            string  result      =   null;

            StreamReader    favFileReader   =   null;
            try
            {
                // read the file
                favFileReader   =   new StreamReader(fileName);

                string  curText;
                int     appndx  =   -1;

                while((curText = favFileReader.ReadLine()) != null)
                {
                    if(curText != null)
                    {
                        if((appndx = curText.IndexOf("URL=")) >= 0)
                        {
                            result  =   curText.Substring(appndx + 4);
                            break;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                try
                {
                    if(favFileReader != null)
                        favFileReader.Close();
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a folder element under the parent's XML element, marks the parent as a folder
        /// and saves, then adds the matching tree node and selects it. With a null parent, an
        /// unattached node is returned and nothing is written. If anything throws, the node is
        /// returned but the tree may lack it.
        /// </summary>
        private TreeNode AddFolderNode(TreeNode curNode, string newNodeName, bool beginRename)
        {
            TreeNode    newNode     =   new TreeNode(newNodeName);
            try
            {
                if(curNode == null || curNode.Text == null)
                    return newNode;

                string      curNodename     =   curNode.Text;

                LoadFeedXMLInDOM();

                XmlNode     curXmlNode;
                if(curNode == rootNode)
                    curXmlNode          =   feedsXMLDoc.DocumentElement;
                else
                    curXmlNode          =   GetFeedXmlNodeByName(curNodename);

                XmlElement  singleNode      =   feedsXMLDoc.CreateElement("treenode");
                singleNode.SetAttribute("text", newNodeName);
                singleNode.SetAttribute("type", "folder");
                // The name is also written as the element's text content, next to the text
                // attribute that lookups use.
                singleNode.InnerText        =   newNodeName;
                
                curXmlNode.AppendChild(singleNode);

                ((XmlElement)curXmlNode).SetAttribute("type", "folder");

                // Save the document.
                feedsXMLDoc.Save(feedsFileName);
			
                newNode.Tag                 =   new TreeNodeTag();
                ((TreeNodeTag)newNode.Tag).nodeType     =   nodeTypeEnum.folderNode;
                newNode.Text                =   newNodeName;
                curNode.Nodes.Add(newNode);
                newNode.ImageIndex          =   (int)feedTreeImageEnum.folder;
                newNode.SelectedImageIndex  =   (int)feedTreeImageEnum.folder;
				tvFeeds.SelectedNode        =   newNode;

                // Opening the editor lets tvFeeds_AfterLabelEdit rename the element just saved,
                // found by its default label.
                if(beginRename)
                    newNode.BeginEdit();
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            return newNode;
        }

        /// <summary>
        /// Forces a fresh download of the node's OPML list, clears the node's children and reads
        /// the new list into it. The status text then shows the list's cache time and node count.
        /// Nothing changes when the cache file is missing after the download.
        /// </summary>
        public void RefreshOPMLNode(TreeNode treeNode)
        {
            try
            {
                this.Cursor =   Cursors.WaitCursor;

                string theUrl               =   ((TreeNodeTag)treeNode.Tag).opmlUrl;

                DebugLog.Instance.DEBUG2("Reloading OPML URL " + theUrl);

                Utility myUtility           =   new Utility();
                                        
                string cacheFile            =   myUtility.GetCacheFileNameFromUrl(theUrl);
                MSXML2.DOMDocument30Class	xmlDoc30Srvr	=	myUtility.DownloadAndSave(theUrl, cacheFile, false);
                // Only the saved cache file is parsed, so the COM document is released right away.
                try{ System.Runtime.InteropServices.Marshal.ReleaseComObject(xmlDoc30Srvr); }catch(Exception exx){DebugLog.Instance.REPORT(exx);};                                    
                if(File.Exists(cacheFile))
                {
                    XmlTextReader thisXMLReader = new XmlTextReader(cacheFile);
                    thisXMLReader.XmlResolver   =   null;
                    treeNode.Nodes.Clear();
                    try
                    {
                        ProcessXML(thisXMLReader, treeNode);
                    }
                    finally
                    {
                        thisXMLReader.Close();
                    }

                    // while we are at it, save the OPML download date time
                    statusBarPanelTreeInfo.Text = GetOPMLLastUpdatedDateTime(tvFeeds.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
            finally
            {
                this.Cursor =   Cursors.Default;
            }
        }

        /// <summary>
        /// Builds the OPML status suffix from the cache file's write time and the child count.
        /// Example: one child gives " {OPML list last updated: &lt;time&gt;} 1 node." It returns
        /// null when anything throws.
        /// </summary>
        private string GetOPMLLastUpdatedDateTime(TreeNode treeNode)
        {
            string  finalResult     =   null;

            try
            {
                string      curOpmlUrl  =   ((TreeNodeTag)treeNode.Tag).opmlUrl;

                DebugLog.Instance.DEBUG3("Getting OPML cache file updated time for " + curOpmlUrl);

                Utility myUtil      =   new Utility();
                string opmlCacheFile    =   myUtil.GetCacheFileNameFromUrl(curOpmlUrl);

                string cacheLastUpdatedTime     =   File.GetLastWriteTime(opmlCacheFile).ToString();

                string childCountStr;
                int childCount  =   treeNode.Nodes.Count;
                if(childCount == 1)
                    childCountStr   =   "1 node.";
                else
                    childCountStr   =   childCount.ToString() + " nodes.";

                if(cacheLastUpdatedTime != null && cacheLastUpdatedTime.Length > 0)
                    finalResult     =   " {OPML list last updated: " + cacheLastUpdatedTime + "} "  + childCountStr;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }

            return finalResult;
        }

        /// <summary>
        /// Asks for a title and an address and adds the feed under the selected node.
        /// </summary>
        private void AddFeedNodeWithUI()
        {
            try
            {
                frmAddNew frmDlg    =   new frmAddNew();
                if(frmDlg.ShowDialog() == DialogResult.OK)
                {
                    AddFeedNode(frmDlg.feedTitle, frmDlg.feedUrl, tvFeeds.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }         
        }

        // can be used from external objects - parent node is searched at runtiem here
        public void AddFeedNode(string nodeTitle, string feedUrl, string parentNodeName)
        {
            // Resolves the parent by label: the root's label gives rootNode, anything else is
            // searched below the root. A missing folder is created under the root without opening
            // its label for editing, and the feed is then added by the tree-node overload.
            try
            {
                DebugLog.Instance.DEBUG2("Finding parent node " + parentNodeName);
                // find the parent node by name
                TreeNode    parentTreeNode;
                if(parentNodeName.CompareTo(tvFeeds.Nodes[0].Text) == 0)
                    parentTreeNode  =   rootNode;
                else
                    parentTreeNode  =   GetNodeByName(parentNodeName, rootNode.Nodes);

                if(parentTreeNode == null)
                {
                    DebugLog.Instance.DEBUG2("Not found! Creating a new node under root node.");
                    // still not found, add a new node first
                    parentTreeNode  =   AddFolderNode(rootNode, parentNodeName, false);
                    if(parentTreeNode == null)
                    {
                        DebugLog.Instance.DEBUG2("Failed while creating new tree node. Using default root node...");
                        // still null, use root node
                        parentTreeNode  =   rootNode;
                    }
                }
                AddFeedNode(nodeTitle, feedUrl, parentTreeNode);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Writes the dialog's values to the XML element found by the old title, then updates the
        /// tree node and redraws it with a fresh download. null means leave the value as it is. An
        /// empty feed address means the node is no longer a feed: the attribute is removed and the
        /// feed flag cleared.
        /// </summary>
        private void UpdateNode(string oldNodeText, string oldFeedUrl, string oldOPMLUrl, string newNodeText, string newFeedUrl, string newOPMLUrl, TreeNode treeNode)
        {
            try
            {
                DebugLog.Instance.DEBUG2("Finding node by name " + oldNodeText);
                XmlNode  curNodeXml =   GetFeedXmlNodeByName(oldNodeText);
                if(curNodeXml != null)
                {
                    // update the node attributes
                    DebugLog.Instance.DEBUG2("Updating attributes... ");
                    if(newNodeText !=null)
                        ((XmlElement)curNodeXml).SetAttribute("text", newNodeText);

                    if(newFeedUrl != null)
                    {
                        // The old address keeps its key in feedList with a null title. If the old
                        // address is null, the indexer throws ArgumentNullException, which is
                        // logged before the update goes on.
                        try{feedList[oldFeedUrl]    =   null;}
                        catch(Exception ex)
                        {
                            DebugLog.Instance.REPORT(ex);
                        }

                        if(newFeedUrl.Length <= 0)
                            ((XmlElement)curNodeXml).RemoveAttribute("feedUrl");
                        else
                        {
                            ((XmlElement)curNodeXml).SetAttribute("feedUrl", newFeedUrl);
                            try{feedList[newFeedUrl]    =   newNodeText;}
                            catch(Exception ex)
                            {
                                DebugLog.Instance.REPORT(ex);
                            }
                        }
                    }

                    if(newOPMLUrl != null)
                    {
                        ((XmlElement)curNodeXml).SetAttribute("opmlUrl", newOPMLUrl);
                    }

                    // I don't know why attributes are not sorted. But this might help
                    if(curNodeXml.Attributes["type"] != null)
                    {
                        // Removing and setting "type" again moves it to the end of the attribute
                        // list. ProcessXML recurses when it meets "type", so the text and feed
                        // address must come before it.
                        string  nodeType    =   curNodeXml.Attributes["type"].Value;

                        ((XmlElement)curNodeXml).RemoveAttribute("type");
                        ((XmlElement)curNodeXml).SetAttribute("type", nodeType);
                    }

                    // Save the document.
                    DebugLog.Instance.DEBUG2("Saving updated XML document... ");
                    feedsXMLDoc.Save(feedsFileName);
                }

                DebugLog.Instance.DEBUG2("Updating UI... ");
                if(newNodeText != null && treeNode.Text.CompareTo(newNodeText) != 0)
                    treeNode.Text           =   newNodeText;
                
                if(newFeedUrl != null)
                {
                    // If they removed the url, meaning node is only a folder node
                    if(newFeedUrl.Length <= 0)
                    {
                        ((TreeNodeTag)treeNode.Tag).nodeType  =   ((TreeNodeTag)treeNode.Tag).nodeType & ~nodeTypeEnum.feedNode;
                        ((TreeNodeTag)treeNode.Tag).feedUrl   =   null;
                    }
                    else
                    {
                        ((TreeNodeTag)treeNode.Tag).feedUrl   =   newFeedUrl;
                    }
                }
                if(newOPMLUrl != null)
                    ((TreeNodeTag)treeNode.Tag).opmlUrl   =   newOPMLUrl;

                ShowRSS(true);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Appends a feed element under the parent's XML element, creating a folder element under
        /// the document element if the parent has none. It marks the parent as a folder, saves the
        /// file, then adds the tree node and the feedList entry. Selecting the new node raises
        /// AfterSelect, which leads to the feed being shown.
        /// </summary>
        private void AddFeedNode(string nodeTitle, string feedUrl, TreeNode treeNode)
        {
            try
            {
                if(treeNode == null || treeNode.Text == null)
                    return;

                string        curNodename     =   treeNode.Text;

                LoadFeedXMLInDOM();

                // If I am adding to root node, 1) node is root, or 2) the text is rssconnect, then
                // document element should be used instead
                XmlNode     curXmlNode;
                if(treeNode == rootNode)
                    curXmlNode          =   feedsXMLDoc.DocumentElement;
                else
                    curXmlNode          =   GetFeedXmlNodeByName(curNodename);

                if(curXmlNode == null)
                {
                    DebugLog.Instance.REPORT("Creating new XML folder node " + curNodename);
                    curXmlNode              =   feedsXMLDoc.CreateElement("treenode");
                    ((XmlElement)curXmlNode).SetAttribute("text", curNodename);
                    ((XmlElement)curXmlNode).SetAttribute("type", "folder");
                    curXmlNode.InnerText    =   curNodename;
                    feedsXMLDoc.DocumentElement.AppendChild(curXmlNode);
                }

                XmlElement  singleNode      =   feedsXMLDoc.CreateElement("treenode");
                singleNode.SetAttribute("text", nodeTitle);
                singleNode.SetAttribute("feedUrl", feedUrl);

                curXmlNode.AppendChild(singleNode);
                ((XmlElement)curXmlNode).SetAttribute("type", "folder");

                // Save the document.
                feedsXMLDoc.Save(feedsFileName);
			
                TreeNode    newNode         =   new TreeNode();
                newNode.Tag                 =   new TreeNodeTag();
                ((TreeNodeTag)newNode.Tag).nodeType     =   nodeTypeEnum.feedNode;
                ((TreeNodeTag)newNode.Tag).feedUrl      =   feedUrl;
                newNode.Text                =   nodeTitle;
                treeNode.Nodes.Add(newNode);
                newNode.ImageIndex          =   (int)feedTreeImageEnum.feed;
                newNode.SelectedImageIndex  =   (int)feedTreeImageEnum.feed;

                try{feedList[feedUrl]    =   nodeTitle;}
                catch(Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
                tvFeeds.SelectedNode        =   newNode;
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

		/// <summary>
		/// Opens an address or local file path in the embedded browser and, when asked, copies it
		/// into the tree-info status panel.
		/// </summary>
		private void BrowseWebSite(string webSitUrl, bool showAddrOnStatusBar)
        {
			try
			{
				// need this to cancel any argument passed in the Navigate method
				// for some reason if just voud pass null to the navigate method
				// it throws an exception saying value null not handled
				Object	objUrlData		=	null;

				axFeedReaderWebBrowser.Navigate(webSitUrl, ref objUrlData, ref objUrlData, ref objUrlData, ref objUrlData);
			    
                if(showAddrOnStatusBar)
                    statusBarPanelTreeInfo.Text =   webSitUrl;
            }
			catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        // Go thru each node recursively and remove any feed urls from feedlist
        // this might help if the node is of folder type and contains large
        // number of urls as childs, doing an update every time is will be unnecessary
        // as we mostly need it when feed are only deleted
        private void CleanFeedListForNode(TreeNode treeNode)
        {
            try
            {
                foreach(TreeNode curNode in treeNode.Nodes)
                {
                    if(curNode != null && curNode.Tag != null && ((TreeNodeTag)curNode.Tag).feedUrl != null)
                    {
                        try{feedList.Remove(((TreeNodeTag)curNode.Tag).feedUrl);}
                        catch(Exception ex)
                        {
                            DebugLog.Instance.REPORT(ex);
                        }
                    }
                    if(curNode != null && curNode.Tag != null && (treeNode.Tag == null || (((TreeNodeTag)treeNode.Tag).nodeType &nodeTypeEnum.folderNode) == nodeTypeEnum.folderNode))
                    {
                        CleanFeedListForNode(curNode);
                    }
                }
            }
            catch(Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// URL-encodes the text, appends it to the engine's prefix and stores the menu text as the
        /// preferred engine. Example: "rss feeds" becomes "rss+feeds".
        /// </summary>
        private void BrowseSearchPage(string searchUrl, string searchText, string menuText)
        {
            try
            {
                // encode this searchText
                searchText          =   System.Web.HttpUtility.UrlEncode(searchText); // HttpUtility
                searchUrl           +=  searchText;

                // save this as user default
                AppOptions.Instance.SetOption("searchUsing", menuText);

                // open search url!
                BrowseWebSite(searchUrl, true);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        ///  Move a tree node to new location
        /// </summary>
        /// <param name="nodeToBeMoved"></param>
        /// <param name="DestinationNode"></param>
		private void MoveNode(TreeNode nodeToBeMoved, TreeNode DestinationNode)
        {
            try
            {
                string  dragNodename    =   nodeToBeMoved.Text;
                string  curNodename     =   DestinationNode.Text;

                DebugLog.Instance.DEBUG2("Moving " + dragNodename + " to " + curNodename);

                // Check that the node can be moved: not onto itself or one of its descendants.
                if((DestinationNode.FullPath + tvFeeds.PathSeparator).IndexOf(nodeToBeMoved.FullPath + tvFeeds.PathSeparator) >= 0)
                    return;
                // Check that the destination node is not already the parent.
                if(DestinationNode == nodeToBeMoved.Parent)
                    return;

                TreeNode    newNode;
                // Clone copies the node with its subtree and Tag, so removing the original and
                // adding the copy moves the whole branch.
                if(DestinationNode.TreeView == nodeToBeMoved.TreeView)
                {
                    // Clone the node being dragged.
                    newNode     =   (TreeNode)nodeToBeMoved.Clone();
                
                    // Remove the dragged node from the tree.
                    nodeToBeMoved.Remove();

                    // Add the dragged node to the destination node.
                    DestinationNode.Nodes.Add(newNode);

                    // The drop target now holds a child, so it gets the folder icon.
                    DestinationNode.ImageIndex          =   (int)feedTreeImageEnum.folder;
                    DestinationNode.SelectedImageIndex  =   (int)feedTreeImageEnum.folder;
                    tvFeeds.SelectedNode                =   newNode;
                }

                // now take care of XML - only for RSS feeds not WebSites feeds
                LoadFeedXMLInDOM();
                XmlNode nodeToBeMovedXml    =   GetFeedXmlNodeByName(dragNodename);
                if(nodeToBeMovedXml != null)
                {
                    XmlNode destinationNodeXml  =   GetFeedXmlNodeByName(curNodename);
                    // just want to make sure in this bracket why would it be null
                    if(destinationNodeXml != null)
                    {
                        // appending the node at the destination moves it away from its old place
                        destinationNodeXml.AppendChild(nodeToBeMovedXml);
                        ((XmlElement)destinationNodeXml).SetAttribute("type", "folder");

                        // Save the document.
                        feedsXMLDoc.Save(feedsFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        /// <summary>
        /// Toggles the menu check, shows or hides both trees, the splitter and the tab control
        /// together, and stores "1" or "0" for the next start.
        /// </summary>
        private void ShowHideTree()
        {
            try
            {
                menuViewFeedListTree.Checked    =   ! menuViewFeedListTree.Checked;
                tvFeeds.Visible                 =   menuViewFeedListTree.Checked;
                tvWebSites.Visible               =   menuViewFeedListTree.Checked;
                splitter1.Visible               =   menuViewFeedListTree.Checked;
                tabControlMain.Visible          =   menuViewFeedListTree.Checked;
                if(menuViewFeedListTree.Checked)
                    AppOptions.Instance.SetOption("showFeedTree", "1");
                else
                    AppOptions.Instance.SetOption("showFeedTree", "0");
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }
        
        /// <summary>
        /// Deletes the selected node or only its children, in the feeds file first and then in the
        /// tree. The root itself is protected, but its children can be cleared. The confirmation
        /// appears only when "confirmDelete" is "1". If the node has no XML element, the tree is
        /// left as it is.
        /// </summary>
        private void DeleteNode(bool deleteOnlyChildNodes)
        {
            try
            {            
                TreeNode    selectedTreeNode    =   tvFeeds.SelectedNode;
                if(!deleteOnlyChildNodes && rootNode == selectedTreeNode)
                    return;                // user can't delete root node

                if(selectedTreeNode != null)
                {
                    bool    hasConfirmed    =   true;

                    string  curNodename     =   selectedTreeNode.Text;

                    string  confirmMessage  =   "Are you sure you want to delete '" + curNodename + "'?";
                    if(selectedTreeNode.Nodes.Count > 0)
                    {
                        if(deleteOnlyChildNodes)
                            confirmMessage  =   "Are you sure you want to delete all child nodes of '" + curNodename + "' ?";
                        else
                            confirmMessage  =   "Are you sure you want to delete '" + curNodename + "' and all its child nodes?";
                    }

                    if(AppOptions.Instance.GetOption("confirmDelete").CompareTo("1") == 0)
                    {
                        if(MessageBox.Show(confirmMessage, "Confirm Delete", MessageBoxButtons.YesNo) == DialogResult.No)
                            hasConfirmed    =  false;
                    }

                    if(hasConfirmed)
                    {
                        DebugLog.Instance.DEBUG3("Deletion Confirmed.");

                        XmlNode curNodeXml  =   GetFeedXmlNodeByName(curNodename);
                        if(curNodeXml != null)
                        {
                            DebugLog.Instance.DEBUG2("Node found!");
                            if(deleteOnlyChildNodes)
                            {
                                // to update .NET we have to do it by hand
                                int     cnt     =   curNodeXml.ChildNodes.Count;
                                // The count is taken once and item 0 is removed on each pass.
                                // Example: three child nodes, including the text content written
                                // by AddFolderNode, give three removals.
                                for(int i = 0; i < cnt; i++)
                                {
                                    XmlNode childNode   =   curNodeXml.ChildNodes.Item(0);

                                    curNodeXml.RemoveChild(childNode);
                                }
                            }
                            else
                            {
                                // remove from XML
                                curNodeXml.RemoveAll(); // remove all attribute and child nodes
                                curNodeXml.ParentNode.RemoveChild(curNodeXml);
                            }
                            
                            DebugLog.Instance.DEBUG2("Saving the updated document...");
                            feedsXMLDoc.Save(feedsFileName);

                            // update the HashTable
                            if(selectedTreeNode != null && selectedTreeNode.Tag != null && ((TreeNodeTag)selectedTreeNode.Tag).feedUrl != null)
                            {
                                try{feedList.Remove(((TreeNodeTag)selectedTreeNode.Tag).feedUrl);}
                                catch(Exception ex)
                                {
                                    DebugLog.Instance.REPORT(ex);
                                }
                            }
                            // The descendants of a folder or of the untagged root are removed
                            // from feedList before the tree nodes disappear. After Remove the
                            // subtree could no longer be walked.
                            if(selectedTreeNode != null && (selectedTreeNode.Tag == null || (((TreeNodeTag)selectedTreeNode.Tag).nodeType &nodeTypeEnum.folderNode) == nodeTypeEnum.folderNode))
                            {
                                DebugLog.Instance.DEBUG3("Recursively cleaning up FeedList for folder " + curNodename);
                                CleanFeedListForNode(selectedTreeNode);
                            }

                            // now delete from tree
                            DebugLog.Instance.DEBUG2("Refreshing the tree...");
                            if(deleteOnlyChildNodes)
                                selectedTreeNode.Nodes.Clear();
                            else
                                selectedTreeNode.Remove();
                        }
                        else
                        {
                            DebugLog.Instance.DEBUG2("Node not found!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
                MessageBox.Show(ex.ToString(), "Error");
            }
        }

        /// <summary>
        /// Converts an OPML file into the feeds file's format and adds it under the selected node,
        /// both in the file and in the tree. The OPML is loaded without a resolver, transformed by
        /// OPMLToFeeds.xslt from the program folder into a memory stream, and parsed again. The
        /// file's base name is passed to the stylesheet as sourceFileName.
        /// </summary>
        public void ImportOPML(TreeNode treeNode, string opmlFile)
        {
            try
            {
                LoadFeedXMLInDOM();

                // take the opml file using XSLT and convert into feeds xml format
                XmlDocument curXDoc         =   new XmlDocument();
                curXDoc.XmlResolver         =   null;
                curXDoc.Load(opmlFile);

                System.Xml.Xsl.XslTransform     curXsl      =   new System.Xml.Xsl.XslTransform();

                curXsl.Load(Application.StartupPath + @"\" + @"OPMLToFeeds.xslt");
 
                MemoryStream    curOutputMemStream          =   new MemoryStream();

                // For eh.OPML, it's statistics:Last XSLT load time: 0.2350498 seconds
                // Using memory for XSLT output is faster.
                System.Xml.Xsl.XsltArgumentList argList                 =   new System.Xml.Xsl.XsltArgumentList();
                string  tmpOpmlFileName     =   Path.GetFileNameWithoutExtension(opmlFile);
                argList.AddParam("sourceFileName", "", tmpOpmlFileName );

                curXsl.Transform(curXDoc, argList, curOutputMemStream);
                curOutputMemStream.Position=0;
                
                // Remove <xsl:transform> tag and load again?
                curXDoc                     =   new XmlDocument();
                // THIS IS THE KEY!! This forces the XmlValidatingReader that there is no external DTD resource
                // http://support.microsoft.com/default.aspx?scid=kb;en-us;Q307551
                curXDoc.XmlResolver         =   null;
                curXDoc.Load(curOutputMemStream);

                TreeNode        curTreeNode =   tvFeeds.SelectedNode;
                XmlNode         selfNode    =   GetFeedXmlNodeByName(curTreeNode.Text);
                XmlNode         tmpDocElem;
                
				if(selfNode != null)
				{
					// ImportNode copies the converted root into the feeds document, which is
					// required before it can be appended there.
					tmpDocElem  =   selfNode.OwnerDocument.ImportNode(curXDoc.DocumentElement, true);
					selfNode.AppendChild(tmpDocElem);
                    
					// save the tree as XML
					feedsXMLDoc.Save(feedsFileName);
				}

                // Rewinds the stream that curXDoc.Load consumed so the same output can be read
                // again into the tree.
                curOutputMemStream.Position =   0;
                XmlTextReader   xmlImportedOPMLReader   =   null;

                // now load the imported data into the treeview
                try
                {
                    if(File.Exists(opmlFile))
                    {
                        // The reader shares the name table of the document parsed from the same
                        // stream.
                        xmlImportedOPMLReader       =   new XmlTextReader(curOutputMemStream, curXDoc.NameTable);
                        ProcessXML(xmlImportedOPMLReader, curTreeNode);
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Instance.REPORT(ex);
                }
                finally
                {
                    try{if(xmlImportedOPMLReader != null) xmlImportedOPMLReader.Close();}catch(Exception){};
                    try{if(curOutputMemStream != null) curOutputMemStream.Close();}catch(Exception){};
                }
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
                MessageBox.Show(ex.ToString(), Application.ProductName);
            }
        }
        #endregion Page Layout & Helper Methods
        
        #region Timer Callbacks

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer fires. If the flag was cleared in
        /// the meantime, nothing is shown. Invoke blocks until ShowRSS finishes on the window
        /// thread; false means a cached copy may be used, and ShowRSS clears the flag when it ends.
        /// </summary>
        private void TimerFeeds(object state)
        {
            try
            {
                // Hmmm. A lot of function calls forthe very simple thing I am doing. I put all this
                // inside this Timer method so that we can do fancy moves later, like slow down node querying
                // e.g. by 1 second on every specific folder
                // but we spare it for later phases as more proof of concepts the better for now.
                // ShowRSS works on the tree, status bar and browser, so it runs on the window's
                // own thread.
                if(threadSyncData.IsInThread)
                    Invoke(new Func<bool, bool>(ShowRSS), false);
            }
            catch (Exception ex)
            {
                DebugLog.Instance.REPORT(ex);
            }
        }

        #endregion Timer Callbacks

    }
}
