/*
 * Supplies one shared FeatureManager, set up for classifier features with caching turned off,
 * through a lazily created process-wide instance. It also holds a switch for using picture
 * features, which defaults to on.
 */
using System;
using valreza.DocumentClassifier.ManagerKlassen;
using valreza.DocumentClassifier.Data;
using valreza.DocumentClassifier.NeuronalNetwork;

namespace valreza.DocumentClassifier
{
    public class FeatureManager2
    {
        // Singleton motiviert
        private static readonly object _syncRoot = new Object();
        private static volatile FeatureManager2 _instance;
        /// <summary>
        /// Double-checked locking: the second null test inside the lock stops two threads that both
        /// saw null from creating two instances, and the volatile field lets other threads see the
        /// finished object.
        /// </summary>
        public static FeatureManager2 Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new FeatureManager2();
                    }
                }

                return _instance;
            }
        }
        private FeatureManager featManagerClassifying = null;
        public FeatureManager FeatManagerClassifying
        {
            get
            {
                return featManagerClassifying;
            }
            set
            {
                featManagerClassifying = value;
            }
        }

        

        bool _usePictureFeatures = true;

        private FeatureManager2()
        {
            featManagerClassifying = new FeatureManager(FeatureManager.FeatureStyle.ClassifierFeatures);
            featManagerClassifying.UseCache = false;
        }
        public bool UsePictureFeatures
        {
            get
            {
                return _usePictureFeatures;
            }
            set
            {
                _usePictureFeatures = value;
            }
        }
    }
}
