/*
 * Loads the XML file at the path held in XmlFile into a DataSet and returns only its first table,
 * so XmlFile must be set before ReturnDataSet is called.
 */
using System.IO;
using System.Data;
using System.Xml;

namespace ljbackuptk
{
	public class xmlstuff
	{
		private string _xmlFile = "";

		public string XmlFile
		{
			get { return _xmlFile; }
			set { _xmlFile = value; }
		}

		public xmlstuff()
		{
		}

		public DataTable ReturnDataSet()
		{
			DataSet dsBackup = new DataSet();
			// FileMode.Open throws if no file exists at XmlFile.
			using (FileStream stream = new FileStream(XmlFile, FileMode.Open, FileAccess.Read))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are skipped and no resolver is set, so the reader fetches no external
				// entities or documents.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				XmlReader reader = XmlReader.Create(stream, settings);
				dsBackup.ReadXml(reader);
				// Throws if the XML yields no tables. The file is closed either way.
				DataTable dtEntries = dsBackup.Tables[0];
				reader.Close();
				stream.Close();
				dsBackup.Dispose();

				return(dtEntries);
			}
		}
	}

}
