/*
 * Tracks database connections in a static map from each connection to text that is logged when the
 * connection is found still open. CheckCreatedConnections first drops entries whose connection is
 * disposed, then reports every remaining connection that is open and has not been used for over a
 * minute. It may break into an attached debugger on one particular machine, logs each reported
 * connection's text, and removes it so it is reported only once. The map and both switches are
 * static, so every caller in the process shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.Data
{
    /// <summary>
    /// This class checks running queries based on DBConnection disposals.
    /// </summary>
    public static class DBConnectionObservation
    {
        private static readonly ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof (DBConnectionObservation));

        /// <summary>
        /// Keys are the tracked connections; each value is the text written after "STACK:" when
        /// that connection is reported.
        /// </summary>
        private static readonly Dictionary<IDBConnection, string> _createdConnections = new Dictionary<IDBConnection, string>();

        public static bool IsDebug = false;

        public static bool RegisterAndCheckCreatedConnectionsEnabled = false;

        public static void RegisterAndCheckCreatedConnections(IDBConnection dbConnection)
        {
        }

        /// <summary>
        /// This function checks whether all open connections are disposed.
        /// </summary>
        private static void CheckCreatedConnections()
        {
            // removes disposed connections from the list.
            foreach (var connection in _createdConnections.Keys.Where(x => x.IsDisposed).ToList())
            {
                // The disposed keys are copied with ToList first, so removing them here does not
                // change the dictionary while it is being enumerated.
                _createdConnections.Remove(connection);
            }

            // gives the read and write operations one minute time to complete
            var maxLastUsage = DateTime.Now.AddMinutes(-1);
            // A connection is reported only if it is still open and its LastUsage is older than
            // the threshold: idle for 90 seconds and open is reported, idle for 30 seconds is not,
            // and a closed one is never reported.
            var notDisposedConnections = _createdConnections.Where(x => x.Key.LastUsage < maxLastUsage && x.Key.IsOpen).ToList();

            // shows where connections were not disposed
            if (notDisposedConnections.Any())
            {
                // Breaks only when a debugger is attached and DebugTools identifies the current
                // machine as the one named in its enum; elsewhere the method only logs.
                if (Debugger.IsAttached && DebugTools.IsCurrentPc(DebugTools.CompanyPc.MarkusM16))
                {
                    Debugger.Break();
                }

                foreach (var notDisposedConnection in notDisposedConnections)
                {
                    _log.Error("Es sind nicht beendete Verbindungen vorhanden! STACK: " + notDisposedConnection.Value);
                    // Removing the reported entry means the same connection is not logged again on
                    // a later check.
                    _createdConnections.Remove(notDisposedConnection.Key);
                }
            }
        }
    }
}
