/*
 * Keeps a station's last document id in an XML file named after the station plus ".Session.data",
 * in the application base directory. WriteSessionData stores the id under Settings/DocId,
 * ReadSessionData returns it or Guid.Empty, and ClearSessionData deletes the file. Each method
 * logs and swallows exceptions instead of throwing them; the write reports failure by returning
 * false and the read by returning Guid.Empty.
 */
using System;
using System.IO;
using System.Xml;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core.Stations
{
    public static class StationUtils
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StationUtils));

        public static void ClearSessionData(string stationName)
        {
            try
            {
                // A missing file is not an error. Deletion failures, such as a locked file, are
                // logged and ignored.
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stationName + ".Session.data")))
                {
                    File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stationName + ".Session.data"));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public static bool WriteSessionData(DocumentContainer d, string stationName)
        {
            // Nothing to persist counts as success: a null container, a null header or an empty id
            // returns true without touching the file.
            if (d == null || d.Header == null || d.Header.DocumentIdIsEmpty)
                return true;

            try
            {
                // Opened for writing with FileShare.Read, so a concurrent ReadSessionData, which
                // opens with ReadWrite sharing, can still read the file.
                using (FileStream fs = File.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stationName + ".Session.data"), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
                {
                    using (var writer = new XmlTextWriter(fs, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = System.Xml.Formatting.Indented;
                        writer.WriteStartDocument();

                        writer.WriteStartElement("Settings");

                        writer.WriteStartElement("DocId");
                        // The Guid is written as text inside DocId, and ReadSessionData parses
                        // that text back.
                        writer.WriteValue(d.Header.DocumentId.ToString());
                        writer.WriteEndElement();

                        writer.WriteEndElement();

                        writer.WriteEndDocument();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        public static Guid ReadSessionData(string stationName)
        {
            Guid lastDocumentID = Guid.Empty;

            try
            {
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stationName + ".Session.data")))
                {
                    using (FileStream fs = File.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stationName + ".Session.data"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (var reader = new XmlTextReader(fs))
                        {
                            // Every node is visited. ReadString on a DocId start element returns
                            // its text, so if there are several DocId elements, the last one read
                            // wins.
                            while (reader.Read())
                            {
                                switch (reader.Name)
                                {
                                    case "DocId":
                                        // Malformed text makes Guid.Parse throw, and the general
                                        // catch turns that into Guid.Empty, so a corrupt file
                                        // reads the same as no file.
                                        lastDocumentID = Guid.Parse(reader.ReadString());
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.IO.IsolatedStorage.IsolatedStorageException ex)
            {
                _log.Error(ex);
                lastDocumentID = Guid.Empty;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                lastDocumentID = Guid.Empty;
            }

            // Guid.Empty stands for missing, unreadable or invalid session data alike.
            return lastDocumentID;
        }
    }
}
