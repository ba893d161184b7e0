/*
 * Builds three kinds of export file from a DataTable of journal entries: a plain-text listing, a
 * Movable Type import file and a CSV. Each export method walks the rows and drops rows whose
 * security is "private" unless ExportPrivate is set. It reformats eventtime, fills in "(no
 * subject)", builds the whole file in one string, writes it with Encoder and returns false if
 * anything throws. The option flags and Encoder are instance state that every export reads, so set
 * them before calling. The plain-text export passes each body through Wrap, which uses Wrapper to
 * split lines and BreakLines to word-wrap long ones.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data;

namespace ljbackuptk
{
	/// <summary>
	/// Export-to-local-file class
	/// </summary>
	/// <remarks>
	/// This is where the actual export to local file capabilities/functions
	/// are stored.
	/// </remarks>

	public class Exports
	{
		// core variables
		private bool _exportPrivate  = true;
		/// <summary>
		/// These four flags add the item id, music, mood and security fields to the plain-text and
		/// CSV output; ExportMT reads only ExportPrivate.
		/// </summary>
		private bool _exportItemID   = false;
		private bool _exportMusic    = false;
		private bool _exportMood     = false;
		private bool _exportSecurity = false;

		/// <summary>
		/// Every StreamWriter below is created with this encoding, so the output file's encoding
		/// follows whatever is assigned here.
		/// </summary>
		private System.Text.Encoding _encoder = System.Text.Encoding.UTF8;

		#region properties
		public bool ExportPrivate {
			get { return _exportPrivate; }
			set { _exportPrivate = value; }
		}
		public bool ExportItemID {
			get { return _exportItemID; }
			set { _exportItemID = value; }
		}
		public bool ExportMusic {
			get { return _exportMusic; }
			set { _exportMusic = value; }
		}
		public bool ExportMood {
			get { return _exportMood; }
			set { _exportMood = value; }
		}
		public bool ExportSecurity {
			get { return _exportSecurity; }
			set { _exportSecurity = value; }
		}
		public System.Text.Encoding Encoder {
			get { return _encoder; }
			set { _encoder = value; }
		}
		#endregion

		#region export functions
		/// <summary>
		/// totals, publics and privates are printed in the header as given; they are not recounted
		/// from the rows or the private filter, and only the month and year of backDate are used.
		/// </summary>
		public bool ExportPlainText(string fileName,DataTable theData,int totals,int publics,int privates,DateTime backDate) {
			// plain text file
			try {
				string fileText = "Formatted by The LiveJournal Backup Toolkit\r\n"
					+ "By Jordan Reeve [http://www.toolkit-author.example/]\r\n";
				for(int i=0;i<80;i++) fileText += "-";
				fileText += "\r\n";
				fileText += "Total Entries: " + totals.ToString()
					+ " (Public: " + publics.ToString()
					+ " Private: " + privates + ")\r\n";
				fileText += "Backup dated " + MainForm.PutMonth(backDate.Month)
					+ " " + backDate.Year.ToString() + "\r\n";
				for(int i=0;i<80;i++) fileText += "-";
				fileText += "\r\n";
				// skip is 1 only for a row whose security is exactly "private" while ExportPrivate
				// is false; every other row is kept.
				int skip;
				string xid, xtime, xsubject, xevent, xsecurity, xmusic, xmood;
				DateTime entryTime;
				foreach(DataRow dr in theData.Rows) {
					if(dr["security"].ToString()=="private") {
						if(ExportPrivate) {
							skip = 0;
						} else {skip = 1;}
					} else { skip = 0; }
					if(skip==0) {
						xid = dr["itemid"].ToString();
						xtime = dr["eventtime"].ToString();
						xsubject = dr["subject"].ToString();
						xevent = dr["event"].ToString();
						xsecurity = dr["security"].ToString();
						xmusic = dr["current_music"].ToString();
						xmood = dr["current_mood"].ToString();
						// DateTime.Parse follows the current culture; a value it cannot parse
						// throws, and the method returns false before anything is written.
						entryTime = DateTime.Parse(xtime);
						// For example, an entry on 7 March 2004 at 14:05 becomes "7 " +
						// PutMonth(3) + " 2004 @ " followed by the culture's short time.
						xtime = entryTime.Day + " " + MainForm.PutMonth(entryTime.Month)
							+ " " + entryTime.Year + " @ " + entryTime.ToShortTimeString();
						if(xsubject=="") xsubject = "(no subject)";
						if(ExportItemID) fileText += "ID\t\t:\t"+xid+"\r\n";
						// Mood and music lines need both the flag and a non-empty value, while the
						// security line depends only on its flag.
						if(ExportMood && xmood!="") 
							fileText += "Mood\t\t:\t"+xmood+"\r\n";
						if(ExportMusic && xmusic!="") 
							fileText += "Music\t\t:\t"+xmusic+"\r\n";
						if(ExportSecurity) 
							fileText += "Security\t:\t"+xsecurity+"\r\n";
						fileText += "Entry Time\t:\t"+xtime+"\r\n";
						fileText += "Subject\t\t:\t"+xsubject+"\r\n\r\n";
						// The lazy pattern removes each tag separately, and (.|\n) lets a tag
						// span a line break.
						fileText += Wrap(Regex.Replace(xevent, @"<(.|\n)*?>", string.Empty), 80, "") + "\r\n";
						for(int i=0;i<80;i++) fileText += "-";
						fileText += "\r\n\r\n";
					}
				}
				// The file is opened only after every row is formatted, and append is false, so an
				// existing file is overwritten.
				TextWriter tw = new StreamWriter(fileName,false,this.Encoder);
				tw.Write(fileText);
				tw.Close();
				return true;
			} catch {
				return false;
			}
		}
		/// <summary>
		/// Entry bodies go out with their HTML intact, and author is repeated on every entry.
		/// </summary>
		public bool ExportMT(string fileName,DataTable theData,bool pdraft,string author) {
			// Moveable Type format
			int skip;
			string fileText = "";
			string xtime,xsubject,xevent,xsecurity,xmusic,xmood;
			DateTime entryTime;
			// mtdiv separates the sections inside one entry and mtend closes each entry; this
			// format uses bare "\n" line endings.
			string mtdiv = "-----\n";
			string mtend = "--------\n";
			try {
				skip = 0;
				foreach(DataRow dr in theData.Rows) {
					if(dr["security"].ToString()=="private") {
						if(ExportPrivate) {
							skip = 0;
						} else {skip = 1;}
					} else { skip = 0; }
					if(skip==0) {
						xtime = dr["eventtime"].ToString();
						xsubject = dr["subject"].ToString();
						xevent = dr["event"].ToString();
						xsecurity = dr["security"].ToString();
						xmusic = dr["current_music"].ToString();
						xmood = dr["current_mood"].ToString();
						entryTime = DateTime.Parse(xtime);
						// Month, day and year are not zero-padded, e.g. 3/7/2004 followed by the
						// culture's long time.
						xtime = entryTime.Month + "/" + entryTime.Day + "/" + entryTime.Year
							+ " " + entryTime.ToLongTimeString();
						if(xsubject=="") xsubject = "(no subject)";
						fileText += "AUTHOR: " + author + "\n";
						fileText += "TITLE: " + xsubject + "\n";
						// Draft needs both pdraft and a private entry; when ExportPrivate is false
						// no private row reaches this line, so pdraft changes nothing.
						if (pdraft && xsecurity=="private") fileText += "STATUS: Draft\n";
						else fileText += "STATUS: Publish\n";
						// These settings, and the empty extended body, excerpt and keywords below,
						// are the same for every entry.
						fileText += "ALLOW COMMENTS: 1\n";
						fileText += "CONVERT BREAKS: __default__\n";
						fileText += "ALLOW PINGS: 0\n";
						fileText += "\n";
						fileText += "DATE: "+xtime+"\n";
						fileText += mtdiv;
						fileText += "BODY:\n";
						fileText += xevent +"\n";
						fileText += mtdiv +"\n";
						fileText += "EXTENDED BODY:\n\n"+ mtdiv;
						fileText += "EXCERPT:\n";
						fileText += "\n"+ mtdiv;
						fileText += "KEYWORDS:\n\n"; // empty keywords
						fileText += mtend;
					}
				}
				TextWriter tw = new StreamWriter(fileName,false,this.Encoder);
				tw.Write(fileText);
				tw.Close();
				return true;
			} catch {
				return false;
			}
		}
		/// <summary>
		/// The header and each data row list the optional columns in the same order, so the two
		/// must be changed together.
		/// </summary>
		public bool ExportCSV(string fileName,DataTable theData,bool striphtml) {
			// CSV file
			try {
				string fileText = "";
				string csvData = "";
				if(ExportItemID) fileText = "itemid,";
				fileText += "eventtime,";
				fileText += "subject,";
				fileText += "event,";
				if(ExportSecurity) fileText += "security,";
				if(ExportMusic) fileText += "current_music,";
				if(ExportMood) fileText += "current_mood,";
				// Drops the trailing comma; "event," is always present, so the string is never
				// empty here.
				fileText = fileText.Substring(0,fileText.Length-1);
				fileText += "\r\n";
				string xid, xtime, xsubject, xevent, xsecurity, xmusic, xmood;
				DateTime entryTime;
				int skip = 0;
				foreach(DataRow dr in theData.Rows) {
					if(dr["security"].ToString()=="private") {
						if(ExportPrivate) {
							skip = 0;
						} else {skip = 1;}
					} else { skip = 0; }
					if(skip==0) {
						xid = dr["itemid"].ToString();
						xtime = dr["eventtime"].ToString();
						xsubject = dr["subject"].ToString();
						xevent = dr["event"].ToString();
						xsecurity = dr["security"].ToString();
						xmusic = dr["current_music"].ToString();
						xmood = dr["current_mood"].ToString();
						entryTime = DateTime.Parse(xtime);
						// The date is not zero-padded, e.g. 2004-3-7 followed by the short time.
						xtime = entryTime.Year + "-" + entryTime.Month + "-" + entryTime.Day
							+ " " + entryTime.ToShortTimeString();
						if(xsubject=="") xsubject = "(no subject)";
						// Doubling quotes lets subject, event, music and mood sit inside quoted
						// fields; id, time and security are written unquoted.
						xsubject = xsubject.Replace("\"","\"\"");
						if(striphtml) xevent = Regex.Replace(xevent, @"<(.|\n)*?>", string.Empty);
						xevent = xevent.Replace("\"","\"\"");
						xevent = xevent.Replace("\n","\r\n");
						xmusic = xmusic.Replace("\"","\"\"");
						xmood = xmood.Replace("\"","\"\"");
						if(ExportItemID) csvData += xid+",";
						csvData += xtime+",";
						csvData += "\""+xsubject+"\",";
						csvData += "\""+xevent+"\",";
						if(ExportSecurity) csvData += xsecurity+",";
						if(ExportMusic) csvData += "\""+xmusic+"\",";
						if(ExportMood) csvData += "\""+xmood+"\",";
						// Each row ends with a comma that is trimmed here before the line break,
						// mirroring the header.
						csvData = csvData.Substring(0,csvData.Length-1);
						csvData += "\r\n";
					}
				}
				TextWriter tw = new StreamWriter(fileName,false,this.Encoder);
				tw.Write(fileText);
				tw.Write(csvData);
				tw.Close();
				return true;
			} catch {
				return false;
			}
		}
		#endregion
		/// <summary>
		/// Normalises line endings to "\n" and tabs to spaces, keeps lines no longer than maxWidth
		/// as they are and hands longer ones to BreakLines; empty lines stay as empty strings, so
		/// paragraph breaks survive.
		/// </summary>
		private static string[] Wrapper( string originalText, int maxWidth )
		{
			//  Replace \r\n with \n to simplify the spliting proccess.
			originalText = originalText.Replace( "\r\n" , "\n" );

			// Replace \r with \n to simplify the spliting proccess.
			originalText = originalText.Replace( "\r" , "\n" );

			// Replace \t with space
			originalText = originalText.Replace( "\t" , " " );
	
			//  Now start splitting.
			string[] lines = originalText.Split( new char[] {'\n'} );
			ArrayList al = new ArrayList();
			for ( int i = 0 ; i < lines.Length ; i++ )
			{
				//If this line does not exceeds MaxWidth then we must
				//not split it
				if ( lines[i].Length <= maxWidth )
				{
					al.Add( lines[i] );
				}
				else
				{
					//Must split it.
					string[] splitLines = BreakLines( lines[i] , maxWidth );
					for ( int j = 0 ; j < splitLines.Length ; j++ )
						al.Add( splitLines[j] );
				}
		
			}
		
			//Copy the wrapped lines into an array and return them.
			string[] ret = new string[al.Count];
			al.CopyTo( ret , 0 );
			return ret;
		}

		/// <summary>
		/// Greedy word wrap on spaces. Runs of spaces produce empty lines, which are skipped, so
		/// they collapse to a single space.
		/// </summary>
		private static string[] BreakLines( string originalText , int maxWidth )
		{
			//Break on Space
			string[] originalWords = originalText.Split( new char[] {' '} );
	
			ArrayList brokenLines = new ArrayList();
			int pos = 0;
			string res = "";
			while ( pos < originalWords.Length )
			{
				// Empty words come from consecutive spaces and are skipped.
				if ( originalWords[pos] == "" )
				{
					pos++;
					continue;
				}

				// prev is the line before adding the word; on overflow prev is emitted and the
				// same word is retried on a fresh line, since pos is not advanced. A single word
				// longer than maxWidth stays whole on its own line. With maxWidth 10 and "hello
				// world again", "hello world" (11) emits "hello", then "world again" emits
				// "world", and "again" is added after the loop.
				string prev = res;
				if ( res == "" )
					res = originalWords[pos];
				else
					res = res + " " + originalWords[pos];
		
				if ( res.Length > maxWidth && prev != "" )
				{
					brokenLines.Add( prev );
					res = "";
				}
				else
				{
					pos++;
				}
		
			}
			// The last pending line is kept however the loop ended. A line made only of spaces
			// yields no elements at all.
			if ( res != "" )
				brokenLines.Add( res );
	
			string[] ret = new string[brokenLines.Count];
			brokenLines.CopyTo( ret , 0 );
			return ret;
		}

		/// <summary>
		/// Applies preFix to every output line. For example, Wrap("a\nb", 80, "&gt;") builds
		/// "\r\n&gt;a\r\n&gt;b" and returns "&gt;a\r\n&gt;b".
		/// </summary>
		public string Wrap( string originalText, int maxWidth, string preFix)
		{
			string[] lines = Wrapper(originalText,maxWidth);
			string res = "";
			// Every line, the first included, is preceded by "\r\n" and preFix. Substring(2) below
			// then drops the leading "\r\n", so the result starts with preFix and the first line.
			foreach (string line in lines) res = string.Format("{0}\r\n{1}{2}",res,preFix,line);
			res = res.Substring(2);
			return res;
		}
	}
}
