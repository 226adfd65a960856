/*
 * Runs a configured chain of result sorters over the same groups of recognition results, each
 * sorter receiving the previous one's output. Around each sorter's SortResults call, the builder
 * passes itself to that sorter through PreSetRecognitionObjects and PostSetRecognitionObjects. The
 * chain stops early in three cases: a sorter reports success in Order mode, a sorter returns null,
 * or TakeIfOneHit is set and one group remains. The final ordering follows SortingType: Order
 * keeps the chain's order, while Points ranks the groups by total points.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System.ComponentModel;
using System;
using System.Linq;
using valreza.Recognition.ResultSorter;

namespace valreza.Recognition.Recognition.ResultSorter
{
    [Serializable]
    public class ResultSorterBuilder : SorterBase
    {
        #region Fields
        /// <summary>
        /// When true, a single remaining group ends the chain even if later sorters are configured.
        /// </summary>
        bool takeIfOneHit = false;
        /// <summary>
        /// Order keeps the sequence produced by the sorters and lets a succeeding sorter stop the
        /// chain; Points re-ranks by summed points at the end.
        /// </summary>
        private SortingType sortingType = SortingType.Order;
        #endregion

        #region Properties
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Take result is only one combination is left:", 3)]
        public bool TakeIfOneHit
        {
            get { return takeIfOneHit; }
            set { takeIfOneHit = value; }
        }

        [Browsable(true)]
        [SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "The sortingtype:", 1)]
        public SortingType SortingType
        {
            get { return sortingType; }
            set { sortingType = value; }
        }

        /// <summary>
        /// Gets or sets the result sorters.
        /// </summary>
        /// <value>The result sorters.</value>
        [Browsable(true)]
        [SerializeToScript]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object[] ResultSorter
        {
            get { return resultSorter; }
            set { resultSorter = value; }
        }
        /// <summary>
        /// The loops cast every entry to IResultSorter, so each element must implement that
        /// interface or the cast throws.
        /// </summary>
        private object[] resultSorter;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSorterBuilder"/> class.
        /// </summary>
        public ResultSorterBuilder()
        {

            if (resultSorter != null)
            {
                foreach (IResultSorter recObj in resultSorter)
                {
                    recObj.Dimension = Dimension;
                }
            }
        }
        #endregion

        #region Methods

        #region Recognition

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }
            if (Testmode)
                AddDetail("Start sorting with results", resultsArray);

            if (resultSorter != null)
            {
                foreach (IResultSorter curResultSorter in resultSorter)
                {
                    curResultSorter.PreSetRecognitionObjects(this);
                    // resultsArray is replaced by each sorter's output, so later sorters see
                    // earlier reorderings and the points added to the results.
                    resultsArray = curResultSorter.SortResults(resultsArray);
                    curResultSorter.PostSetRecognitionObjects(this);

                    if (Testmode)
                        AddDetail("results after " + curResultSorter.ToString(), resultsArray);

                    // In Order mode a succeeding sorter ends the chain; a null result ends it in
                    // every mode and makes the method return null.
                    if ((sortingType == SortingType.Order  && curResultSorter.Succeed) || resultsArray == null)
                    {
                        if (Testmode)
                        {
                            if (sortingType == SortingType.Order && curResultSorter.Succeed)
                            {
                                AddDetail("sorter returned succed (Sorting type order). stopping analysis");
                            }
                            else
                            {
                                AddDetail("resultsarray is null");
                            }
                        }
                        break;
                    }

                    // Reached only after the null test above, so Length is read on a non-null
                    // array.
                    if (resultsArray.Length == 1 && takeIfOneHit)
                    {
                        if (Testmode)
                            AddDetail("Only one result left. Taking last result.");
                        break;
                    }
                    
                }

            }

            if (resultsArray == null)
                return null;

            // Order mode only drops null groups and keeps their sequence.
            if (sortingType == SortingType.Order)
                return resultsArray.Where(c => c != null).ToArray();
            else  if (sortingType == SortingType.Points)
            {
                if (Testmode)
                    AddDetail("Sorting results", resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points)).ToArray());
                // Example: groups whose points total 150 and 90 come out in that order, however
                // the chain left them.
                return resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points)).ToArray();      
            }
            else
                return resultsArray;
        }

        public override String ToString()
        {
            return "Sorting Builder";
        }

        #endregion

        #endregion
    }
    
    
}
