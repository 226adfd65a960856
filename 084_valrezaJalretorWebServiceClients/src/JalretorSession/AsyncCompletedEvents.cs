// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorSession {

    /// <summary>
    /// Handlers of this type are called when an AllowOnlyWindowsUserLogin call ends; e holds the
    /// outcome or the error.
    /// </summary>
    public delegate void AllowOnlyWindowsUserLoginCompletedEventHandler(object sender, AllowOnlyWindowsUserLoginCompletedEventArgs e);

    public partial class AllowOnlyWindowsUserLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only one slot is read here, the bool return value at index 0.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so these args are created only inside this assembly; the three trailing
        /// arguments go straight to the base AsyncCompletedEventArgs.
        /// </summary>
        internal AllowOnlyWindowsUserLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                // Throws the stored error or a cancellation exception first, so Result is only
                // read for a call that completed normally.
                this.RaiseExceptionIfNecessary();
                // Unboxing a null slot to bool throws NullReferenceException rather than returning
                // false.
                return ((bool)(this.results[0]));
            }
        }
    }

    public delegate void CreateGuiSessionIdCompletedEventHandler(object sender, CreateGuiSessionIdCompletedEventArgs e);

    public partial class CreateGuiSessionIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: 0 the bool result, 1 the key string, 2 the messages; the getters read them
        /// by these fixed indices, so the order the array is built in must match.
        /// </summary>
        private object[] results;

        internal CreateGuiSessionIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <summary>
        /// The key is a string cast, so a null slot reaches the caller as null and the caller has
        /// to check for it.
        /// </summary>
        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    /// <summary>
    /// Handler for the end of a Delete call; Delete reports a bool and messages but no key.
    /// </summary>
    public delegate void DeleteCompletedEventHandler(object sender, DeleteCompletedEventArgs e);

    public partial class DeleteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Two slots: 0 the bool result and 1 the messages array.
        /// </summary>
        private object[] results;

        internal DeleteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void LoadCompletedEventHandler(object sender, LoadCompletedEventArgs e);

    public partial class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Slot 0 holds a Session object; a null slot gives a null Result without throwing.
        /// </summary>
        public Session Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Session)(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void SaveBySpecificClientCompletedEventHandler(object sender, SaveBySpecificClientCompletedEventArgs e);

    public partial class SaveBySpecificClientCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same three-slot layout as Save below: bool result, key string, messages.
        /// </summary>
        private object[] results;

        internal SaveBySpecificClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    /// <summary>
    /// Handler for the end of a Save call, with the same three values as SaveBySpecificClient.
    /// </summary>
    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public partial class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result, key and messages read slots 0, 1 and 2; an array shorter than three throws
        /// IndexOutOfRangeException on the later getters.
        /// </summary>
        private object[] results;

        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    /// <summary>
    /// Handler for the end of a SaveTest call, whose args expose a single string result.
    /// </summary>
    public delegate void SaveTestCompletedEventHandler(object sender, SaveTestCompletedEventArgs e);

    public partial class SaveTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only slot 0 is read, and it holds a string rather than the bool the other save calls
        /// return.
        /// </summary>
        private object[] results;

        internal SaveTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler for the end of a TryWindowsLogin call; its args expose the result, the session
    /// key and messages under the names aSessionKey and aMessages.
    /// </summary>
    public delegate void TryWindowsLoginCompletedEventHandler(object sender, TryWindowsLoginCompletedEventArgs e);

    public partial class TryWindowsLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Slot 0 the bool result, slot 1 the session key read by aSessionKey, slot 2 the messages
        /// read by aMessages.
        /// </summary>
        private object[] results;

        internal TryWindowsLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <summary>
        /// Like every getter here, this one checks for an error or cancellation before reading, so
        /// after a failed or cancelled login reading the key throws instead of returning a value.
        /// </summary>
        public string aSessionKey {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}
