using System;
using System.Windows.Forms;

namespace ljbackuptk
{
	/// <summary>
	/// Tells how to make the LiveJournal XML backup that this program reads.
	/// </summary>
	public class ExportHelp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblHelp;
		private System.Windows.Forms.Button btnClose;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExportHelp()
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
			this.lblHelp = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblHelp
			// 
			this.lblHelp.Location = new System.Drawing.Point(8, 8);
			this.lblHelp.Name = "lblHelp";
			this.lblHelp.Size = new System.Drawing.Size(400, 128);
			this.lblHelp.TabIndex = 0;
			this.lblHelp.Text = "To make a backup this toolkit can read:\r\n\r\n" +
				"* Log in to LiveJournal and go to its export page\r\n" +
				"* Choose the XML format and one month of entries\r\n" +
				"* Keep the fields the exports read: itemid, eventtime, subject, event,\r\n" +
				"   security, current_music and current_mood\r\n" +
				"* Save the file on your computer\r\n\r\n" +
				"Then pick that file here with the \"...\" button. Repeat for each month.";
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Location = new System.Drawing.Point(168, 144);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 24);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			// 
			// ExportHelp
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 176);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportHelp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LiveJournal Export Help";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
