using System;
using System.Collections.Generic;
using valreza.Converter.Export;

namespace valreza.Import
{
    /// <summary>
    /// Base class/interface for all ImportFileConfigurations
    /// </summary>
    [Serializable]
    public abstract class ImportFileConfigurationBase
    {
        #region Fields

        /// <summary>
        /// A new configuration is active until set otherwise.
        /// </summary>
        private bool _active = true;

        /// <summary>
        /// <see cref="IFileFilter"/>
        /// </summary>
        public List<IFileFilter> FileFilters { get; set; }
        /// <summary>
        /// <see cref="IFileOrder"/>
        /// </summary>
        public List<IFileOrder> FileOrders { get; set; }
        #endregion

        #region Properties

        
        
        /// <summary>
        /// Flag to determine, if the original files should be imported to CaptureThis.
        /// </summary>
        public bool ImportOriginalFilesInCaptureThis { get; set; }

        /// <summary>
        /// Gets or sets the name of the type which converts the Files to each other on Import.
        /// </summary>
        public string ImportTypeName { get; set; }

        /// <summary>
        /// Gets or sets the active.
        /// </summary>
        /// <value>
        /// The active.
        /// </value>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }
        #endregion
    }
}
