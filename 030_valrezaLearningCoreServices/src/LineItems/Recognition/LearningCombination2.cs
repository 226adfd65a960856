using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Groups the format container, information container, trained line items and field table type
    /// that are used together. The information container starts as a new empty instance, while the
    /// format container and the trained items start null until they are assigned.
    /// </summary>
    public class LearningCombination2
    {
        #region Fields

        private LineItemFormatContainer _formatContainer;
        private LineItemInformationContainer _informationeContainer = new LineItemInformationContainer();
        private List<TrainedLineItem> _trainedLineItems;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Gets or sets the format container.
        /// </summary>
        /// <value>
        /// The format container.
        /// </value>
        public LineItemFormatContainer FormatContainer
        {
            get { return _formatContainer; }
            set { _formatContainer = value; }
        }

        /// <summary>
        /// Gets or sets the information container.
        /// </summary>
        /// <value>
        /// The information container.
        /// </value>
        public LineItemInformationContainer InformationContainer
        {
            get { return _informationeContainer; }
            set { _informationeContainer = value; }
        }

        /// <summary>
        /// Gets or sets the trained line items.
        /// </summary>
        /// <value>
        /// The trained line items.
        /// </value>
        public List<TrainedLineItem> TrainedLineItems
        {
            // Returns the stored list itself, so changes a caller makes to it are seen by every
            // other holder.
            get { return _trainedLineItems; }
            set { _trainedLineItems = value; }
        }

        /// <summary>
        /// Gets or sets the fieldtable.
        /// </summary>
        /// <value>
        /// The type of the fieldtable.
        /// </value>
        public FieldtableType FieldtableType{ get; set; }

        #endregion //Properties
    }
}
