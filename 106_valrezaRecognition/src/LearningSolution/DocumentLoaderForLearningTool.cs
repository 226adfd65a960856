/*
 * Wraps a ManagerForTraining that Initialize creates for a learning or completion mode, and runs
 * recognition through it, either over a whole learning file container or for one file. The
 * manager's started and completed events are passed on as this class's DocumentRecognitionStarted
 * and DocumentRefreshCompletedInternal events. Exceptions thrown by subscribers are logged and are
 * not passed back into the manager. Initialize must run first, because every non-empty public
 * method throws while the manager is missing. RefreshFiles and RefreshFile share one lock, so on
 * one instance only one of them runs at a time, and each stops any running recognition before
 * starting its own.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition;
using Ninject;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Data;
using valreza.Learning.Core.Services;
using valreza.Workflow.Core;


namespace valreza.Recognition.LearningSolution
{
    public class DocumentLoaderForLearningTool : valreza.Learning.Core.ServiceBase.ServiceBase, IDocumentLoaderForLearningTool
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentLoaderForLearningTool));

        /// <summary>
        /// Held for the whole of RefreshFiles and RefreshFile. StopRecognition,
        /// RefreshStatisticForDocument and the event handlers do not take it.
        /// </summary>
        private readonly Object _recognitionRunningLock = new Object();

        /// <summary>
        /// Null until Initialize runs, and every guarded public method checks it. Each refresh call
        /// overwrites its Mode, so the mode given to Initialize holds only until the first refresh.
        /// </summary>
        private ManagerForTraining _managerForTraining;


        /// <summary>
        /// Creates a new manager and subscribes to its events. Calling it again replaces the
        /// manager that all other methods use.
        /// </summary>
        public void Initialize(ManagerMode mode)
        {
            DebugCTTools.WriteLine4Debug(string.Format("RecognitionRunner.Initialize: {0}", mode), true);
            // Checked only in debug builds. There Standard mode fails the assertion, while release
            // builds accept it without complaint.
            System.Diagnostics.Debug.Assert(mode != ManagerMode.Standard, "Sollte nur im Learning oder Completion verwendet werden.");

            _managerForTraining = new ManagerForTraining();
            _managerForTraining.Mode = mode;
            _managerForTraining.DocumentRecognitionCompletedInternal += recognitionManager_DocumentRecognitionCompleted;
            _managerForTraining.DocumentRecognitionStarted += recognitionManager_DocumentRecognitionStarted;
        }

        public void RefreshStatisticForDocument(LearningFile learningFile, Profile profile)
        {
            if (_managerForTraining == null) throw new OperationCanceledException("Initialize first!");

            _managerForTraining.RefreshStatisticForDocument(learningFile,profile);
        }

        /// <summary>
        /// Runs on whatever thread the manager raises the event from. A subscriber's exception is
        /// logged and swallowed here, so it never reaches the manager.
        /// </summary>
        private void recognitionManager_DocumentRecognitionStarted(object sender, DocumentRecognitionStartedEventArgs e)
        {
            try
            {
                OnDocumentStarted(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same shielding for the completed event, which is passed on as
        /// DocumentRefreshCompletedInternal.
        /// </summary>
        private void recognitionManager_DocumentRecognitionCompleted(object sender, DocumentRecognitionCompletedEventArgs e)
        {
            try
            {
                OnDocumentRecognized(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void StopRecognition()
        {
            if (_managerForTraining == null) throw new OperationCanceledException("Initialize first!");

            _managerForTraining.StopRecognition();
        }


        public void RefreshFiles(LearingFileContainer container, Profile profile, ManagerMode managerMode,int fingerprintId)
        {
            // Unlike the other guards, this one throws ApplicationException. A null container is
            // checked after it and simply returns, without stopping a recognition that is already
            // running.
            if (_managerForTraining == null) throw new ApplicationException("Initialize(IMainManager manager) not invoked!");
            if (container == null) return;
            
            try
            {
                lock (_recognitionRunningLock)
                {
                    // Halts any recognition the manager is still running before the mode is
                    // changed and the new run begins.
                    StopRecognition();
                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();
                    DebugCTTools.WriteLine4Debug("Start DocumentLoaderForLearningTool.RefreshFiles", true);
                    _managerForTraining.Mode = managerMode;
                    // The third argument is passed as null. The elapsed time logged below is
                    // measured around this call only.
                    _managerForTraining.Recognize(container, profile,null,fingerprintId);
                    watch.Stop();
                    DebugCTTools.WriteLine4Debug(string.Format("Finish DocumentLoaderForLearningTool.RefreshFiles in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watch.Elapsed)), true);
                    watch.Stop();
                    DebugCTTools.WriteLine4Debug(string.Format("Finish DocumentLoaderForLearningTool.RefreshFiles in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watch.Elapsed)), true);

                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown unchanged, so callers still see them. The lock is
                // released as the exception leaves the lock block.
                _log.Error(ex);
                throw;
            }
        }

        public void RefreshFile(LearingFileContainer container,Profile profile, ManagerMode managerMode, LearningFile learningFile, int fingerprintId)
        {
            if (_managerForTraining == null) throw new ApplicationException("Initialize(IMainManager manager) not invoked!");
            if (container == null) return;
            try
            {
                lock (_recognitionRunningLock)
                {
                    StopRecognition();

                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();
                     // learningFile is dereferenced here, so it must not be null. A null file ends
                     // in an exception that is logged and rethrown.
                     DebugCTTools.WriteLine4Debug("Start DocumentLoaderForLearningTool.RefreshFile: " + learningFile.ArchiveId, true);
                    _managerForTraining.Mode = managerMode;
                    // The third argument is null, as in RefreshFiles, and the container is handed
                    // over together with the single file.
                    _managerForTraining.RefreshFile(learningFile,profile, null, container, fingerprintId);
                    watch.Stop();
                     // Unlike RefreshFiles, this logs the duration as raw milliseconds.
                     DebugCTTools.WriteLine4Debug(string.Format("End {0}.RefreshFile: {1} in {2}ms", nameof(DocumentLoaderForLearningTool), learningFile.ArchiveId, watch.ElapsedMilliseconds), true);

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public event DocumentRecognitionStartedEventHandler DocumentRecognitionStarted;
        public event DocumentRecognitionCompletedInternalEventHandler DocumentRefreshCompletedInternal;

        /// <summary>
        /// The null check skips raising the event when nobody has subscribed. OnDocumentRecognized
        /// follows the same pattern for DocumentRefreshCompletedInternal.
        /// </summary>
        private void OnDocumentStarted(DocumentRecognitionStartedEventArgs e)
        {
            if (DocumentRecognitionStarted != null)
            {
                DocumentRecognitionStarted(this, e);
            }
        }

        private void OnDocumentRecognized(DocumentRecognitionCompletedEventArgs e)
        {
            if (DocumentRefreshCompletedInternal != null)
            {
                DocumentRefreshCompletedInternal(this, e);
            }
        }

        private void HandleException(Exception ex)
        {
            _log.Error(ex);
        }

        /// <summary>
        /// Stamps the manager's CurrentReleaseDate with the local time, not UTC.
        /// </summary>
        public void SetReleaseFromRecognitionManagerToNow()
        {
            if (_managerForTraining == null) throw new OperationCanceledException("Initialize first!");

            _managerForTraining.CurrentReleaseDate = DateTime.Now;
        }

        public void ReInitializeSupplierFpAnalyzer()
        {
        }

        public void RunDmsFingerprintRecognition(LearingFileContainer learingFileContainer, Profile profile, List<DmsFingerprint> dmsFps, IMainManager manager)
        {
        }

        public void RunSupplierFingerprintRecognition(LearingFileContainer learingFileContainer, Profile profile, List<SupplierFingerprint> vfps, IMainManager manager, int clientId)
        {
        }
    }
}
