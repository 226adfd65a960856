// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorSBU2 {

    /// <summary>
    /// Handlers of this type receive the outcome of one GetDimensionDesignation call; sender is
    /// whatever raised the event and e wraps the results array.
    /// </summary>
    public delegate void GetDimensionDesignationCompletedEventHandler(object sender, GetDimensionDesignationCompletedEventArgs e);

    public partial class GetDimensionDesignationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Filled once by the constructor and never changed; slot 0 holds the call's return value
        /// and slot 1 its messages, and each getter below reads its own fixed slot.
        /// </summary>
        private object[] results;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can build these args;
        /// exception, cancelled and userState go straight to AsyncCompletedEventArgs.
        /// </summary>
        internal GetDimensionDesignationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // RaiseExceptionIfNecessary throws before the array is touched: a
                // TargetInvocationException wrapping Error when the call failed, or an
                // InvalidOperationException when it was cancelled, so a failed or cancelled call
                // never reaches the indexing below.
                this.RaiseExceptionIfNecessary();
                // A null slot yields a null string; a slot holding anything but a string throws
                // InvalidCastException.
                return ((string)(this.results[0]));
            }
        }

        public Message[] Messages {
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
        /// Slot 0 carries a single SBU2 record and slot 1 the messages array, read by the messages
        /// property below.
        /// </summary>
        public SBU2 Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SBU2)(this.results[0]));
            }
        }

        public Message[] messages {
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
        /// LoadTab returns an array of SBU2 records in slot 0; an empty or null array passes
        /// through to the caller unchanged.
        /// </summary>
        public SBU2[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SBU2[])(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public partial class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// For Save the array has three slots: 0 the success flag, 1 the key string, 2 the
        /// messages.
        /// </summary>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Unboxing to bool throws NullReferenceException if slot 0 is null, unlike the
                // reference-type casts of the other getters.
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

    public delegate void SaveTabCompletedEventHandler(object sender, SaveTabCompletedEventArgs e);

    public partial class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <summary>
        /// keyTab reads a string array from slot 1, between the bool result in slot 0 and the
        /// messages in slot 2.
        /// </summary>
        public string[] keyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}
