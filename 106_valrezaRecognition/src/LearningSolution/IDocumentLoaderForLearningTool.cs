/*
 * Declares what a learning tool needs in order to load documents and refresh their recognition. An
 * implementation is initialized with a ManagerMode. It refreshes either every file in a
 * LearingFileContainer or a single LearningFile, for a given profile and fingerprint id, and it
 * exposes a recognition-started event and a refresh-completed event. It also exposes learning
 * settings, an event manager and a service factory, and it can rebuild its supplier fingerprint
 * analyzer or recompute the statistic for one document.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;

using LearningSettings = valreza.CaptureThis.Common.Workflow.LearningSettings;

namespace valreza.Recognition.LearningSolution
{
	public interface IDocumentLoaderForLearningTool
	{
		void Initialize(ManagerMode mode);
		void RefreshFiles(LearingFileContainer container, Profile profile, ManagerMode managerMode, int fingerprintId);
		void RefreshFile(LearingFileContainer container, Profile profile, ManagerMode managerMode, LearningFile learningFile, int fingerprintId);
		event DocumentRecognitionStartedEventHandler DocumentRecognitionStarted;
		event DocumentRecognitionCompletedInternalEventHandler DocumentRefreshCompletedInternal;

		/// <summary>
		/// Marked Obsolete, so every caller gets a compiler warning; it takes supplier
		/// fingerprints, a main manager and a client id.
		/// </summary>
		[Obsolete]
		void RunSupplierFingerprintRecognition(LearingFileContainer learingFileContainer, Profile profile, List<SupplierFingerprint> vfps, IMainManager manager, int clientId);

		[Obsolete]
		void RunDmsFingerprintRecognition(LearingFileContainer learingFileContainer, Profile profile, List<DmsFingerprint> dmsFps, IMainManager manager);

		LearningSettings LearningSettings { get; }
		IEventManager EventManager { get; }
		IServiceFactory ServiceFactory { get; }
		IService ReuseUnitOfWork(IUnitOfWork unitOfWork);
		void SetReleaseFromRecognitionManagerToNow();
		void ReInitializeSupplierFpAnalyzer();
		void RefreshStatisticForDocument(LearningFile learningFile, Profile profile);
	}
}
