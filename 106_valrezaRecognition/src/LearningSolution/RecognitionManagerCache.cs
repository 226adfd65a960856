/*
 * Holds a single shared pool of at most ten ThreadSafeRecognitionManagerWrapper objects. It hands
 * out an idle wrapper whose connection matches the request, or creates a new one while there is
 * room. Lookup, creation and LockManager all run under one lock. When every slot is taken and none
 * matches, the caller receives null.
 */
using valreza.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Recognition.LearningSolution
{
    [System.Obsolete("Nicht mehr verwenden!")]
    public sealed class RecognitionManagerCache
    {
        private static readonly RecognitionManagerCache Instance = new RecognitionManagerCache();
        private const int MAXCACHEDITEMS = 10;

        private List<ThreadSafeRecognitionManagerWrapper> items;
        private readonly object lockObject = new object();

        /// <summary>
        /// Initializes a new instance of the RecognitionManagerCache class
        /// </summary>
        private RecognitionManagerCache()
        {
        }

        public static RecognitionManagerCache SingletonInstance
        {
            get
            {
                return Instance;
            }
        }

        private List<ThreadSafeRecognitionManagerWrapper> Items
        {
            // The list is created on first access with capacity MAXCACHEDITEMS; in this class it
            // is only accessed inside the lock.
            get { return this.items ?? (this.items = new List<ThreadSafeRecognitionManagerWrapper>(MAXCACHEDITEMS)); }
        }

        public ThreadSafeRecognitionManagerWrapper GetWrappedRecognitionManager(IDBConnection connection)
        {
            //for thread safe optimizations in DataBaseFactory
            DatabaseFactory.ReuseConnections = true;

            ThreadSafeRecognitionManagerWrapper recognitionManager;

            lock (this.lockObject)
            {
                // Picks the first wrapper that is not busy and whose manager's connection
                // CompareTo the requested one returns true.
                recognitionManager = Items.FirstOrDefault(x => !x.IsBusy && x.RecognitionManager.DBConnection.CompareTo(connection));

                // Example: with ten wrappers, all busy or on other connections, nothing is created
                // and the method returns null.
                if (recognitionManager == null && Items.Count < MAXCACHEDITEMS)
                {
                    recognitionManager = new ThreadSafeRecognitionManagerWrapper(connection);
                    Items.Add(recognitionManager);
                }

                if (recognitionManager != null)
                {
                    // The wrapper is locked before the pool lock is released, so selection and
                    // locking happen as one step for other callers.
                    recognitionManager.LockManager();
                    Debug.WriteLine("Erkennung rethrieving Manager " + recognitionManager.InstanceId);
                }
            }

            return recognitionManager;
        }
    }
}
