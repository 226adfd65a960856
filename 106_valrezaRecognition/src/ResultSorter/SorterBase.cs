/*
 * Shared base for result sorters. It holds serialisable configuration (an optional improvement, a
 * point multiplier, a points value and a normalise flag) and helpers that mark results valid or
 * add points to them. SortResults is virtual and returns null here, so each concrete sorter
 * overrides it. Improve brackets the improvement's own Improve call with PreSetRecognitionObjects
 * and PostSetRecognitionObjects on this sorter. CleanUp cleans the improvement before the base
 * object.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Improvements;
using System;
using System.ComponentModel;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// The base class vor all result sorters
    /// </summary>
    [Serializable]
    public abstract class SorterBase : RecognitionObjectBase, IResultSorter
    {
        private bool succeed = false;
        private bool improveAndNormalize = false;

        private int pointMultiplicator = 1;

        /// <summary>
        /// Stored as IImprove. The Improvement setter casts with 'as', so an assigned object that
        /// does not implement IImprove is stored as null.
        /// </summary>
        private IImprove improvement = null;

        private int points = 0;

        #region Public Functions

        #region Constructor

        protected SorterBase()
            : base()
        {
            ;
        }
        #endregion    // Constructor

        #region Overrides

        public override void CleanUp()
        {
            // The improvement is cleaned first, then the base object, and only if an improvement
            // is set.
            if(improvement != null)
                improvement.CleanUp();

            base.CleanUp();
        }

        /// <summary>
        /// Implementation of the improvements that has been set to this sorter
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public ImprovementResult Improve(RecognitionResult[] result)
        {
            if (Improvement != null)
            {
                // Pre and Post calls hand this sorter to the improvement around its Improve call.
                // When no improvement is set, null is returned.
                improvement.PreSetRecognitionObjects(this);
                ImprovementResult res = (Improvement as IImprove).Improve(result);
                improvement.PostSetRecognitionObjects(this);

                return res;
            }
            return null;
        }

        /// <summary>
        /// The settable improvement of this sorter
        /// </summary>
        [Browsable(true)]
        [valreza.AF.Common.Attributes.SerializeToScript(null, true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        [valreza.AF.Common.ShowConfiguration(typeof(ObjectConfiguration), "Improvement", "", "The improvements for the item:", 1, typeof(IImprove))]
        public object Improvement
        {
            get { return improvement; }
            // Non-IImprove values become null rather than throwing.
            set { improvement = value as IImprove; }
        }
        #endregion    // Overrides

        #endregion    // Public Functions

        #region Properties

        /// <summary>
        /// Indicates if the sorter has found items that can be set to valid loaders
        /// </summary>
        public bool Succeed
        {
            get { return succeed; }
            set { succeed = value; }
        }

        /// <summary>
        /// Sets the valid state of the given result to the given state.
        /// If the state is valid set the proper validity state
        /// </summary>
        /// <param name="state"></param>
        /// <param name="recResults"></param>
        public void SetValidState(bool state, RecognitionResult[] recResults)
        {
            // A null array is ignored, and so are null entries. Only state true changes anything:
            // false leaves each Validity as it was.
            if (recResults == null) return;

            foreach (RecognitionResult res in recResults)
            {
                if (res != null)
                {
                    if (state)
                        res.Validity = new ValidityContainer(
                            ValidityState.Valid,
                            ValiditySource.Validator,
                            MatchingValidity.Unknown);

                }
            }
            return;
        }

        /// <summary>
        /// Adds the given amount to each non-null result's Points, so repeated calls accumulate.
        /// For example, a result with 3 points becomes 5 after SetPoints(2, ...), and a negative
        /// amount lowers it.
        /// </summary>
        public void SetPoints(int Points, RecognitionResult[] recResults)
        {
            if (recResults == null) return;

            foreach (RecognitionResult res in recResults)
            {
                if (res != null)
                {
                    res.Points += Points;
                }
            }
            return;
        }

        /// <summary>
        /// Returns teh object to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Sorter";
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        [Browsable(true)]
        public bool ImproveAndNormalize
        {
            get { return improveAndNormalize; }
            set { improveAndNormalize = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        [Browsable(true)]
        [valreza.AF.Common.ShowConfiguration(typeof(IntegerConfiguration), "", "", "Select the point multiplicator", 5)]
        public int PointMultiplicator
        {
            get { return pointMultiplicator; }
            set { pointMultiplicator = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        [Browsable(true)]
        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        #endregion  //Properties

        #region Virtual Functions
        /// <summary>
        /// The base implementation returns null, meaning no sorted results.
        /// </summary>
        public virtual RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            return null;
        }
        #endregion  //Virtual Functions
    }
}
