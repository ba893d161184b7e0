/*
 * Shows a fixed-size dialog with one question and a one-line text box. Callers set Question, may
 * preset Answer, then read Answer after closing. The OK button is also the AcceptButton and
 * carries DialogResult.OK, so pressing Enter or clicking it closes a modal dialog with that
 * result.
 */
using System;
using System.Windows.Forms;

namespace ljbackuptk
{
	/// <summary>
	/// Asks one question and returns the typed answer.
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.TextBox txtAnswer;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Question passes straight through to the label text, so it is usable only after the
		/// constructor has run InitializeComponent.
		/// </summary>
		public string Question {
			get { return lblQuestion.Text; }
			set { lblQuestion.Text = value; }
		}
		/// <summary>
		/// Answer passes straight through to the text box, so setting it before showing the dialog
		/// fills in a default answer.
		/// </summary>
		public string Answer {
			get { return txtAnswer.Text; }
			set { txtAnswer.Text = value; }
		}

		public InputBox()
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
			this.lblQuestion = new System.Windows.Forms.Label();
			this.txtAnswer = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(8, 8);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(336, 32);
			this.lblQuestion.TabIndex = 0;
			// 
			// txtAnswer
			// 
			this.txtAnswer.Location = new System.Drawing.Point(8, 48);
			this.txtAnswer.Name = "txtAnswer";
			this.txtAnswer.Size = new System.Drawing.Size(336, 20);
			this.txtAnswer.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(136, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// InputBox
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 112);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtAnswer);
			this.Controls.Add(this.lblQuestion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LiveJournal Backup Toolkit";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
