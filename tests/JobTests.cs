/*
 * Tests drive MainForm through its own controls, as a user would. Field reads a private control by
 * reflection, Click presses it while a timer answers each dialog it opens, Opened loads a backup
 * through the "..." button, and Export saves to a fresh temporary file and reads it back. The
 * facts cover the menus, good and bad files, the three exports and their refusal of an unparsable
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ljbackuptk.Tests
{
	public class JobTests
	{
		static object Field(MainForm f, string name)
		{
			// Only non-public instance fields are searched; for an unknown name GetField returns
			// null, so GetValue stops the test with a NullReferenceException.
			return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}

		// Clicks a button or menu item of the form and answers each dialog that it shows, in turn:
		// an InputBox gets the answer typed in, any other dialog has the button of that text
		// pressed, or its accept button where the answer is null or past the end. Returns the
		// dialogs' titles.
		static List<string> Click(MainForm f, string control, params string[] answers)
		{
			List<string> titles = new List<string>();
			// This is the Windows Forms timer, whose Tick runs on the UI thread; a modal dialog
			// keeps pumping that thread's messages, so the handler runs while the click below is
			// still blocked on the dialog.
			Timer t = new Timer();
			t.Interval = 200;
			t.Tick += delegate {
				// Each tick answers at most one dialog, the first visible form other than the main
				// one, and then returns; the answer's index is the number of titles recorded so
				// far, so answers {null, "No"} accept the first dialog and press "No" on the
				// second.
				foreach (Form d in Application.OpenForms)
					if (d != f && d.Visible) {
						string a = titles.Count < answers.Length ? answers[titles.Count] : null;
						titles.Add(d.Text);
						// The accept button is the default; a control whose text equals the answer
						// replaces it, and the cast fails if that control is not a Button.
						Button b = (Button)d.AcceptButton;
						if (d is InputBox) ((InputBox)d).Answer = a;
						else foreach (Control c in d.Controls)
							if (a != null && c.Text == a) b = (Button)c;
						b.PerformClick();
						return;
					}
			};
			t.Start();
			// Button and MenuItem both have PerformClick, but no common type declares it, so it is
			// invoked by reflection; the call returns only after the handler and all its dialogs
			// finish.
			object o = Field(f, control);
			o.GetType().GetMethod("PerformClick").Invoke(o, null);
			t.Stop();
			return titles;
		}

		// Opens the file with the "..." button; the dialogs shown are the file dialog and, for a
		// file that is not a backup, the error message.
		static MainForm Opened(string file, int dialogs)
		{
			MainForm f = new MainForm();
			f.Show();
			((OpenFileDialog)Field(f, "opXMLFile")).FileName = Path.GetFullPath(file);
			Assert.Equal(dialogs, Click(f, "btnFile").Count);
			return f;
		}

		// Exports to a new file, answering the dialogs in turn, and reads the file back.
		static string Export(MainForm f, string button, Encoding encoding, params string[] answers)
		{
			// A GUID name is unique in the temp directory, so the pattern below matches only this
			// export's file, whatever extension is added; with no match, [0] throws.
			string name = Guid.NewGuid().ToString();
			((SaveFileDialog)Field(f, "svFile")).FileName = Path.Combine(Path.GetTempPath(), name);
			// Callers pass one answer per expected dialog, null where the accept button should be
			// pressed.
			Assert.Equal(answers.Length, Click(f, button, answers).Count);
			// The save dialog adds the extension of the file type chosen.
			return File.ReadAllText(Directory.GetFiles(Path.GetTempPath(), name + ".*")[0], encoding);
		}

		[Fact]
		public void StartShowsMenusAndReadyThenExitCloses()
		{
			MainForm f = new MainForm();
			f.Show();
			Assert.Equal("LiveJournal Backup Toolkit", f.Text);
			Assert.NotNull(f.Icon);
			Assert.Equal("File Options Help", f.Menu.MenuItems[0].Text + " " + f.Menu.MenuItems[1].Text + " " + f.Menu.MenuItems[2].Text);
			Assert.Equal("Ready", ((StatusBarPanel)Field(f, "statusText")).Text);
			Click(f, "mnuFileExit");
			Assert.True(f.IsDisposed);
		}

		[Fact]
		public void HelpMenuShowsItsDialogsAndMessages()
		{
			using (MainForm f = new MainForm())
			{
				f.Show();
				Assert.Equal(new[] {"LiveJournal Export Help"}, Click(f, "mnuHelpLJHelp"));
				Assert.Equal(new[] {"About"}, Click(f, "mnuHelpAbout"));
				Assert.Equal(new[] {"Movable Type How-To"}, Click(f, "mnuHelpMTHowto", "No"));
				Assert.Equal(new[] {"Exporting to pMachine"}, Click(f, "mnuHelpPMHowto"));
				Assert.Equal(new[] {"Exporting to WordPress"}, Click(f, "mnuHelpWPHowto"));
				Assert.Equal(new[] {"Exporting to Drupal"}, Click(f, "mnuHelpDrupalHowto"));
			}
		}

		[Fact]
		public void OpenListsTheBackupAndCloseSolutionGoesBack()
		{
			using (MainForm f = Opened("backup.xml", 1))
			{
				ListBox list = (ListBox)Field(f, "lstStats");
				// Items 1 to 4 are the counts and the date; item 7 is the first entry, marked with
				// + and followed by a body excerpt, and item 8 is the second, marked with -.
				Assert.Equal(new object[] {"2 entries found.", "1 public entries found.", "1 private entries found.", "Backup file is dated: March 2004"},
					new object[] {list.Items[1], list.Items[2], list.Items[3], list.Items[4]});
				Assert.Equal("+ Subject: First \"post\" (hello <a\nhref=\"x\">link</a> \"quoted\"\nLorem ipsum do...)", list.Items[7]);
				Assert.Equal("- Subject: (nil) (secret)", list.Items[8]);
				Click(f, "mnuFileCS");
				Assert.True(((Button)Field(f, "btnFile")).Visible);
				Assert.False(list.Visible);
				// After Close Solution the file dialog is again the first one shown, and reopening
				// refills the list to the same 9 items instead of adding to it.
				Assert.Equal("Open", Click(f, "btnFile")[0]);
				Assert.Equal(9, list.Items.Count);
			}
		}

		[Fact]
		public void OpenOfAnotherFileShowsTheErrorAndLeavesTheForm()
		{
			// Three files that are not usable backups: a feed, a bare livejournal root, and an
			// entry table with a schema but no rows. Each must show the file dialog and an error
			// and leave the form in its starting state.
			string feed = Path.GetTempFileName(), empty = Path.GetTempFileName(), noEntries = Path.GetTempFileName();
			File.WriteAllText(feed, "<rss><item><title>a</title></item><item><title>b</title></item></rss>");
			File.WriteAllText(empty, "<livejournal/>");
			xmlstuff xml = new xmlstuff();
			xml.XmlFile = empty;
			Assert.ThrowsAny<Exception>(() => xml.ReturnDataSet());
			// The entries' table with its schema and no rows.
			DataTable none = new DataTable("entry");
			foreach (string column in new[] {"eventtime", "subject", "event", "security"}) none.Columns.Add(column);
			none.WriteXml(noEntries, XmlWriteMode.WriteSchema);
			foreach (string file in new[] {feed, noEntries})
				using (MainForm f = Opened(file, 2))
				{
					Assert.True(((Button)Field(f, "btnFile")).Visible);
					Assert.False(((GroupBox)Field(f, "grpStuff")).Visible);
					Assert.False(((MenuItem)Field(f, "mnuFileCS")).Enabled);
				}
		}

		[Fact]
		public void PlainTextExportWritesHeaderOptionsAndWrappedBodies()
		{
			using (MainForm f = Opened("backup.xml", 1))
			{
				((CheckBox)Field(f, "expPrivate")).Checked = false;
				((CheckedListBox)Field(f, "chkOptionals")).SetItemChecked(0, true);
				((CheckedListBox)Field(f, "chkOptionals")).SetItemChecked(3, true);
				// Null accepts the save dialog and "No" answers the second one; with expPrivate
				// cleared, the private entry's text is absent.
				string text = Export(f, "btnPlainExport", Encoding.UTF8, null, "No");
				Assert.Contains("Total Entries: 2 (Public: 1 Private: 1)\r\nBackup dated March 2004\r\n", text);
				Assert.DoesNotContain("secret", text);
				Assert.Contains("ID\t\t:\t1\r\nMood\t\t:\thappy\r\nMusic\t\t:\tSong\r\nSecurity\t:\tpublic\r\n", text);
				Assert.Contains("Subject\t\t:\tFirst \"post\"\r\n\r\nhello link \"quoted\"\r\nLorem ipsum", text);
				Assert.Contains("tempor abc\r\nLASTWORDS here\r\n---", text);
			}
		}

		[Fact]
		public void MovableTypeExportAsksDraftsAndAuthorInTheChosenEncoding()
		{
			using (MainForm f = Opened("backup.xml", 1))
			{
				Click(f, "mnuOptsEncASCII");
				Click(f, "mnuOptsEncEndian");
				// After the two clicks only the last encoding item clicked is checked, and the
				// file is then read as big-endian UTF-16 to match it.
				Assert.Equal("False True False False False", string.Join(" ", new[] {"mnuOptsEncASCII", "mnuOptsEncEndian", "mnuOptsEncUnicode", "mnuOptsEncUTF7", "mnuOptsEncUTF8"}.Select(m => ((MenuItem)Field(f, m)).Checked)));
				string text = Export(f, "btnMTExport", Encoding.BigEndianUnicode, null, "Yes", "Jane Doe", null);
				Assert.Contains("AUTHOR: Jane Doe\nTITLE: First \"post\"\nSTATUS: Publish\n", text);
				Assert.Contains("AUTHOR: Jane Doe\nTITLE: (no subject)\nSTATUS: Draft\n", text);
				Assert.Contains("BODY:\nsecret\n-----\n\nEXTENDED BODY:\n\n-----\nEXCERPT:\n\n-----\nKEYWORDS:\n\n--------\n", text);
			}
		}

		[Fact]
		public void CsvExportKeepsColumnOrderQuotesAndStripsHtmlOnlyWhenAsked()
		{
			using (MainForm f = Opened("backup.xml", 1))
			{
				((CheckedListBox)Field(f, "chkOptionals")).SetItemChecked(0, true);
				((CheckedListBox)Field(f, "chkOptionals")).SetItemChecked(3, true);
				// A 12-hour clock keeps its AM/PM marker.
				CultureInfo culture = CultureInfo.CurrentCulture;
				// Under en-US the time renders as 9:30 PM; the previous culture is restored right
				// after the export.
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				string text = Export(f, "btnCSVExport", Encoding.UTF8, null, "No", "No");
				CultureInfo.CurrentCulture = culture;
				Assert.StartsWith("itemid,eventtime,subject,event,security,current_music,current_mood\r\n1,2004-3-5 9:30 PM,", text);
				Assert.Contains(",\"First \"\"post\"\"\",\"hello <a\r\nhref=\"\"x\"\">link</a> \"\"quoted\"\"\r\nLorem", text);
				Assert.Contains(" here \",public,\"Song\",\"happy\"\r\n2,", text);
				Assert.Contains(",\"hello link \"\"quoted", Export(f, "btnCSVExport", Encoding.UTF8, null, "Yes", "No"));
			}
		}

		[Fact]
		public void ExportsFailOnAnUnparsableTimeAndLeaveTheFile()
		{
			xmlstuff xml = new xmlstuff();
			xml.XmlFile = "backup.xml";
			DataTable t = xml.ReturnDataSet();
			// Only the second row's time is broken, yet each export returns false and leaves the
			// file's earlier content untouched.
			t.Rows[1]["eventtime"] = "not a time";
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "kept");
			Exports export = new Exports();
			Assert.False(export.ExportPlainText(file, t, 2, 1, 1, DateTime.Now));
			Assert.False(export.ExportMT(file, t, false, "a"));
			Assert.False(export.ExportCSV(file, t, false));
			Assert.Equal("kept", File.ReadAllText(file));
		}
	}
}
