/*
 * Wraps one RecognitionManager with an instance number and a busy flag. The constructor takes the
 * number from a shared static counter and initializes the manager with the given connection; an
 * initialization failure propagates, so no wrapper is created. LockManager and ReleaseManager set
 * and clear IsBusy under a per-instance lock, while the manager stays reachable through the
 * property whatever the flag says.
 */
namespace valreza.Recognition.LearningSolution
{
    using valreza.Data;

    using System;

    public class ThreadSafeRecognitionManagerWrapper
    {
        private readonly RecognitionManager recognitionManager;

        private readonly object lockObj;

        private static readonly object StaticLockObj = new object();

        private static int instancecount;

        public ThreadSafeRecognitionManagerWrapper(IDBConnection connection)
        {

            // The increment and the read happen under one static lock, so concurrent constructions
            // get distinct ids starting at 1.
            lock (StaticLockObj)
            {
                instancecount++;
                this.InstanceId = instancecount;
            }
            // Initialize internal recognitionmanager
            this.recognitionManager = new RecognitionManager();
            try
            {
                this.recognitionManager.Initialize(connection);
            }
            catch (Exception)
            {
                throw;
            }
           
            
            this.lockObj = new object();
        }


        public bool IsBusy { get; private set; }

        public int InstanceId { get; private set; }

        public RecognitionManager RecognitionManager
        {
            get
            {
                return this.recognitionManager;
            }
        }

        public void LockManager()
        {
            lock (this.lockObj)
            {
                this.IsBusy = true;
            }
        }

        public void ReleaseManager()
        {
            lock (this.lockObj)
            {
                this.IsBusy = false;
            }
        }
    }
}
