using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Domain.ValueObjects.Files
{
    /// <summary>
    /// Event data for a document type change; the old type can be null when it is not known.
    /// </summary>
    public class DoctypeChangedEventArgs : EventArgs
    {
        #region Class Fields
        Doctype newDoctype;
        Doctype oldDoctype;
        #endregion

        #region Class Properties
        /// <summary>
        /// The old Doctype
        /// </summary>
        public Doctype OldDoctype
        {
            get { return this.oldDoctype; }
            set { this.oldDoctype = value; }
        }

        /// <summary>
        /// The new Doctype
        /// </summary>
        public Doctype NewDoctype
        {
            get { return this.newDoctype; }
            set { this.newDoctype = value; }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="DoctypeChangedEventArgs" /> class.
        /// </summary>
        /// <param name="oldDoctype">Old assigned doctype if known.</param>
        /// <param name="newDoctype">The new assigned document type.</param>
        public DoctypeChangedEventArgs(Doctype oldDoctype, Doctype newDoctype)
        {
            this.oldDoctype = oldDoctype;
            this.newDoctype = newDoctype;
        }
        #endregion
    }

    /// <summary>
    /// Event data for a learning file that has been added.
    /// </summary>
    public class AddedLearningFileEventArgs : EventArgs
    {
        #region Class Fields
        LearningFile file;
        #endregion

        #region Class Properties
        /// <summary>
        /// Contains reference to the affected add file.
        /// </summary>
        public LearningFile File
        {
            get { return this.file; }
            set { this.file = value; }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="AddedLearningFileEventArgs" /> class.
        /// </summary>
        /// <param name="file">The affected add file.</param>
        public AddedLearningFileEventArgs(LearningFile file)
        {
            this.file = file;
        }
        #endregion
    }

    /// <summary>
    /// Event data for a learning file that has been removed.
    /// </summary>
    public class RemovedLearningFileEventArgs : EventArgs
    {
        #region Class Fields
        LearningFile file;
        #endregion

        #region Class Properties
        /// <summary>
        /// Contains reference to the affected removed file.
        /// </summary>
        public LearningFile File
        {
            get { return this.file; }
            set { this.file = value; }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="RemovedLearningFileEventArgs" /> class.
        /// </summary>
        /// <param name="file">The affected removed file.</param>
        public RemovedLearningFileEventArgs(LearningFile file)
        {
            this.file = file;
        }
        #endregion
    }

    public delegate void AddedLearningFileEventHandler(object sender, AddedLearningFileEventArgs e);

    public delegate void RemovedLearningFileEventHandler(object sender, RemovedLearningFileEventArgs e);
}
