using System;
using valreza.Jalretor.WebServiceClients.JalretorSession;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// A login session of the Jalretor services as JalretorSessionManager pools it: the session data
    /// sent at login, the id the service returned, and when it was last handed out.
    /// </summary>
    public class JalretorSessionContainer
    {
        private readonly Session _session;
        private readonly string _sessionId;

        public JalretorSessionContainer(Session session, string sessionId)
        {
            _session = session;
            _sessionId = sessionId;
            LastUsage = DateTime.Now;
        }

        /// <summary>
        /// Each read counts as a use of the session, which keeps it fresh in the pool.
        /// </summary>
        public string SessionId
        {
            get
            {
                LastUsage = DateTime.Now;
                return _sessionId;
            }
        }

        public string User
        {
            get { return _session.User; }
        }

        public DateTime LastUsage { get; private set; }

        public bool IsClosed { get; private set; }

        public void MarkAsClosed()
        {
            IsClosed = true;
        }
    }
}
