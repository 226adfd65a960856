/*
 * Mutable maintenance notice with an on/off flag, a message, a login permission and an active-from
 * and expire time; GetCopy builds a separate entry from these five settings.
 */
using System;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Domain
{
    public class MaintenanceEntry : EntityBase
    {
        #region Fields

        private int _id;
        private bool _active;
        private string _message;
        private bool _allowUserLogin;
        private DateTime _expireTime;
        private DateTime _activeFromTime;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new entry and sets the five settings from this one; a null message becomes an
        /// empty string in the copy, while _id is not set and stays at the new entry's default.
        /// </summary>
        public MaintenanceEntry GetCopy()
        {
            var maintenanceEntry = new MaintenanceEntry();

            maintenanceEntry.Active = _active;
            maintenanceEntry.AllowUserLogin = _allowUserLogin;
            maintenanceEntry.Message = _message ?? "";
            maintenanceEntry.ExpireTime = _expireTime;
            maintenanceEntry.ActiveFromTime = _activeFromTime;

            return maintenanceEntry;
        }

        #endregion

        #region Properties

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public bool AllowUserLogin
        {
            get { return _allowUserLogin; }
            set { _allowUserLogin = value; }
        }

        public DateTime ExpireTime
        {
            get { return _expireTime; }
            set { _expireTime = value; }
        }

        public DateTime ActiveFromTime
        {
            get { return _activeFromTime; }
            set { _activeFromTime = value; }
        }

        public override string ToString()
        {
            // A null message formats as empty, so the result is just the two spaces followed by
            // the expire time.
            return string.Format("{0}  {1}", _message, _expireTime);
        }

        #endregion
    }
}
