/*
 * Shows a dialog that downloads a list of suggested feeds from a configured URL and lists, as
 * checkable rows, those whose URL is not already a key in the caller's feed table. When the form
 * loads, GetNewFeeds fetches and caches the XML through Utility and hands it to FillList, which
 * builds one row per new feed. Clicking Add fills the public newFeedsColl with a NewFeedInfo entry
 * for each checked row, taking its title, parent and URL columns, and then closes the dialog with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSXML2;
using System.Collections;

namespace RSSConnect
{
	/// <summary>
	/// Summary description for frmNewFeeds.
	/// </summary>
	public class frmNewFeeds : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cleared and refilled on each Add click, and empty until then.
		/// </summary>
		public System.Collections.ArrayList	newFeedsColl;
		/// <summary>
		/// Keyed by feed URL: any URL whose lookup gives a non-null value counts as already
		/// subscribed and is left out of the list.
		/// </summary>
		private System.Collections.Hashtable feedList;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ListView lvNewFeeds;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colDesc;
		private System.Windows.Forms.ColumnHeader colUrl;
		private System.Windows.Forms.ContextMenu lvContextMenu;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ColumnHeader colRecommendedParent;
		private System.Windows.Forms.MenuItem lvmSelectAll;
		private System.Windows.Forms.MenuItem lvmClearAll;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		public frmNewFeeds(System.Collections.Hashtable currentFeedList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			newFeedsColl = new ArrayList(100);
			feedList = currentFeedList;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnAdd = new System.Windows.Forms.Button();
			this.lvNewFeeds = new System.Windows.Forms.ListView();
			this.colTitle = new System.Windows.Forms.ColumnHeader();
			this.colDesc = new System.Windows.Forms.ColumnHeader();
			this.colRecommendedParent = new System.Windows.Forms.ColumnHeader();
			this.colUrl = new System.Windows.Forms.ColumnHeader();
			this.lvContextMenu = new System.Windows.Forms.ContextMenu();
			this.lvmSelectAll = new System.Windows.Forms.MenuItem();
			this.lvmClearAll = new System.Windows.Forms.MenuItem();
			this.btnClose = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnAdd.Enabled = false;
			this.btnAdd.Location = new System.Drawing.Point(352, 224);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "&Add";
			this.toolTip1.SetToolTip(this.btnAdd, "Click here to subscribe to selected feeds.");
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// lvNewFeeds
			// 
			this.lvNewFeeds.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.lvNewFeeds.CheckBoxes = true;
			this.lvNewFeeds.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.colTitle,
																						 this.colDesc,
																						 this.colRecommendedParent,
																						 this.colUrl});
			this.lvNewFeeds.ContextMenu = this.lvContextMenu;
			this.lvNewFeeds.FullRowSelect = true;
			this.lvNewFeeds.GridLines = true;
			this.lvNewFeeds.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvNewFeeds.HideSelection = false;
			this.lvNewFeeds.Location = new System.Drawing.Point(8, 8);
			this.lvNewFeeds.Name = "lvNewFeeds";
			this.lvNewFeeds.Size = new System.Drawing.Size(504, 208);
			this.lvNewFeeds.TabIndex = 2;
			this.lvNewFeeds.View = System.Windows.Forms.View.Details;
			this.lvNewFeeds.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvNewFeeds_ItemCheck);
			// 
			// colTitle
			// 
			this.colTitle.Text = "Title";
			this.colTitle.Width = 117;
			// 
			// colDesc
			// 
			this.colDesc.Text = "Description";
			this.colDesc.Width = 170;
			// 
			// colRecommendedParent
			// 
			this.colRecommendedParent.Text = "Parent Node";
			this.colRecommendedParent.Width = 101;
			// 
			// colUrl
			// 
			this.colUrl.Text = "Feed URL";
			this.colUrl.Width = 110;
			// 
			// lvContextMenu
			// 
			this.lvContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.lvmSelectAll,
																						  this.lvmClearAll});
			this.lvContextMenu.Popup += new System.EventHandler(this.lvContextMenu_Popup);
			// 
			// lvmSelectAll
			// 
			this.lvmSelectAll.Index = 0;
			this.lvmSelectAll.Text = "&Select All";
			this.lvmSelectAll.Click += new System.EventHandler(this.lvmSelectAll_Click);
			// 
			// lvmClearAll
			// 
			this.lvmClearAll.Index = 1;
			this.lvmClearAll.Text = "&Clear All";
			this.lvmClearAll.Click += new System.EventHandler(this.lvmClearAll_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(438, 224);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			// 
			// frmNewFeeds
			// 
			this.AcceptButton = this.btnAdd;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(520, 264);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lvNewFeeds);
			this.Controls.Add(this.btnAdd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(528, 288);
			this.Name = "frmNewFeeds";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New RSS Feeds";
			this.Load += new System.EventHandler(this.frmNewFeeds_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region ==== EVENT HANDLING METHODS =====
		private void frmNewFeeds_Load(object sender, System.EventArgs e)
		{
			// Refresh the list.
			GetNewFeeds();
		}

		private void lvmSelectAll_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem itm in lvNewFeeds.Items)
				itm.Checked = true;
		}

		private void lvmClearAll_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem itm in lvNewFeeds.Items)
				itm.Checked = false;
		}

		private void lvContextMenu_Popup(object sender, System.EventArgs e)
		{
			bool boolEnable = lvNewFeeds.Items.Count > 0;
			lvmClearAll.Enabled = boolEnable;
			lvmSelectAll.Enabled = boolEnable;
		}

		/// <summary>
		/// The finally block sets OK and closes the dialog whether or not the loop finished, so an
		/// exception leaves only the entries built before it.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Prepare to return all the selected feeds
				newFeedsColl.Clear();
				NewFeedInfo newFeed;
				foreach(ListViewItem itm in lvNewFeeds.CheckedItems)
				{
					newFeed = new NewFeedInfo();
					newFeed.feedTitle = itm.Text;
					// Sub-item 2 is the parent and 3 is the URL, matching the order FillList adds
					// them after the title.
					newFeed.feedUrl = itm.SubItems[3].Text;
					newFeed.parentFolderName = itm.SubItems[2].Text;
					newFeedsColl.Add(newFeed);
				}
				newFeedsColl.TrimToSize();
			}
			catch(Exception ex)
			{
				DebugLog.Instance.REPORT(ex);
			}
			finally
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void lvNewFeeds_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes, so CheckedItems still holds the old count:
			// unchecking one of two checked rows sees 2 and keeps Add enabled, while unchecking
			// the last one sees 1 and disables it.
			btnAdd.Enabled = (e.NewValue == CheckState.Checked || lvNewFeeds.CheckedItems.Count > 1);
		}
		#endregion ==== EVENT HANDLING METHODS =====

		#region ==== PRIVATE METHODS =====
		private void GetNewFeeds()
		{
			try
			{
				// EndUpdate in the finally block pairs with this, so the list redraws even when
				// the download throws.
				lvNewFeeds.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				Utility utility = new Utility();
				string newFeedsUrl = AppOptions.Instance.GetOption("newFeedsUrl");
				DebugLog.Instance.DEBUG2("Getting new feeds inforation from " + newFeedsUrl + "...");
				string cachedFile = utility.GetCacheFileNameFromUrl(newFeedsUrl);
				DOMDocument30Class newFeedsXML = utility.DownloadAndSave(newFeedsUrl, cachedFile, false);
				// A null document skips FillList, so the list stays empty without the placeholder
				// row.
				if (newFeedsXML != null) {
					FillList(newFeedsXML);
				}
			}
			catch(Exception ex)
			{
				DebugLog.Instance.REPORT(ex);
				// Restores the cursor before the modal error box so it doesn't show the wait
				// cursor.
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.ToString(), "Error");
			}
			finally
			{
				lvNewFeeds.EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}

		private void FillList(DOMDocument30Class newFeedsXMLDoc)
		{
			lvNewFeeds.Items.Clear();
			IXMLDOMNodeList oNodeList;
			IXMLDOMNode oNode;
			// nextNode walks the list in order, one node per loop pass. Each pass has its own try,
			// so a node missing its title, desc, parent or url attribute is logged and skipped
			// while the rest still load.
			oNodeList = newFeedsXMLDoc.selectNodes("/NewFeeds/add");
			int nLength = oNodeList.length;
			for (int i = 0; i < nLength; i ++)
			{
				try {
					oNode = oNodeList.nextNode();
					string url = oNode.attributes.getNamedItem("url").text;
					DebugLog.Instance.DEBUG2("Checking if " + url + " is already in the tree...");
					bool isInsideTheTree = false;
					// A failing lookup is logged and the feed is treated as new.
					try
					{
						isInsideTheTree = feedList[url] != null;
					}
					catch(Exception ex)
					{
						DebugLog.Instance.REPORT(ex);
					}
					if (!isInsideTheTree)
					{
						DebugLog.Instance.DEBUG2("Adding " + url + " to the list view...");
						ListViewItem itm = new ListViewItem( oNode.attributes.getNamedItem("title").text);
						itm.SubItems.Add(oNode.attributes.getNamedItem("desc").text);
						itm.SubItems.Add(oNode.attributes.getNamedItem("parent").text);
						itm.SubItems.Add(url);
						lvNewFeeds.Items.Add(itm);
					}
				}
				catch(Exception ex)
				{
					DebugLog.Instance.REPORT(ex);
				}
			}
			// With no new feeds, one message row fills a widened first column, the other columns
			// collapse to zero width, and disabling the list keeps that row from being checked and
			// returned by Add.
			if (lvNewFeeds.Items.Count <=0) {
				ListViewItem itm = new ListViewItem("No new feeds are available at this time. Please check back later.");
				lvNewFeeds.Items.Add(itm);
				lvNewFeeds.Columns[0].Width = 400;
				lvNewFeeds.Columns[1].Width = 0;
				lvNewFeeds.Columns[2].Width = 0;
				lvNewFeeds.Columns[3].Width = 0;
				lvNewFeeds.Enabled = false;
			}
		}
		#endregion
	}
}
