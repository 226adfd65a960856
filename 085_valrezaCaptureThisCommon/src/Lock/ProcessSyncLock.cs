/*
 * Describes who holds a lock: process id, thread id, machine name, a fresh Guid per record, and a
 * time window. CreateForCurrentProcess fills these from the caller's context. XmlSerializer turns
 * the record into XML and back through its public read-write properties. Equality and the hash
 * code use only the four identity fields and ignore both times.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;

namespace valreza.CaptureThis.Common.Lock
{
    [Serializable]
    public class ProcessSyncLock 
    {
        private int _processId;
        private string _computername;
        private DateTime _lockedSince;
        private DateTime _lockedUntil;
        private int _threadId;
        private Guid _guid;

        public static ProcessSyncLock CreateForCurrentProcess()
        {
            // LockedUntil is ten seconds after LockedSince, both in local time; a record locked at
            // T expires at T + 10 000 ms. DateTime.Now is read twice, so the span can differ
            // slightly.
            return new ProcessSyncLock()
                          {
                              ProcessId = Process.GetCurrentProcess().Id,
                              Guid = Guid.NewGuid(),
                              ThreadId = Thread.CurrentThread.ManagedThreadId,
                              Computername = Environment.MachineName,
                              LockedSince = DateTime.Now,
                              LockedUntil = DateTime.Now.AddMilliseconds(10000d),
                          };
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public int ProcessId
        {
            get { return _processId; }
            set { _processId = value; }
        }

        public string Computername
        {
            get { return _computername; }
            set { _computername = value; }
        }

        public DateTime LockedSince
        {
            get { return _lockedSince; }
            set { _lockedSince = value; }
        }

        public DateTime LockedUntil
        {
            get { return _lockedUntil; }
            set { _lockedUntil = value; }
        }

        public int ThreadId
        {
            get { return _threadId; }
            set { _threadId = value; }
        }

        protected bool Equals(ProcessSyncLock other)
        {
            // Comparing the Guid as well means two records made on the same thread of the same
            // process are still different owners.
            return _processId == other._processId && string.Equals(_computername, other._computername) && _threadId == other._threadId && _guid.Equals(other._guid);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ProcessSyncLock)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the same four fields as Equals, multiplying by 397 and XOR-ing at each
                // step; unchecked lets the products wrap instead of throwing on overflow.
                int hashCode = _processId;
                hashCode = (hashCode * 397) ^ (_computername != null ? _computername.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _threadId;
                hashCode = (hashCode * 397) ^ _guid.GetHashCode();
                return hashCode;
            }
        }
    }
}
