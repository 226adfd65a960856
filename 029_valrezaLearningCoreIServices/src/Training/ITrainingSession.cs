using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using System;

namespace valreza.Learning.Core.IServices.Training
{
    /// <summary>
    /// State of the file that is currently in training.
    /// </summary>
    public interface ITrainingSession
    {
        #region properties
        /// <summary>
        /// Doctype of <see cref="LearningFile"/>.
        /// </summary>
        Doctype ChosenDoctype { get; set; }

        /// <summary>
        /// Learning file of current file in training.
        /// </summary>
        LearingFileContainer LearningFileContainer { get; set; }

        /// <summary>
        /// Supplier of current file.
        /// </summary>
        Supplier CurrentSupplierInTraining { get; set; }

        /// <summary>
        /// The learning file "
        /// </summary>
        LearningFile LearningFile { get; }

        /// <summary>
        /// The current archiveId
        /// </summary>
        string CurrentArchiveId { get; }

        #endregion
        #region methods

        /// <summary>
        /// CloseTraining ends the session; Reset clears its state.
        /// </summary>
        void CloseTraining();
        void Reset();

        /// <summary>
        /// Clears the session and starts the lock timer.
        /// </summary>
        void ResetAndStartLockTimer();

        /// <summary>
        /// Returns the fingerprint id if one exists for the supplier and doctype
        /// </summary>
        /// <returns></returns>
        Int32 GetFingerprintId();

        #endregion
    }
}
