using System;
using System.Data;
using valreza.AF.Core.Services;

namespace valreza.Learning.VersionManagement
{
    /// <summary>
    /// Describes a VersionUpdater responsible for managing updates of older versions of sqlserver certificate databases to the newest version.
    /// </summary>
    public interface IVersionUpdater
    {
        /// <summary>
        /// Updates the database structure of certificate to the current version.
        /// </summary>
        /// <param name="serviceFactory">The service factory to use during the update</param>
        /// <param name="dbConnection">A connection to the database which should be updated.</param>
        void Update(IServiceFactory serviceFactory, IDbConnection dbConnection);

        /// <summary>
        /// Updates the database structure of certificate to the current version.
        /// </summary>
        /// <param name="serviceFactory">The service factory to use during the update</param>
        /// <param name="dbConnection">A connection to the database which should be updated.</param>
        /// <param name="runInDevelopmentUpdates">if set to <c>true</c> [run in development updates].</param>
        void Update(IServiceFactory serviceFactory, IDbConnection dbConnection, bool runInDevelopmentUpdates);

        /// <summary>
        /// Gets the assembly (numeric) version of certificate.
        /// </summary>
        /// <returns>The version of this assembly or null if something goes wrong during reading.</returns>
        Version GetAssemblyVersion(bool withRevision = false);

        /// <summary>
        /// Gets the certificate database (numeric) version.
        /// </summary>
        /// <returns>The version of the certificate database or null if something goes wrong during reading.</returns>
        Version GetDatabaseVersion();

        /// <summary>
        /// The action to execute after each update step is complete.
        /// </summary>
        event VersionUpdateStepCompletedEventHandler VersionUpdateStepCompleted;
        /// <summary>
        /// The action to execute before each update step starts.
        /// </summary>
        event VersionUpdateStepStartedEventHandler VersionUpdateStepStarted;
        /// <summary>
        /// The action to execute for notification of the update status during a batch.
        /// </summary>
        event VersionUpdateStepProcessingEventHandler VersionUpdateStepProcessing;
        /// <summary>
        /// Executes the version update step completed event.
        /// </summary>
        /// <param name="e">The <see cref="VersionUpdateStepCompletedEventArgs"/> instance containing the event data.</param>
        void OnVersionUpdateStepCompleted(VersionUpdateStepCompletedEventArgs e);
        /// <summary>
        /// Executes the event that is fired, when a new update step has started.
        /// </summary>
        /// <param name="e">The <see cref="VersionUpdateStepStartedEventArgs"/> instance containing the event data.</param>
        void OnVersionUpdateStepStarted(VersionUpdateStepStartedEventArgs e);


        /// <summary>
        /// Resets this instance and reinitializes the version numbers.
        /// </summary>
        void Reset();

        /// <summary>
        /// Check, if the assembly and database versions are equal. You can specify, that an automatic update should be run, when there is a difference between the assembly and database version.
        /// </summary>
        /// <param name="autoRunUpdater">if set to <c>true</c> the update will be started automatically if a difference is detected.</param>
        UpdateCheckResult CheckForUpdate(bool autoRunUpdater = false);
    }

    /// <summary>
    /// Delegate for handling the version update step completed event of the version updater.
    /// </summary>
    /// <param name="sender">The instance that sends the event.</param>
    /// <param name="e">The <see cref="VersionUpdateStepCompletedEventArgs"/> instance containing the event data.</param>
    public delegate void VersionUpdateStepCompletedEventHandler(object sender, VersionUpdateStepCompletedEventArgs e);
    /// <summary>
    /// The delegate definition for the version update step processing event.
    /// </summary>
    /// <param name="sender">The instance that sends the event.</param>
    /// <param name="e">The <see cref="VersionUpdateStepProcessingEventArgs"/> instance containing the event data.</param>
    public delegate void VersionUpdateStepProcessingEventHandler(object sender, VersionUpdateStepProcessingEventArgs e);
    /// <summary>
    /// Delegate for handling the version update step started event of the version updater.
    /// </summary>
    /// <param name="sender">The instance that sends the event.</param>
    /// <param name="e">The <see cref="VersionUpdateStepStartedEventArgs"/> instance containing the event data.</param>
    public delegate void VersionUpdateStepStartedEventHandler(object sender, VersionUpdateStepStartedEventArgs e);
}
