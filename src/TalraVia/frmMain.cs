/*
 * Windows Forms client for a bug tracking service, sharing one BugTrackingWse instance with both
 * embedded issue controls when the form loads. Selecting the first tab fetches a fresh blank
 * issue, and selecting the third reloads the quick report list. The second tab is filled only
 * through ShowIssue, which runs after a save, from the Show button, or on a report row
 * double-click. Reports are looked up by combo index in RepList, so the combo items and that array
 * must stay in the same order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TalraVia.Calsatia;

namespace TalraVia
{
	/// <summary>
	/// Main window of the bug tracking client.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{

		BugTrackingWse BTService;
		/// <summary>
		/// Kept in the same order as cboReports items, because the selection handler indexes this
		/// array with the combo's SelectedIndex.
		/// </summary>
		QuickReport[] RepList;
		private System.Windows.Forms.TabPage tabNew;
		private System.Windows.Forms.TabPage tabView;
		private System.Windows.Forms.TabPage tabQRep;
		private System.Windows.Forms.Button btnSaveNew;
		private System.Windows.Forms.Button btnSaveExisting;
		private System.Windows.Forms.Button btnShowIssue;
		private System.Windows.Forms.Label lblIssueNum;
		private System.Windows.Forms.TextBox txtIssueNum;
		private System.Windows.Forms.DataGrid dgrReport;
		private System.Windows.Forms.ComboBox cboReports;
		private System.Windows.Forms.TabControl TabControl1;
		private ctlIssueForm CtlIssueFormView;
		private ctlIssueForm CtlIssueFormNew;
		private System.Windows.Forms.Label lblRepDescription;

		private System.ComponentModel.Container components = null;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the designer controls exist before the
		/// service is stored.
		/// </summary>
		public frmMain(BugTrackingWse BTService) : this()
		{
			this.BTService = BTService;
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain(new BugTrackingWse()));
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Both controls need the service before ShowNewIssue. The initial tab 0 is set before
			// the SelectedIndexChanged handler is attached, so no event loads it.
			CtlIssueFormNew.BTService = BTService;
			CtlIssueFormView.BTService = BTService;
			ShowNewIssue();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.TabControl1 = new System.Windows.Forms.TabControl();
			this.tabNew = new System.Windows.Forms.TabPage();
			this.CtlIssueFormNew = new TalraVia.ctlIssueForm();
			this.btnSaveNew = new System.Windows.Forms.Button();
			this.tabView = new System.Windows.Forms.TabPage();
			this.CtlIssueFormView = new TalraVia.ctlIssueForm();
			this.btnShowIssue = new System.Windows.Forms.Button();
			this.lblIssueNum = new System.Windows.Forms.Label();
			this.txtIssueNum = new System.Windows.Forms.TextBox();
			this.btnSaveExisting = new System.Windows.Forms.Button();
			this.tabQRep = new System.Windows.Forms.TabPage();
			this.lblRepDescription = new System.Windows.Forms.Label();
			this.cboReports = new System.Windows.Forms.ComboBox();
			this.dgrReport = new System.Windows.Forms.DataGrid();
			this.TabControl1.SuspendLayout();
			this.tabNew.SuspendLayout();
			this.tabView.SuspendLayout();
			this.tabQRep.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgrReport)).BeginInit();
			this.SuspendLayout();
			// 
			// TabControl1
			// 
			this.TabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabNew,
																					  this.tabView,
																					  this.tabQRep});
			this.TabControl1.HotTrack = true;
			this.TabControl1.Location = new System.Drawing.Point(8, 16);
			this.TabControl1.Name = "TabControl1";
			this.TabControl1.SelectedIndex = 0;
			this.TabControl1.Size = new System.Drawing.Size(472, 312);
			this.TabControl1.TabIndex = 7;
			this.TabControl1.SelectedIndexChanged += new System.EventHandler(this.TabControl1_SelectedIndexChanged);
			// 
			// tabNew
			// 
			this.tabNew.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.CtlIssueFormNew,
																				 this.btnSaveNew});
			this.tabNew.Location = new System.Drawing.Point(4, 22);
			this.tabNew.Name = "tabNew";
			this.tabNew.Size = new System.Drawing.Size(464, 286);
			this.tabNew.TabIndex = 0;
			this.tabNew.Text = "New Issue";
			// 
			// CtlIssueFormNew
			// 
			this.CtlIssueFormNew.Location = new System.Drawing.Point(16, 40);
			this.CtlIssueFormNew.Name = "CtlIssueFormNew";
			this.CtlIssueFormNew.Size = new System.Drawing.Size(440, 200);
			this.CtlIssueFormNew.TabIndex = 7;
			// 
			// btnSaveNew
			// 
			this.btnSaveNew.Location = new System.Drawing.Point(376, 256);
			this.btnSaveNew.Name = "btnSaveNew";
			this.btnSaveNew.Size = new System.Drawing.Size(80, 24);
			this.btnSaveNew.TabIndex = 6;
			this.btnSaveNew.Text = "Save";
			this.btnSaveNew.Click += new System.EventHandler(this.btnSaveNew_Click);
			// 
			// tabView
			// 
			this.tabView.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.CtlIssueFormView,
																				  this.btnShowIssue,
																				  this.lblIssueNum,
																				  this.txtIssueNum,
																				  this.btnSaveExisting});
			this.tabView.Location = new System.Drawing.Point(4, 22);
			this.tabView.Name = "tabView";
			this.tabView.Size = new System.Drawing.Size(464, 286);
			this.tabView.TabIndex = 1;
			this.tabView.Text = "View Issue";
			// 
			// CtlIssueFormView
			// 
			this.CtlIssueFormView.Location = new System.Drawing.Point(16, 40);
			this.CtlIssueFormView.Name = "CtlIssueFormView";
			this.CtlIssueFormView.Size = new System.Drawing.Size(440, 200);
			this.CtlIssueFormView.TabIndex = 12;
			this.CtlIssueFormView.Visible = false;
			// 
			// btnShowIssue
			// 
			this.btnShowIssue.Location = new System.Drawing.Point(400, 8);
			this.btnShowIssue.Name = "btnShowIssue";
			this.btnShowIssue.Size = new System.Drawing.Size(56, 24);
			this.btnShowIssue.TabIndex = 11;
			this.btnShowIssue.Text = "Show";
			this.btnShowIssue.Click += new System.EventHandler(this.btnShowIssue_Click);
			// 
			// lblIssueNum
			// 
			this.lblIssueNum.Location = new System.Drawing.Point(240, 8);
			this.lblIssueNum.Name = "lblIssueNum";
			this.lblIssueNum.Size = new System.Drawing.Size(80, 23);
			this.lblIssueNum.TabIndex = 10;
			this.lblIssueNum.Text = "Issue Number";
			// 
			// txtIssueNum
			// 
			this.txtIssueNum.Location = new System.Drawing.Point(320, 8);
			this.txtIssueNum.Name = "txtIssueNum";
			this.txtIssueNum.Size = new System.Drawing.Size(72, 20);
			this.txtIssueNum.TabIndex = 9;
			this.txtIssueNum.Text = "";
			// 
			// btnSaveExisting
			// 
			this.btnSaveExisting.Location = new System.Drawing.Point(376, 256);
			this.btnSaveExisting.Name = "btnSaveExisting";
			this.btnSaveExisting.Size = new System.Drawing.Size(80, 24);
			this.btnSaveExisting.TabIndex = 8;
			this.btnSaveExisting.Text = "Save";
			this.btnSaveExisting.Visible = false;
			this.btnSaveExisting.Click += new System.EventHandler(this.btnSaveExisting_Click);
			// 
			// tabQRep
			// 
			this.tabQRep.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.lblRepDescription,
																				  this.cboReports,
																				  this.dgrReport});
			this.tabQRep.Location = new System.Drawing.Point(4, 22);
			this.tabQRep.Name = "tabQRep";
			this.tabQRep.Size = new System.Drawing.Size(464, 286);
			this.tabQRep.TabIndex = 2;
			this.tabQRep.Text = "Quick Report";
			// 
			// lblRepDescription
			// 
			this.lblRepDescription.Location = new System.Drawing.Point(8, 8);
			this.lblRepDescription.Name = "lblRepDescription";
			this.lblRepDescription.Size = new System.Drawing.Size(296, 16);
			this.lblRepDescription.TabIndex = 2;
			// 
			// cboReports
			// 
			this.cboReports.DisplayMember = "text";
			this.cboReports.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboReports.Location = new System.Drawing.Point(312, 5);
			this.cboReports.Name = "cboReports";
			this.cboReports.Size = new System.Drawing.Size(144, 21);
			this.cboReports.TabIndex = 1;
			this.cboReports.ValueMember = "Value";
			this.cboReports.SelectedIndexChanged += new System.EventHandler(this.cboReports_SelectedIndexChanged);
			// 
			// dgrReport
			// 
			this.dgrReport.CaptionVisible = false;
			this.dgrReport.DataMember = "";
			this.dgrReport.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgrReport.Location = new System.Drawing.Point(8, 32);
			this.dgrReport.Name = "dgrReport";
			this.dgrReport.ReadOnly = true;
			this.dgrReport.Size = new System.Drawing.Size(448, 240);
			this.dgrReport.TabIndex = 0;
			this.dgrReport.DoubleClick += new System.EventHandler(this.dgrReport_DoubleClick);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 342);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.TabControl1});
			this.Name = "frmMain";
			this.Text = "Calsatia Client";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.TabControl1.ResumeLayout(false);
			this.tabNew.ResumeLayout(false);
			this.tabView.ResumeLayout(false);
			this.tabQRep.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgrReport)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void TabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The View Issue tab (index 1) has no case, so it keeps whatever ShowIssue last
			// displayed.
			switch( TabControl1.SelectedIndex )
			{
				case 0:		// New Issue Tab
					ShowNewIssue();
					break;

				case 2:		// Reports List Tab
					ShowReportsList();
					break;
			}
		}

		private void ShowNewIssue()
		{
			BugTrackingIssue LogIssue = BTService.GetNewIssue();
			CtlIssueFormNew.ShowIssue(LogIssue);
			// The Save button is disabled when the service marks the issue read-only.
			btnSaveNew.Enabled = !LogIssue.IsReadOnly;
		}

		private void ShowIssue(int IssueNumber)
		{
			BugTrackingIssue LogIssue = BTService.GetIssueByNum(IssueNumber);
			// A null result means the number is unknown. The view control and its Save button then
			// stay as they were, hidden until the first successful lookup.
			if( LogIssue!=null )
			{
				CtlIssueFormView.Visible = true;
				btnSaveExisting.Visible = true;
				CtlIssueFormView.ShowIssue(LogIssue);
				btnSaveExisting.Enabled = !LogIssue.IsReadOnly;
				// Rewriting the box keeps it in step when the issue came from a save or a report
				// double-click.
				txtIssueNum.Text = IssueNumber.ToString();
			}
			else
				MessageBox.Show("Issue #" + IssueNumber + " does not exist");
		}

		private void ShowReportsList()
		{
			// Clearing first stops entries from being duplicated each time the tab is reselected.
			cboReports.Items.Clear();
			RepList = BTService.GetQuickReportsList();
			foreach( QuickReport QRep in RepList )
				cboReports.Items.Add(new ListBoxItem(QRep.Name, QRep.ID.ToString()));
		}

		private void btnSaveNew_Click(object sender, System.EventArgs e)
		{
			BugTrackingIssue LogIssue = CtlIssueFormNew.Save();
			// ShowIssue fills the view before the tab switches, since switching to index 1
			// triggers no reload.
			ShowIssue(LogIssue.IssueNumber);
			TabControl1.SelectedIndex = 1;
		}

		private void cboReports_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( cboReports.SelectedIndex<0 )
				return;
			// The combo position maps straight into RepList, so the third item reads RepList[2].
			lblRepDescription.Text = RepList[cboReports.SelectedIndex].Description;
			// Only the first table of the returned DataSet is bound to the grid.
			dgrReport.DataSource = BTService.ExecuteQuickReport(RepList[cboReports.SelectedIndex].ID).Tables[0];
		}

		private void btnShowIssue_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Empty or non-numeric text such as "12a" makes int.Parse throw FormatException,
				// which the catch reports.
				ShowIssue(int.Parse(txtIssueNum.Text));
			}
			catch(FormatException)
			{
				MessageBox.Show("Please type a valid issue number");
			}
		
		}

		private void btnSaveExisting_Click(object sender, System.EventArgs e)
		{
			BugTrackingIssue LogIssue = CtlIssueFormView.Save();
			ShowIssue(LogIssue.IssueNumber);
		}

		private void dgrReport_DoubleClick(object sender, System.EventArgs e)
		{
			DataTable ReportTable = dgrReport.DataSource as DataTable;
			// Returns without action when no table is bound or the current row index is outside
			// the table's rows.
			if( ReportTable==null || dgrReport.CurrentRowIndex<0 || dgrReport.CurrentRowIndex>=ReportTable.Rows.Count )
				return;
			// The report must have an "Issue Number" column holding int values for this unboxing
			// cast to succeed.
			int IssueNumber = (int) ReportTable.Rows[dgrReport.CurrentRowIndex]["Issue Number"];
			ShowIssue(IssueNumber);
			TabControl1.SelectedIndex = 1;
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Application.Exit();
		}


	}


	/// <summary>
	/// Holds a display text and a string value; ShowReportsList stores the report name and ID in
	/// it.
	/// </summary>
	public class ListBoxItem
	{
		private string _text;
		private string _value;

		public ListBoxItem(string Text, string Value)
		{
			_text = Text;
			_value = Value;
		}

		public string Text
		{
			get {return _text;}
			set {_text = value;}
		}

		public string Value
		{
			get {return _value;}
			set {_value = value;}
		}

	}

}
