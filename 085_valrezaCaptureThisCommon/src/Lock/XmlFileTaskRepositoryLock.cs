/*
 * Keeps the lock as an XML file at the given path, holding the serialized owner record. SetLock
 * clears a file that is unreadable, expired, or started over five minutes ago. It then writes its
 * own record with CreateNew and rereads the file to confirm ownership. ReadLock turns any read or
 * parse failure into null. ForceReleaseLock deletes the file whatever it contains.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Lock
{
    public class XmlFileTaskRepositoryLock : TaskRepositoryBaseLock
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlFileTaskRepositoryLock));
        private readonly String _path;

        public XmlFileTaskRepositoryLock(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentNullException("path");
            _path = path;
        }

        public override void ForceReleaseLock()
        {
            if (File.Exists(_path))
            {
                try
                {
                    var fileInfo = new FileInfo(_path);
                    fileInfo.Delete();
                }
                catch (IOException exception)
                {
                    // Only IOException is logged and swallowed, and the file may remain; other
                    // exceptions reach the caller.
                    _log.Warn(exception);
                }
            }
        }

        public override bool SetLock()
        {
            ProcessSyncLock currentLock;

            if (File.Exists(_path))
            {
                Console.WriteLine("Lock exists: {0}", _path);

                currentLock = ReadLock();
                // A file that cannot be read counts as no lock and is deleted so a new one can be written below;
                // like an empty file in ReadLock, only once it has been unchanged for 500 ms.
                if (currentLock == null)
                {
                    try
                    {
                        var fileInfo = new FileInfo(_path);
                        if (fileInfo.LastWriteTime.AddMilliseconds(500) >= DateTime.Now)
                            return false;
                        fileInfo.Delete();
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                        return false;
                    }
                }
                if (currentLock != null)
                {
                    // A lock is stale once LockedUntil has passed or it started over five minutes
                    // ago. With the ten-second window from CreateForCurrentProcess, the first test
                    // normally decides: a record locked at T is replaced after T + 10 s.
                    if (currentLock.LockedUntil <= DateTime.Now || currentLock.LockedSince.AddMinutes(5d) < DateTime.Now)
                    {
                        //force new lock
                        try
                        {
                            var fileInfo = new FileInfo(_path);
                            fileInfo.Delete();
                        }
                        catch (Exception ex)
                        {
                            _log.Warn(ex);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Serializing before the file is created means a failure here leaves no empty lock
            // file behind.
            XmlSerializer ser = new XmlSerializer(typeof(ProcessSyncLock));


            XDocument xDoc;
            using (StringWriter strWriter = new StringWriter())
            {
                using (XmlWriter w = XmlWriter.Create(strWriter))
                {
                    ser.Serialize(w, ProcessSyncLock);
                    xDoc = XDocument.Parse(strWriter.ToString());
                }
            }

            try
            {
                // Another process may have created the file between the checks above and this
                // point.
                if (File.Exists(_path))
                {
                    return false;
                }

                // CreateNew throws IOException if the file already exists, and the catch below
                // turns that into false. FileShare.None keeps readers out until Save finishes, and
                // their load then returns null.
                using (var stream = new FileStream(_path, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    xDoc.Save(stream);
                }
                Thread.Sleep(1);

                // Rereading confirms the file holds this instance's record. If another writer
                // deleted and recreated it in the meantime, the attempt fails.
                if (!IsMyLock())
                {
                    IsLockedByMe = false;
                    return false;
                }
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        public override ProcessSyncLock ReadLock()
        {
            try
            {
                if (File.Exists(_path))
                {
                    var fileInfo = new FileInfo(_path);
                    // A zero-length file may belong to a writer that has created it but not yet
                    // saved. It is deleted only once its last write is more than 500 ms old.
                    if (fileInfo.Length == 0)
                    {
                        if (fileInfo.LastWriteTime.AddMilliseconds(500) < DateTime.Now)
                        {
                            fileInfo.Delete();
                        }
                        return null;
                    }

                    XDocument xDoc;
                    try
                    {
                        xDoc = XDocument.Load(_path);
                    }
                    catch (IOException)
                    {
                        return null;
                    }

                    var ser = new XmlSerializer(typeof (ProcessSyncLock));
                    // A parse or deserialization error falls to the outer catch and also yields
                    // null, which SetLock treats as a file it may delete.
                    return (ProcessSyncLock)ser.Deserialize(xDoc.CreateReader());
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
