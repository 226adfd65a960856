// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorPosting {

    /// <summary>
    /// Handler type for the completion of an asynchronous LoadTab in this namespace. It is a
    /// separate type from the delegates of the same name in the other service namespaces.
    /// </summary>
    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    public partial class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the outcome values in the order the getters read them: postings in slot 0 and
        /// messages in slot 1.
        /// </summary>
        private object[] results;

        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public Posting[] Result {
            get {
                // When Error is set or the call was cancelled, this throws instead of returning,
                // so a handler must check Error before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((Posting[])(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void LoadTabTestCompletedEventHandler(object sender, LoadTabTestCompletedEventArgs e);

    public partial class LoadTabTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadTabTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// LoadTabTest carries no messages, so only slot 0 is read and a one-element results array
        /// is enough.
        /// </summary>
        public Posting[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Posting[])(this.results[0]));
            }
        }
    }

    public delegate void SettleCompletedEventHandler(object sender, SettleCompletedEventArgs e);

    public partial class SettleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SettleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null in slot 0 makes the unboxing throw NullReferenceException, whereas the
                // array getters return null.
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

    /// <summary>
    /// UndoSettle shares the layout of Settle: a bool in slot 0 and messages in slot 1.
    /// </summary>
    public delegate void UndoSettleCompletedEventHandler(object sender, UndoSettleCompletedEventArgs e);

    public partial class UndoSettleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UndoSettleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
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
}
