/*
 * Lets the user pick a backup XML file, loads it into a DataTable through xmlstuff and lists entry
 * counts and short previews, then passes that table and the chosen options to Exports to write
 * plain text, CSV or ExportMT output. btnFile_Click fills the shared state (stuff, totals,
 * publics, privates, backDate), and the three export handlers only read it. The export buttons sit
 * inside grpStuff, which stays hidden until a load succeeds, so exports cannot run before a table
 * exists. Close solution empties the table and brings back the file chooser, and the Options menu
 * sets the encoding that every later export uses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;

namespace ljbackuptk
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.OpenFileDialog opXMLFile;
		private System.Windows.Forms.Button btnFile;
		/// <summary>
		/// Loaded entries table. It is null until the first load. It can also hold a rejected table
		/// after a failed load, but the export group stays hidden in that case.
		/// </summary>
		private System.Data.DataTable stuff;
		/// <summary>
		/// Entry counts and the backup date are worked out once per load and passed only to
		/// ExportPlainText.
		/// </summary>
		private int totals;
		private int publics;
		private int privates;
		private System.DateTime backDate;
		private System.Windows.Forms.Label lblChooseFile;
		private System.Windows.Forms.ListBox lstStats;
		private System.Windows.Forms.GroupBox grpStuff;
		private System.Windows.Forms.Button btnMTExport;
		private System.Windows.Forms.Button btnCSVExport;
		private System.Windows.Forms.Button btnPlainExport;
		/// <summary>
		/// Checked by default, so private entries are exported unless the user clears the box.
		/// </summary>
		private System.Windows.Forms.CheckBox expPrivate;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// The handlers read these options by position (0 Item ID, 1 Current Music, 2 Current Mood,
		/// 3 Item Security), so reordering the items changes which Exports flag each box sets.
		/// </summary>
		private System.Windows.Forms.CheckedListBox chkOptionals;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusText;
		private System.Windows.Forms.SaveFileDialog svFile;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpLJHelp;
		private System.Windows.Forms.MenuItem mnuHelpMTHowto;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnuFileCS;
		private System.Windows.Forms.MenuItem mnuHelpPMHowto;
		private System.Windows.Forms.MenuItem mnuHelpWPHowto;
		private System.Windows.Forms.MenuItem mnuHelpDrupalHowto;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnuOpts;
		private System.Windows.Forms.MenuItem mnuOptsEnc;
		private System.Windows.Forms.MenuItem mnuOptsEncASCII;
		private System.Windows.Forms.MenuItem mnuOptsEncEndian;
		private System.Windows.Forms.MenuItem mnuOptsEncUnicode;
		private System.Windows.Forms.MenuItem mnuOptsEncUTF7;
		private System.Windows.Forms.MenuItem mnuOptsEncUTF8;
		/// <summary>
		/// Starts as UTF-8 to match the UTF-8 menu item, which the designer also marks as checked.
		/// switchEncoding replaces it, and each export reads it when its button is clicked.
		/// </summary>
		private System.Text.Encoding defEncoding = System.Text.Encoding.UTF8;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm()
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
			// Standard designer pattern: managed components are released only on an explicit
			// Dispose, not from the finalizer.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.lblChooseFile = new System.Windows.Forms.Label();
			this.opXMLFile = new System.Windows.Forms.OpenFileDialog();
			this.btnFile = new System.Windows.Forms.Button();
			this.lstStats = new System.Windows.Forms.ListBox();
			this.grpStuff = new System.Windows.Forms.GroupBox();
			this.chkOptionals = new System.Windows.Forms.CheckedListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.expPrivate = new System.Windows.Forms.CheckBox();
			this.btnPlainExport = new System.Windows.Forms.Button();
			this.btnCSVExport = new System.Windows.Forms.Button();
			this.btnMTExport = new System.Windows.Forms.Button();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusText = new System.Windows.Forms.StatusBarPanel();
			this.svFile = new System.Windows.Forms.SaveFileDialog();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileCS = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.mnuOpts = new System.Windows.Forms.MenuItem();
			this.mnuOptsEnc = new System.Windows.Forms.MenuItem();
			this.mnuOptsEncASCII = new System.Windows.Forms.MenuItem();
			this.mnuOptsEncEndian = new System.Windows.Forms.MenuItem();
			this.mnuOptsEncUnicode = new System.Windows.Forms.MenuItem();
			this.mnuOptsEncUTF7 = new System.Windows.Forms.MenuItem();
			this.mnuOptsEncUTF8 = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpLJHelp = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnuHelpMTHowto = new System.Windows.Forms.MenuItem();
			this.mnuHelpPMHowto = new System.Windows.Forms.MenuItem();
			this.mnuHelpWPHowto = new System.Windows.Forms.MenuItem();
			this.mnuHelpDrupalHowto = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.grpStuff.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusText)).BeginInit();
			this.SuspendLayout();
			// 
			// lblChooseFile
			// 
			this.lblChooseFile.AutoSize = true;
			this.lblChooseFile.Location = new System.Drawing.Point(32, 42);
			this.lblChooseFile.Name = "lblChooseFile";
			this.lblChooseFile.Size = new System.Drawing.Size(157, 16);
			this.lblChooseFile.TabIndex = 0;
			this.lblChooseFile.Text = "Choose your Backup XML File";
			// 
			// opXMLFile
			// 
			this.opXMLFile.Filter = "LJ XML Backup FIles (*.xml;*.lj)|*.xml;*.lj|All Files (*.*)|*.*";
			// 
			// btnFile
			// 
			this.btnFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFile.Location = new System.Drawing.Point(184, 40);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(34, 19);
			this.btnFile.TabIndex = 1;
			this.btnFile.Text = "...";
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// lstStats
			// 
			this.lstStats.BackColor = System.Drawing.SystemColors.Control;
			this.lstStats.Location = new System.Drawing.Point(8, 16);
			this.lstStats.Name = "lstStats";
			this.lstStats.Size = new System.Drawing.Size(448, 82);
			this.lstStats.TabIndex = 0;
			this.lstStats.Visible = false;
			// 
			// grpStuff
			// 
			this.grpStuff.Controls.Add(this.chkOptionals);
			this.grpStuff.Controls.Add(this.label1);
			this.grpStuff.Controls.Add(this.expPrivate);
			this.grpStuff.Controls.Add(this.btnPlainExport);
			this.grpStuff.Controls.Add(this.btnCSVExport);
			this.grpStuff.Controls.Add(this.btnMTExport);
			this.grpStuff.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpStuff.Location = new System.Drawing.Point(8, 112);
			this.grpStuff.Name = "grpStuff";
			this.grpStuff.Size = new System.Drawing.Size(448, 144);
			this.grpStuff.TabIndex = 3;
			this.grpStuff.TabStop = false;
			this.grpStuff.Text = "The Fun Part is Over. Now what?";
			this.grpStuff.Visible = false;
			// 
			// chkOptionals
			// 
			this.chkOptionals.BackColor = System.Drawing.SystemColors.Control;
			this.chkOptionals.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chkOptionals.Items.AddRange(new object[] {
															  "Item ID",
															  "Current Music",
															  "Current Mood",
															  "Item Security"});
			this.chkOptionals.Location = new System.Drawing.Point(234, 32);
			this.chkOptionals.Name = "chkOptionals";
			this.chkOptionals.Size = new System.Drawing.Size(184, 60);
			this.chkOptionals.TabIndex = 6;
			this.chkOptionals.ThreeDCheckBoxes = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(232, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(151, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Choose Optional Export Data";
			// 
			// expPrivate
			// 
			this.expPrivate.Checked = true;
			this.expPrivate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.expPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.expPrivate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.expPrivate.Location = new System.Drawing.Point(235, 104);
			this.expPrivate.Name = "expPrivate";
			this.expPrivate.Size = new System.Drawing.Size(136, 16);
			this.expPrivate.TabIndex = 4;
			this.expPrivate.Text = "Export Private Entries?";
			// 
			// btnPlainExport
			// 
			this.btnPlainExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnPlainExport.Location = new System.Drawing.Point(16, 64);
			this.btnPlainExport.Name = "btnPlainExport";
			this.btnPlainExport.Size = new System.Drawing.Size(168, 24);
			this.btnPlainExport.TabIndex = 2;
			this.btnPlainExport.Text = "Export to Plain Text";
			this.btnPlainExport.Click += new System.EventHandler(this.btnPlainExport_Click);
			// 
			// btnCSVExport
			// 
			this.btnCSVExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCSVExport.Location = new System.Drawing.Point(16, 96);
			this.btnCSVExport.Name = "btnCSVExport";
			this.btnCSVExport.Size = new System.Drawing.Size(168, 24);
			this.btnCSVExport.TabIndex = 1;
			this.btnCSVExport.Text = "Export to CSV";
			this.btnCSVExport.Click += new System.EventHandler(this.btnCSVExport_Click);
			// 
			// btnMTExport
			// 
			this.btnMTExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnMTExport.Location = new System.Drawing.Point(16, 32);
			this.btnMTExport.Name = "btnMTExport";
			this.btnMTExport.Size = new System.Drawing.Size(168, 24);
			this.btnMTExport.TabIndex = 0;
			this.btnMTExport.Text = "Export to Movable Type";
			this.btnMTExport.Click += new System.EventHandler(this.btnMTExport_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 269);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusText});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(464, 22);
			this.statusBar1.TabIndex = 4;
			// 
			// statusText
			// 
			this.statusText.Text = "Ready";
			this.statusText.Width = 300;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.mnuOpts,
																					  this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFileCS,
																					this.menuItem3,
																					this.mnuFileExit});
			this.mnuFile.Text = "File";
			// 
			// mnuFileCS
			// 
			this.mnuFileCS.Enabled = false;
			this.mnuFileCS.Index = 0;
			this.mnuFileCS.Text = "Close solution";
			this.mnuFileCS.Click += new System.EventHandler(this.mnuFileCS_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 2;
			this.mnuFileExit.Text = "Exit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// mnuOpts
			// 
			this.mnuOpts.Index = 1;
			this.mnuOpts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuOptsEnc});
			this.mnuOpts.Text = "Options";
			// 
			// mnuOptsEnc
			// 
			this.mnuOptsEnc.Index = 0;
			this.mnuOptsEnc.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuOptsEncASCII,
																					   this.mnuOptsEncEndian,
																					   this.mnuOptsEncUnicode,
																					   this.mnuOptsEncUTF7,
																					   this.mnuOptsEncUTF8});
			this.mnuOptsEnc.Text = "Encoding";
			// 
			// mnuOptsEncASCII
			// 
			this.mnuOptsEncASCII.Index = 0;
			this.mnuOptsEncASCII.Text = "ASCII";
			this.mnuOptsEncASCII.Click += new System.EventHandler(this.mnuOptsEncASCII_Click);
			// 
			// mnuOptsEncEndian
			// 
			this.mnuOptsEncEndian.Index = 1;
			this.mnuOptsEncEndian.Text = "Big Endian Unicode";
			this.mnuOptsEncEndian.Click += new System.EventHandler(this.mnuOptsEncEndian_Click);
			// 
			// mnuOptsEncUnicode
			// 
			this.mnuOptsEncUnicode.Index = 2;
			this.mnuOptsEncUnicode.Text = "Unicode";
			this.mnuOptsEncUnicode.Click += new System.EventHandler(this.mnuOptsEncUnicode_Click);
			// 
			// mnuOptsEncUTF7
			// 
			this.mnuOptsEncUTF7.Index = 3;
			this.mnuOptsEncUTF7.Text = "UTF-7";
			this.mnuOptsEncUTF7.Click += new System.EventHandler(this.mnuOptsEncUTF7_Click);
			// 
			// mnuOptsEncUTF8
			// 
			this.mnuOptsEncUTF8.Checked = true;
			this.mnuOptsEncUTF8.Index = 4;
			this.mnuOptsEncUTF8.Text = "UTF-8";
			this.mnuOptsEncUTF8.Click += new System.EventHandler(this.mnuOptsEncUTF8_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpLJHelp,
																					this.menuItem6,
																					this.mnuHelpMTHowto,
																					this.mnuHelpPMHowto,
																					this.mnuHelpWPHowto,
																					this.mnuHelpDrupalHowto,
																					this.menuItem5,
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "Help";
			// 
			// mnuHelpLJHelp
			// 
			this.mnuHelpLJHelp.Index = 0;
			this.mnuHelpLJHelp.Text = "LiveJournal Export Help";
			this.mnuHelpLJHelp.Click += new System.EventHandler(this.mnuHelpLJHelp_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// mnuHelpMTHowto
			// 
			this.mnuHelpMTHowto.Index = 2;
			this.mnuHelpMTHowto.Text = "Movable Type How-To";
			this.mnuHelpMTHowto.Click += new System.EventHandler(this.mnuHelpMTHowto_Click);
			// 
			// mnuHelpPMHowto
			// 
			this.mnuHelpPMHowto.Index = 3;
			this.mnuHelpPMHowto.Text = "pMachine How-To";
			this.mnuHelpPMHowto.Click += new System.EventHandler(this.mnuHelpPMHowto_Click);
			// 
			// mnuHelpWPHowto
			// 
			this.mnuHelpWPHowto.Index = 4;
			this.mnuHelpWPHowto.Text = "WordPress How-To";
			this.mnuHelpWPHowto.Click += new System.EventHandler(this.mnuHelpWPHowto_Click);
			// 
			// mnuHelpDrupalHowto
			// 
			this.mnuHelpDrupalHowto.Index = 5;
			this.mnuHelpDrupalHowto.Text = "Drupal How-To";
			this.mnuHelpDrupalHowto.Click += new System.EventHandler(this.mnuHelpDrupalHowto_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 6;
			this.menuItem5.Text = "-";
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 7;
			this.mnuHelpAbout.Text = "About";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 291);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.grpStuff);
			this.Controls.Add(this.lstStats);
			this.Controls.Add(this.btnFile);
			this.Controls.Add(this.lblChooseFile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LiveJournal Backup Toolkit";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.grpStuff.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusText)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Visual styles must be enabled before any control is created, which is why this runs
			// before the form is constructed.
			Application.EnableVisualStyles();
			Application.DoEvents();
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Maps 1–12 to English month names and returns "ERR" for anything else, such as 0 or 13.
		/// Its only caller passes DateTime.Month, which is always 1–12.
		/// </summary>
		public static String PutMonth(int mthid) {
			/* This function converts a month ID to a string, such as
				  1 => "January"
				  2 => "February"
				  ...
			    */
			if (mthid == 1) return "January";
			if (mthid == 2) return "February";
			if (mthid == 3) return "March";
			if (mthid == 4) return "April";
			if (mthid == 5) return "May";
			if (mthid == 6) return "June";
			if (mthid == 7) return "July";
			if (mthid == 8) return "August";
			if (mthid == 9) return "September";
			if (mthid == 10) return "October";
			if (mthid == 11) return "November";
			if (mthid == 12) return "December";
			return "ERR";
		}

		/// <summary>
		/// Writes to the single status bar panel. The handlers call this at each stage so the user
		/// sees the current step.
		/// </summary>
		private void ChgStatus(String newstat) {
			// Hate writing this exact code all the time!
			statusText.Text = newstat;
		}

		/// <summary>
		/// Loads and checks the file inside the try, then fills the stats list and shows the export
		/// controls only if no exception was raised.
		/// </summary>
		private void btnFile_Click(object sender, System.EventArgs e)
		{
			bool goForward = true;
			if (opXMLFile.ShowDialog() == DialogResult.OK)
			{
				this.ChgStatus("Parsing...");
				try
				{
					xmlstuff xmlFile = new xmlstuff();
					xmlFile.XmlFile = opXMLFile.FileName;
					// stuff is assigned before the checks below, so a table that fails them is
					// kept in the field but never shown or exported.
					stuff = xmlFile.ReturnDataSet();
					// Another XML file can yield a table, but not one with the entries' columns. A
					// table with no entries has no first row to date the backup by.
					foreach (String col in new String[] {"eventtime", "subject", "event", "security"})
						if (!stuff.Columns.Contains(col)) throw new ArgumentException(col);
					// Both checks throw so that the bare catch below treats a wrong file and an
					// empty backup the same way.
					if (stuff.Rows.Count == 0) throw new ArgumentException("entry");
				}
				catch
				{
					// this catches errors when attempting to parse the LJ XML
					// this is because the user might choose a non-LJ XML file,
					// such as one from pMachine or Mecha.
					MessageBox.Show("There was an error! Are you sure you chose a proper LiveJournal Exported XML file?");
					// Skips the display step, so the chooser stays visible and the user can pick
					// another file.
					goForward = false;
					this.ChgStatus("Ready");
				}

				if (goForward)
				{
					DataRow[] found;				
					btnFile.Visible = false;
					lblChooseFile.Visible = false;
					lstStats.Visible = true;
					lstStats.Items.Add("Parsing " + opXMLFile.FileName + "...");
					totals = stuff.Rows.Count;
					lstStats.Items.Add(totals.ToString() + " entries found.");
					// Only the length of the result is used, so the sort argument does not affect
					// the count. Rows whose security is neither 'public' nor 'private' count only
					// toward totals.
					found = stuff.Select("security = 'public'", "security ASC");
					publics = found.Length;
					lstStats.Items.Add(publics.ToString() + " public entries found.");
					found = stuff.Select("security = 'private'", "security ASC");
					privates = found.Length;
					lstStats.Items.Add(privates.ToString() + " private entries found.");
					// The backup is dated from the first row alone. For example, an eventtime of
					// 2004-03-15 10:00 gives "March 2004" on the next line.
					backDate = System.DateTime.Parse(stuff.Rows[0]["eventtime"].ToString());
					lstStats.Items.Add("Backup file is dated: " + PutMonth(backDate.Month) + " " + backDate.Year.ToString());
					lstStats.Items.Add("Scroll down here for a glimpse of your entries!");
					lstStats.Items.Add("+ means Public. - means Private.");
					String preview = "";
					String thisEvent = "";
					String thisSubject = "";
					foreach (DataRow row in stuff.Rows) 
					{
						// Fills the preview list with one line per entry, in table order, after
						// the header lines above.
						thisSubject = row["subject"].ToString();
						thisEvent = row["event"].ToString();
						// An empty subject is shown as "(nil)" so the preview line still has a
						// visible subject.
						if (thisSubject == "")  
							thisSubject = "(nil)";
						// Long bodies are cut to 50 characters plus "...". An 80-character event
						// shows its first 50 characters and then the dots, while one of exactly 50
						// characters is shown whole.
						if (thisEvent.Length > 50) 
							preview = thisEvent.Substring(0, 50) + "...";
						else  
							preview = thisEvent;
						// Only the exact value "public" gets "+". Every other security value,
						// including unexpected ones, is marked "-".
						if (row["security"].ToString() == "public")
							lstStats.Items.Add("+ Subject: " + thisSubject + " (" + 
								preview + ")");
						else
							lstStats.Items.Add("- Subject: " + thisSubject + " (" + 
								preview + ")");
					}
					grpStuff.Visible = true; 
					mnuFileCS.Enabled = true;
					// Selects and focuses the first line ("Parsing ...") so the list can be
					// scrolled with the keyboard at once.
					lstStats.SelectedIndex = 0;
					lstStats.Select();
					this.ChgStatus("Ready");
				}
			}
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Stretches the status panel to the form width. Current Music and Current Mood are
			// pre-checked, while Item ID and Item Security start unchecked.
			statusText.Width = this.Width - 1;
			chkOptionals.SetItemChecked(1, true);
			chkOptionals.SetItemChecked(2, true);
			lstStats.Focus();
		}

		/// <summary>
		/// A new Exports object is set up on every click, so changes to the checkboxes or the
		/// encoding between exports are applied. Unlike the other formats, this one also receives
		/// the counts and date from the last load.
		/// </summary>
		private void btnPlainExport_Click(object sender, System.EventArgs e) {
			svFile.Filter="Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
			this.ChgStatus("Choose destination...");
			if (svFile.ShowDialog() == DialogResult.OK) {
				this.ChgStatus("Exporting to Plain Text...");
				Exports export = new Exports();
				export.ExportPrivate = expPrivate.Checked;
				export.Encoder = defEncoding;
				if (chkOptionals.GetItemChecked(0))
					export.ExportItemID = true;
				if (chkOptionals.GetItemChecked(1))
					export.ExportMusic = true;
				if (chkOptionals.GetItemChecked(2))
					export.ExportMood = true;
				if (chkOptionals.GetItemChecked(3))
					export.ExportSecurity = true;
				// ExportPlainText reports success through its return value. Only on true is the
				// user offered the file in Notepad.
				if (export.ExportPlainText(svFile.FileName, stuff, totals, publics, privates, backDate)) {
					this.ChgStatus("Successful!");
					if (MessageBox.Show("Your Backup was successfully exported to Plain Text!\n\nWould you like to open the file in Notepad?", "Success", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes) {
						try {
							// Starts Notepad with the saved path. Any failure to launch is caught
							// and reported instead of escaping the handler.
							System.Diagnostics.Process.Start("notepad.exe", svFile.FileName);
						}
						catch {
							MessageBox.Show("There was an error running Notepad!");
						}
					}
				} else {
					MessageBox.Show("There was an error exporting your entries! Please try again.");
				}
				this.ChgStatus("Ready");
			}
			this.ChgStatus("Ready");
		}

		/// <summary>
		/// The draft question is asked only when private entries will be exported. Otherwise
		/// draftIt stays false.
		/// </summary>
		private void btnMTExport_Click(object sender, System.EventArgs e)
		{
			bool draftIt=false;
			string author = "(none)";
			svFile.Filter="Movable Type Imports (*.mt)|*.mt|Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
			this.ChgStatus("Choose destination...");
			if (svFile.ShowDialog() == DialogResult.OK) {
				this.ChgStatus("Exporting to Movable Type...");
				if (expPrivate.Checked) {
					if (MessageBox.Show("Would you like to mark your private entries as drafts in Movable Type?",
						"Conversion", MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes) {
						draftIt = true;
					} else {
						draftIt = false;
					}
				}
				// The author prompt always runs, and its pre-filled "(none)" is kept if the user
				// leaves it unchanged.
				ljbackuptk.InputBox inBox = new ljbackuptk.InputBox();
				inBox.Question = "Please enter a Movable Type Author name for the converted entries";
				inBox.Answer = "(none)";
				inBox.ShowDialog();
				// Answer is read before the dialog is disposed on the next line.
				author = inBox.Answer;
				inBox.Dispose();
				Exports export = new Exports();
				export.ExportPrivate = expPrivate.Checked;
				export.Encoder = defEncoding;
				if (chkOptionals.GetItemChecked(0))
					export.ExportItemID = true;
				if (chkOptionals.GetItemChecked(1))
					export.ExportMusic = true;
				if (chkOptionals.GetItemChecked(2))
					export.ExportMood = true;
				if (chkOptionals.GetItemChecked(3))
					export.ExportSecurity = true;
				// Unlike the plain-text export, this one takes the draft flag and author but not
				// the counts or date.
				if (export.ExportMT(svFile.FileName, stuff, draftIt, author)) 
				{
					this.ChgStatus("Successful!");
					MessageBox.Show("The export to Movable Type was successful!");
				} 
				else 
				{
					MessageBox.Show("There was an error exporting your entries! Please try again.");
				}
				this.ChgStatus("Ready");
			}
			this.ChgStatus("Ready");
		}

		/// <summary>
		/// Releases the loaded table when the window closes. The check covers the case where no
		/// file was ever loaded.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (stuff != null)
				stuff.Dispose();
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Explains the import steps, and only on Yes tries to open the manual page in the default
		/// browser. If that fails, the address is shown so it can be copied.
		/// </summary>
		private void mnuHelpMTHowto_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Exporting backups to Movable Type:\n\n* Place all the exported .mt files into an \"import\" directory on Movable Type\n* Use the Import/Export feature in Movable Type to import them all\n* Delete these files from the \"import\" directory (important!)\n\nThe Movable Type manual contains detailed information regarding Importing entries. I\nrecommend reading the manual before starting this procedure.\n\nWould you like to see the related manual page online?", "Movable Type How-To",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes) {
				try {
					System.Diagnostics.Process.Start("http://www.movabletype.org/docs/mtmanual_importing.html#importing%20entries");
				}
				catch {
					MessageBox.Show("There was an error loading the URL!\n\nThe URL is:\nhttp://www.movabletype.org/docs/mtmanual_importing.html#importing%20entries");
				}
			}
		}

		/// <summary>
		/// The user is asked about removing HTML on every CSV export. The answer is passed to
		/// ExportCSV as its third argument.
		/// </summary>
		private void btnCSVExport_Click(object sender, System.EventArgs e)
		{
			bool stripItDown = false;
			svFile.Filter="CSV Files (*.csv)|*.csv|Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
			this.ChgStatus("Choose destination...");
			if (svFile.ShowDialog() == DialogResult.OK) {
				this.ChgStatus("Exporting to Comma Separated Values (CSV)...");
				if (MessageBox.Show("Would you like to strip all HTML from your entries?",
					"Conversion", MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes) {
					stripItDown = true;
				} else {
					stripItDown = false;
				}
				Exports export = new Exports();
				export.ExportPrivate = expPrivate.Checked;
				export.Encoder = defEncoding;
				if (chkOptionals.GetItemChecked(0))
					export.ExportItemID = true;
				if (chkOptionals.GetItemChecked(1))
					export.ExportMusic = true;
				if (chkOptionals.GetItemChecked(2))
					export.ExportMood = true;
				if (chkOptionals.GetItemChecked(3))
					export.ExportSecurity = true;
				if (export.ExportCSV(svFile.FileName, stuff, stripItDown)) {
					this.ChgStatus("Successful!");
					if (MessageBox.Show("Your Backup was successfully exported to a CSV file!\n\nWould you like to open the file in Notepad?", "Success", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes) {
						try {
							System.Diagnostics.Process.Start("notepad.exe", svFile.FileName);
						}
						catch {
							MessageBox.Show("There was an error running Notepad!");
						}
					}
				} else {
					MessageBox.Show("There was an error exporting your entries! Please try again.");
				}
				this.ChgStatus("Ready");
			}
			this.ChgStatus("Ready");
		}

		/// <summary>
		/// Help and About windows are modal, so Dispose runs only after the user closes them.
		/// </summary>
		private void mnuHelpLJHelp_Click(object sender, System.EventArgs e)
		{
			ExportHelp eh = new ExportHelp();
			eh.ShowDialog();
			eh.Dispose();
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm a = new AboutForm();
			a.ShowDialog();
			a.Dispose();
		}

		/// <summary>
		/// Empties the table's rows but keeps the object. The counts and date keep their old values
		/// until the next successful load overwrites them. The file chooser comes back, and the
		/// export group is hidden again.
		/// </summary>
		private void mnuFileCS_Click(object sender, System.EventArgs e)
		{
			grpStuff.Visible = false;
			lstStats.Items.Clear();
			lstStats.Visible = false;
			stuff.Clear();
			btnFile.Visible = true;
			lblChooseFile.Visible = true;
			mnuFileCS.Enabled = false;
		}

		/// <summary>
		/// The help items on this and the next two handlers only show fixed text and change no
		/// state.
		/// </summary>
		private void mnuHelpPMHowto_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("pMachine can import the Movable Type format. So here are the steps you need to follow:\r\n\r\n" +
				"* Export your LiveJournal entries to Movable Type format\r\n" +
				"* Import them into pMachine by using the Movable Type Import Utility\r\n\r\n" +
				"The Import Utility can be downloaded by surfing to the pMachine Pro section at\r\n" +
				"http://www.pmachine.com/ and clicking on the \"Import Utilities\" link", "Exporting to pMachine");
		}

		private void mnuHelpWPHowto_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("The WordPress distribution contains a \"import-mt.php\" script in its \"wp-admin\" section.\r\n" +
				"So here are the steps you need to follow:\r\n\r\n" +
				"* Export your LiveJournal entries to Movable Type format\r\n" +
				"* Surf to the \"import-mt.php\" script in your browser\r\n" +
				"* Point to the Movable Type Export file on your computer\r\n\r\n" +
				"Run the script. The script shows you one entry after another and finally notifies you when\r\n" +
				"it's done. If there is an error, run the script again. The script takes care of avoiding duplication\r\n" +
				"so there is no need to worry, really!", "Exporting to WordPress");
		}

		private void mnuHelpDrupalHowto_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("This tool can't help you with exporting to Drupal. This menu item exists\r\n" +
				"merely to point you in the right direction!\r\n\r\n" +
				"Alex Sample's written a LiveJournal to Drupal Import Module which is\r\n" +
				"available on his personal website at http://www.personal-site.example/\r\n\r\n" +
				"This tool converts directly imports your LiveJournal exported XML\r\n" +
				"files into Drupal", "Exporting to Drupal");
		}

		/// <summary>
		/// Keeps exactly one encoding menu item checked and sets defEncoding to match. Any key
		/// other than the five used by the handlers falls back to UTF-8, the same as the startup
		/// state.
		/// </summary>
		private void switchEncoding(String newCode) {
			switch (newCode) {
				case "ASCII":
					this.mnuOptsEncASCII.Checked = true;
					this.mnuOptsEncEndian.Checked = false;
					this.mnuOptsEncUnicode.Checked = false;
					this.mnuOptsEncUTF7.Checked = false;
					this.mnuOptsEncUTF8.Checked = false;
					this.defEncoding = Encoding.ASCII;
					break;
				case "Endian":
					this.mnuOptsEncASCII.Checked = false;
					this.mnuOptsEncEndian.Checked = true;
					this.mnuOptsEncUnicode.Checked = false;
					this.mnuOptsEncUTF7.Checked = false;
					this.mnuOptsEncUTF8.Checked = false;
					this.defEncoding = Encoding.BigEndianUnicode;
					break;
				case "Unicode":
					this.mnuOptsEncASCII.Checked = false;
					this.mnuOptsEncEndian.Checked = false;
					this.mnuOptsEncUnicode.Checked = true;
					this.mnuOptsEncUTF7.Checked = false;
					this.mnuOptsEncUTF8.Checked = false;
					this.defEncoding = Encoding.Unicode;
					break;
				case "UTF7":
					this.mnuOptsEncASCII.Checked = false;
					this.mnuOptsEncEndian.Checked = false;
					this.mnuOptsEncUnicode.Checked = false;
					this.mnuOptsEncUTF7.Checked = true;
					this.mnuOptsEncUTF8.Checked = false;
					this.defEncoding = Encoding.UTF7;
					break;
				case "UTF8":
					this.mnuOptsEncASCII.Checked = false;
					this.mnuOptsEncEndian.Checked = false;
					this.mnuOptsEncUnicode.Checked = false;
					this.mnuOptsEncUTF7.Checked = false;
					this.mnuOptsEncUTF8.Checked = true;
					this.defEncoding = Encoding.UTF8;
					break;
				default:
					this.mnuOptsEncASCII.Checked = false;
					this.mnuOptsEncEndian.Checked = false;
					this.mnuOptsEncUnicode.Checked = false;
					this.mnuOptsEncUTF7.Checked = false;
					this.mnuOptsEncUTF8.Checked = true;
					this.defEncoding = Encoding.UTF8;
					break;
			}
		}

		/// <summary>
		/// Each encoding handler passes the fixed key that switchEncoding expects. A mismatched key
		/// would silently select UTF-8.
		/// </summary>
		private void mnuOptsEncASCII_Click(object sender, System.EventArgs e)
		{
			this.switchEncoding("ASCII");
		}

		private void mnuOptsEncEndian_Click(object sender, System.EventArgs e)
		{
			this.switchEncoding("Endian");
		}

		private void mnuOptsEncUnicode_Click(object sender, System.EventArgs e)
		{
			this.switchEncoding("Unicode");
		}

		private void mnuOptsEncUTF7_Click(object sender, System.EventArgs e)
		{
			this.switchEncoding("UTF7");
		}

		private void mnuOptsEncUTF8_Click(object sender, System.EventArgs e)
		{
			this.switchEncoding("UTF8");
		}
	}
}
