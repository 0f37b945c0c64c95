/*
 * Search dialog that collects text and an all-words or any-words choice. Go is enabled only for
 * non-whitespace text; clicking it copies the raw text and the radio choice into the public
 * searchText and searchType fields, sets DialogResult to OK and closes, so callers read those
 * fields after an OK result.
 */
namespace RSSConnect
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class frmSearch : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtSearch;
		private System.Windows.Forms.RadioButton radioAll;
		private System.Windows.Forms.RadioButton radioAny;
		private System.Windows.Forms.Button btnGo;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button btnCancel;
    /// <summary>
    /// Holds the text as typed, untrimmed, and is left unchanged if the dialog is cancelled.
    /// </summary>
    public string searchText = "";
    /// <summary>
    /// Default matches radioAll, which starts checked.
    /// </summary>
    public searchTypeEnum searchType = searchTypeEnum.allWords;
    
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Default Constructor
    /// </summary>
		public frmSearch()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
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
      this.label1 = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label2 = new System.Windows.Forms.Label();
      this.txtSearch = new System.Windows.Forms.TextBox();
      this.radioAll = new System.Windows.Forms.RadioButton();
      this.radioAny = new System.Windows.Forms.RadioButton();
      this.btnGo = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(92, 16);
      this.label1.TabIndex = 0;
      this.label1.Text = "Database Search";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Location = new System.Drawing.Point(102, 13);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(442, 4);
      this.groupBox1.TabIndex = 1;
      this.groupBox1.TabStop = false;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(16, 32);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(59, 16);
      this.label2.TabIndex = 2;
      this.label2.Text = "&Search for:";
      // 
      // txtSearch
      // 
      this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSearch.Location = new System.Drawing.Point(78, 28);
      this.txtSearch.Name = "txtSearch";
      this.txtSearch.Size = new System.Drawing.Size(290, 20);
      this.txtSearch.TabIndex = 3;
      this.txtSearch.Text = "";
      this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
      // 
      // radioAll
      // 
      this.radioAll.Checked = true;
      this.radioAll.Location = new System.Drawing.Point(80, 55);
      this.radioAll.Name = "radioAll";
      this.radioAll.Size = new System.Drawing.Size(288, 16);
      this.radioAll.TabIndex = 4;
      this.radioAll.TabStop = true;
      this.radioAll.Text = "&All of the words entered";
      // 
      // radioAny
      // 
      this.radioAny.Location = new System.Drawing.Point(80, 78);
      this.radioAny.Name = "radioAny";
      this.radioAny.Size = new System.Drawing.Size(288, 16);
      this.radioAny.TabIndex = 5;
      this.radioAny.Text = "A&ny of the words entered";
      // 
      // btnGo
      // 
      this.btnGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnGo.Enabled = false;
      this.btnGo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnGo.Location = new System.Drawing.Point(374, 27);
      this.btnGo.Name = "btnGo";
      this.btnGo.TabIndex = 6;
      this.btnGo.Text = "Go";
      this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
      // 
      // label3
      // 
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.label3.Location = new System.Drawing.Point(8, 107);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(536, 32);
      this.label3.TabIndex = 7;
      this.label3.Text = "For up-to-date search results make sure to refresh the RSSConnect database index" +
        " entries. Click on Tools | Options and navigate to Database | Indexing tab to re" +
        "fresh the database index.";
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(464, 27);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.TabIndex = 8;
      this.btnCancel.Text = "Cancel";
      // 
      // frmSearch
      // 
      this.AcceptButton = this.btnGo;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(552, 152);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.btnGo);
      this.Controls.Add(this.radioAny);
      this.Controls.Add(this.radioAll);
      this.Controls.Add(this.txtSearch);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.groupBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.MinimumSize = new System.Drawing.Size(560, 176);
      this.Name = "frmSearch";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Search";
      this.ResumeLayout(false);

    }
		#endregion

    private void txtSearch_TextChanged(object sender, System.EventArgs e)
    {
      // Trim makes text of only spaces count as empty, so "   " leaves Go disabled.
      btnGo.Enabled = txtSearch.Text.Trim().Length > 0;
    }

    private void btnGo_Click(object sender, System.EventArgs e)
    {
      searchText = txtSearch.Text;
      if(radioAll.Checked)
      {
        searchType = searchTypeEnum.allWords;
      }
      else
      {
        searchType = searchTypeEnum.anyWords;
      }
      // OK tells the caller that searchText and searchType are set.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }
  }
}
