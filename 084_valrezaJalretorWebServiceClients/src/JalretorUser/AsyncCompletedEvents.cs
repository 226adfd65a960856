// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorUser {

    /// <summary>
    /// Handler for the end of a ChangePassword call; the args expose a bool result and messages,
    /// but no key.
    /// </summary>
    public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);

    public partial class ChangePasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Slot 0 the bool result, slot 1 the messages; each getter throws the stored error or a
        /// cancellation before reading.
        /// </summary>
        private object[] results;

        internal ChangePasswordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Unboxing to bool throws NullReferenceException if slot 0 is null.
                return ((bool)(this.results[0]));
            }
        }

        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    public partial class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// LoadTab returns a User array from slot 0; null or empty passes to the caller as it is.
        /// </summary>
        public User[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((User[])(this.results[0]));
            }
        }

        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public partial class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots for Save: 0 the bool result, 1 the key string read by Key, 2 the messages.
        /// </summary>
        private object[] results;

        /// <summary>
        /// The internal constructor means only this assembly builds these args; outside code only
        /// receives them in handlers.
        /// </summary>
        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <summary>
        /// Key reads slot 1, between the result and messages, so the slot order of the array must
        /// stay 0 result, 1 key, 2 messages.
        /// </summary>
        public string Key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    public delegate void ValidateUserCompletedEventHandler(object sender, ValidateUserCompletedEventArgs e);

    public partial class ValidateUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// ValidateUser returns a bool in slot 0 and messages in slot 1, the latter read by the
        /// aMessages property.
        /// </summary>
        private object[] results;

        internal ValidateUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <summary>
        /// Like the other getters, this throws the stored error or a cancellation exception rather
        /// than returning messages from a failed call.
        /// </summary>
        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
}
