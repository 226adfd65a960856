// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {

    public delegate void GetPrintInfoCompletedEventHandler(object sender, GetPrintInfoCompletedEventArgs e);

    public partial class GetPrintInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only indexes 0 and 1 are read; the order of outputs passed in decides which value each
        /// holds.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Only code in this assembly can create it; the call's error, cancel flag and user state
        /// are passed to the base.
        /// </summary>
        internal GetPrintInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public DunningProposalPrintInfo[] Result {
            get {
                // Rethrows a failed or cancelled call's outcome before index 0 is cast, so a
                // handler never gets a partial result.
                this.RaiseExceptionIfNecessary();
                return ((DunningProposalPrintInfo[])(this.results[0]));
            }
        }

        /// <summary>
        /// Lower-case messages, unlike the Messages of the cost-centre events; a handler must use
        /// this exact name.
        /// </summary>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    public delegate void GetPrintInfoTestCompletedEventHandler(object sender, GetPrintInfoTestCompletedEventArgs e);

    public partial class GetPrintInfoTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The test variant carries only a Result; any further entries in the array are never read.
        /// </summary>
        private object[] results;

        internal GetPrintInfoTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Same index, type and exception check as GetPrintInfo's Result.
        /// </summary>
        public DunningProposalPrintInfo[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DunningProposalPrintInfo[])(this.results[0]));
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
        /// A cast to a reference array: a null at index 0 comes back as null instead of throwing.
        /// </summary>
        public DunningProposal[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DunningProposal[])(this.results[0]));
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
        /// <summary>
        /// As with GetPrintInfoTest, only index 0 is exposed, and the test load has no messages
        /// property.
        /// </summary>
        private object[] results;

        internal LoadTabTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public DunningProposal[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Reading Result on a cancelled call throws InvalidOperationException from the
                // check above instead of returning null.
                return ((DunningProposal[])(this.results[0]));
            }
        }
    }
}
