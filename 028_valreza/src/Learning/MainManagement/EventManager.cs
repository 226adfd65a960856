/*
 * Acts as a central hub through which the learning components publish notifications to any
 * listener that subscribes. Each On... trigger builds the matching event-args object from its
 * parameters and raises its event only when at least one handler is attached, so a trigger with no
 * subscribers does nothing. Most triggers pass this manager as the sender, but a few pass a
 * caller-supplied object instead. Dispose and DeleteAllEvents drop every subscription, and after
 * that all triggers stay silent until handlers subscribe again. Only the three progress triggers
 * also write an info log entry.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common.Logging;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Statistic;


namespace valreza.Learning.MainManagement
{
	/// <summary>
	/// Zentraler Wächter über Events
	/// </summary>
	public class EventManager : IEventManager, IDisposable
	{
		#region Fields

		/// <summary>
		/// Static, so every EventManager instance shares one logger; only OnProgressStarts,
		/// OnReportProgress and OnProgressEnds use it.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(EventManager));

		#endregion

		#region Events

		/// <summary>
		/// Handlers attached to any of these events are removed only by DeleteAllEvents or Dispose,
		/// so a subscriber stays reachable from this manager until one of them runs.
		/// </summary>
		public event DifferentVersionsFoundEventHandler					DifferentVersionsFound;
		public event ProgressEndsEventHandler							ProgressEnds;
		public event ProgressStartsEventHandler							ProgressStarts;
		public event ReportProgressEventHandler							ReportProgress;
		public event DoctypeCreatedEventHandler							DoctypeCreated;
		public event DoctypeDeletedEventHandler							DoctypeDeleted;
		public event TableDeletedEventHandler							TableDeleted;
		public event TableCreatedEventHandler							TableCreated;
		public event FieldCreatedEventHandler							FieldCreated;
		public event FieldDeletedEventHandler							FieldDeleted;
		public event AddedFieldsToProfileEventHandler					AddedFieldsToProfile;
		public event RemovedFieldsFromProfileEventHandler				RemovedFieldsFromProfile;
		public event AddedTablesToProfileEventHandler					AddedTablesToProfile;
		public event RemovedTablesFromProfileEventHandler				RemovedTablesFromProfile;
		public event RemovedDoctypesFromProfileEventHandler				RemovedDoctypedFromProfile;
		public event AddedDoctypesToProfileEventHandler					AddedDoctypesToProfile;
		public event LearningRuleDeletedEventHandler					LearningRuledDeleted;
		public event ProfileUpdatedEventHandler							ProfileUpdated;
		public event ProfileDeletedEventHandler							ProfileDeleted;
		/// <summary>
		/// Declared as plain EventHandler, but OnLookupsChanged raises it with a
		/// LookupRuleChangedEventArgs, so a handler must cast the args to read the lookup table and
		/// id.
		/// </summary>
		public event EventHandler										LookupsChanged;
		public event EventHandler										CustomSettingsChanged;
		public event SupplierStatisticReadyEventHandler					SupplierStatisticReady;
		public event ReportProgressEventHandler							ReportRecognitionProgress;
		public event TrainingEventHandler								TrainingRecognitionStarted;
		public event TrainingEventHandler								TrainingRecognitionCompleted;
		public event StatisticReportProgressEventHandler				StatisticDocumentReady;
		public event TrainingEventHandler								StatisticRefreshNeeded;
		public event EventHandler										DocumentMonitorRefreshNeeded;
		public event EventHandler										TrainingChanged;
		public event StatisticReportProgressEventHandler				StatisticReportProgress;
		public event EventHandler										LoggedOut;
		public event TrainingEventHandler								SupplierStatisticStarted;
		public event TrainingEventHandler								SupplierStatisticCompleted;
		public event FieldEventHandler									FieldOverviewNeedsReloading;
		public event TrainingEventHandler								SupplierStatisticRefreshNeeded;
		public event EventHandler										TrainingPermanentStatisticCheckNeeded;
		public event EventHandler										TrainedLineItemsChanged;
		public event EventHandler										TrainedLineItemDeleted;
		public event FieldElementControlInitializedEventHandler			FieldElementControlInitialized;
		public event TrainingDocumentFlowEventHandler					TrainingDocumentFlowCompleted;
		public event TrainingDocumentFlowEventHandler					TrainingDocumentFlowStateChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Has no setup: every event starts with no handlers, so all triggers do nothing until
		/// something subscribes.
		/// </summary>
		public EventManager()
        {
			
		}

		#endregion

		#region event triggers

		public void OnProgressEnds(string message)
		{
            if (ProgressEnds != null)
            {
				// The log entry is written only when a handler exists, because the check sits
				// inside the subscriber test; with no subscribers, nothing is logged even if info
				// logging is on.
				if (_log.IsInfoEnabled)
					_log.InfoFormatOrConsole("OnProgressEnds: {0}", message);

                ProgressEnds(this, new ProgressEndsEventArgs(message));
            }
		}
		
		public void OnDoctypeCreated(Doctype doctype)
		{
            if (DoctypeCreated != null)
            {
                DoctypeCreated(this, new DoctypeCreatedEventArgs(doctype));
            }
		}

		/// <summary>
		/// The noProgress default of false lets callers that show normal progress omit it; canStop
		/// and noProgress are passed to the args unchanged.
		/// </summary>
		public void OnProgressStarts(string message, bool canStop, bool noProgress = false)
		{
			if (ProgressStarts != null)
			{
				if (_log.IsInfoEnabled)
					_log.InfoFormatOrConsole("OnProgressStarts: {0}", message);

				ProgressStarts(this, new ProgressStartsEventArgs(message, canStop, noProgress));
			}
		}

		/// <summary>
		/// The progress value is passed through unchecked, and only the message is logged, not the
		/// number.
		/// </summary>
		public void OnReportProgress(string message, int progress)
		{
            if (ReportProgress != null)
            {
				if (_log.IsInfoEnabled)
					_log.InfoFormatOrConsole("OnReportProgress: {0}", message);

				ReportProgress(this, new ReportProgressEventArgs(message, progress));
			}
		}

		public void OnProfileDeleted(Profile profile)
		{
            if (ProfileDeleted != null)
            {
				ProfileDeleted(this, new ProfileDeletedEventArgs(profile));
            }
		}

		public void OnTableDeleted(LineItemTable table)
		{
			if (TableDeleted != null)
			{
				TableDeleted(this, new TableDeletedEventArgs(table));
			}
		}

		public void OnTableCreated(LineItemTable table)
		{
			if (TableCreated != null)
			{
				TableCreated(this, new TableCreatedEventArgs(table));
			}
		}

		public void OnFieldDeleted(Field field)
		{
            if (FieldDeleted != null)
            {
                FieldDeleted(this, new FieldDeletedEventArgs(field));
            }
		}

		public void OnFieldCreated(Field field)
		{
            if (FieldCreated != null)
            {
                FieldCreated(this, new FieldCreatedEventArgs(field));
            }
		}

		public void OnAddedFieldsToProfile(List<Field> fields, Profile profile)
		{
            if (AddedFieldsToProfile != null)
            {
                AddedFieldsToProfile(this, new AddedFieldsToProfileEventArgs(fields, profile));
            }
		}

		public void OnRemovedFieldsFromProfile(List<Field> fields, Profile profile)
		{
            if (RemovedFieldsFromProfile != null)
            {
                RemovedFieldsFromProfile(this, new RemovedFieldsFromProfileEventArgs(fields, profile));
            }
		}

		public void OnAddedTablesToProfile(List<LineItemTable> tables, Profile profile)
		{
            if (AddedTablesToProfile != null)
            {
                AddedTablesToProfile(this, new AddedTablesToProfileEventArgs(tables, profile));
            }
		}

		/// <summary>
		/// Unlike the other profile add and remove triggers, this one takes no profile, so its args
		/// carry only the list of tables.
		/// </summary>
		public void OnRemovedTablesFromProfile(List<LineItemTable> tables)
		{
            if (RemovedTablesFromProfile != null)
            {
                RemovedTablesFromProfile(this, new RemovedTablesFromProfileEventArgs(tables));
            }
		}

		public void OnDoctypeDeleted(Doctype doctype)
		{
            if (DoctypeDeleted != null)
            {
                DoctypeDeleted(this, new DoctypeDeletedEventArgs(doctype));
            }
		}

		public void OnRemovedDoctypesFromProfile(List<Doctype> doctypes, Profile profile)
		{
            if (RemovedDoctypedFromProfile != null)
            {
                RemovedDoctypedFromProfile(this, new RemovedDoctypesFromProfileEventArgs(doctypes, profile));
            }
		}

		public void OnAddedDoctypesToProfile(List<Doctype> doctypes, Profile profile)
		{
            if (AddedDoctypesToProfile != null)
            {
                AddedDoctypesToProfile(this, new AddedDoctypesToProfileEventArgs(doctypes, profile));
            }
		}

		/// <summary>
		/// The comparison result is handed to subscribers as given, so they can see what changed in
		/// the profile without comparing it again.
		/// </summary>
		public void OnProfileUpdated(Profile profile, ProfileComparisonResult comparisonResult)
		{
            if (ProfileUpdated != null)
            {
                ProfileUpdated(this, new ProfileUpdatedEventArgs(profile, comparisonResult));
            }
		}

		/// <summary>
		/// Both fingerprint ids default to -1 and reach the args unchanged, so a handler gets -1
		/// for any id the caller left out.
		/// </summary>
		public void OnLearningRuleDeleted(LearningField learningField, int supplierFingerprintId = -1, int dmsFingerprintId = -1)
		{
            if (LearningRuledDeleted != null)
            {
				LearningRuledDeleted(this, new LearningRuleDeletedEventArgs(learningField, supplierFingerprintId, dmsFingerprintId));
            }
		}

		/// <summary>
		/// The event-args object is returned so the caller can read it after all handlers have run,
		/// including any changes a handler made to it.
		/// </summary>
		public DifferentVersionsFoundEventArgs OnDifferentVersionsFound(Version dbVersion, Version assemblyVersion)
		{
            if (DifferentVersionsFound != null)
            {
				// The same instance is passed to every handler and then returned, so changes made
				// by one handler are visible to later handlers and to the caller.
				DifferentVersionsFoundEventArgs e = new DifferentVersionsFoundEventArgs(dbVersion, assemblyVersion, false);

                DifferentVersionsFound(this, e);
				return e;
            }
			else
			{
				// With no subscribers, the caller still gets a non-null args object built with the
				// same three values, so callers need no null check.
				return new DifferentVersionsFoundEventArgs(dbVersion, assemblyVersion, false);
			}
		}

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing only unsubscribes all handlers; the manager can still be used afterwards, and
        /// its triggers stay silent until new handlers are attached.
        /// </summary>
        public void Dispose()
        {
			DeleteAllEvents();
        }

        #endregion

        #region methods

		/// <summary>
		/// Sets each of the 41 events to null, releasing this manager's references to all
		/// subscribers; from inside the class this clears every delegate at once, which code
		/// outside the class cannot do.
		/// </summary>
		public void DeleteAllEvents()
		{
			AddedDoctypesToProfile = null;
			AddedFieldsToProfile = null;
			AddedTablesToProfile = null;
			CustomSettingsChanged = null;
			DifferentVersionsFound = null;
			DoctypeCreated = null;
			DoctypeDeleted = null;
			DocumentMonitorRefreshNeeded = null;
			FieldCreated = null;
			FieldDeleted = null;
			FieldElementControlInitialized = null;
			FieldOverviewNeedsReloading = null;
			LearningRuledDeleted = null;
			LoggedOut = null;
			LookupsChanged = null;
			ProfileDeleted = null;
			ProfileUpdated = null;
			ProgressEnds = null;
			ProgressStarts = null;
			RemovedDoctypedFromProfile = null;
			RemovedFieldsFromProfile = null;
			RemovedTablesFromProfile = null;
			ReportProgress = null;
			ReportRecognitionProgress = null;
			StatisticDocumentReady = null;
			StatisticRefreshNeeded = null;
			StatisticReportProgress = null;
			SupplierStatisticCompleted = null;
			SupplierStatisticReady = null;
			SupplierStatisticRefreshNeeded = null;
			SupplierStatisticStarted = null;
			TableCreated = null;
			TableDeleted = null;
			TrainedLineItemDeleted = null;
			TrainedLineItemsChanged = null;
			TrainingChanged = null;
			TrainingDocumentFlowCompleted = null;
			TrainingDocumentFlowStateChanged = null;
			TrainingPermanentStatisticCheckNeeded = null;
			TrainingRecognitionCompleted = null;
			TrainingRecognitionStarted = null;
		}

		/// <summary>
		/// The sender comes from the caller, not from this manager, so handlers see whichever
		/// object reported the lookup change; id is nullable and passed on as given.
		/// </summary>
		public void OnLookupsChanged(object sender, LookupTable lookupTable, int? id)
		{
			if (LookupsChanged != null)
			{
				// The args type here is LookupRuleChangedEventArgs even though the event is
				// declared with plain EventHandler.
				LookupsChanged(sender, new LookupRuleChangedEventArgs(lookupTable, id));
			}
		}

		/// <summary>
		/// Like OnLookupsChanged, this forwards the caller's sender so handlers can tell which
		/// object changed the settings.
		/// </summary>
		public void OnCustomSettingsChanged(object sender)
		{
			if (CustomSettingsChanged != null)
			{
				CustomSettingsChanged(sender, new EventArgs());
			}
		}

		/// <summary>
		/// Hands both the external supplier number and the supplier object to subscribers, so
		/// handlers get both without a lookup.
		/// </summary>
		public void OnSupplierStatisticReady(string supplierExternalNumber, Supplier supplier)
		{
			if(SupplierStatisticReady != null)
			{
				SupplierStatisticReady(this, new SupplierStatisticReadyEventsArgs(supplierExternalNumber, supplier));
			}
		}

		/// <summary>
		/// muss aufgerufen werden, wenn ein Lernvorgang hinzugefügt wird
		/// </summary>
		public void OnTrainingRecognitionStarted(List<string> archiveIds, Supplier supplier, int clientId, AddressType addressType, int queueId)
		{
			if (TrainingRecognitionStarted != null)
			{
				TrainingRecognitionStarted(this, new TrainingEventArgs(archiveIds, supplier, clientId, addressType, queueId));
			}
		}

		/// <summary>
		/// Builds the same TrainingEventArgs as the start trigger but with null archive ids, so
		/// completion handlers must not expect the document list.
		/// </summary>
		public void OnTrainingRecognitionCompleted(Supplier supplier, int clientId, AddressType addressType, int queueId)
		{
			if (TrainingRecognitionCompleted != null)
			{
				TrainingRecognitionCompleted(this, new TrainingEventArgs(null, supplier, clientId, addressType, queueId));
			}
		}

		/// <summary>
		/// All six values go into one args object unchanged, so a single handler gets both the
		/// per-document progress and the overall progress and count.
		/// </summary>
		public void OnStatisticReportProgress(string archiveId, int progress, string mainMessage, int mainProgress, int documentCount, Status status)
		{
			if (StatisticReportProgress != null)
			{
				StatisticReportProgress(this, new StatisticReportProgressEventsArgs(archiveId, progress, mainMessage, mainProgress, documentCount, status));
			}
		}

		/// <summary>
		/// Uses the four-argument TrainingEventArgs, so no archive ids and no queue id are passed,
		/// unlike the start trigger.
		/// </summary>
		public void OnStatisticRefreshNeeded(Supplier supplier, int clientId, AddressType addressType)
		{
			if (StatisticRefreshNeeded != null)
			{
				StatisticRefreshNeeded(this, new TrainingEventArgs(null, supplier, clientId, addressType));
			}
		}

		/// <summary>
		/// Forwards the caller's sender with empty EventArgs; handlers learn only that a refresh is
		/// needed, not what changed.
		/// </summary>
		public void OnDocumentMonitorRefreshNeeded(object sender)
		{
			if(DocumentMonitorRefreshNeeded != null)
			{
				DocumentMonitorRefreshNeeded(sender, new EventArgs());
			}
		}

		public void OnTrainingChanged()
		{
			if(TrainingChanged != null)
			{
				TrainingChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Reuses ReportProgressEventArgs through its page-based constructor, and unlike
		/// OnReportProgress it writes no log entry.
		/// </summary>
		public void OnReportRecognitionProgress(int page, RecognitionStep step, int pageCount, RecognitionDocument document)
		{
			if (ReportRecognitionProgress != null)
			{
				ReportRecognitionProgress(this, new ReportProgressEventArgs(page, step, pageCount, document));
			}
		}

		public void OnLoggedOut()
		{
			if(LoggedOut != null)
			{
				LoggedOut(this, new EventArgs());
			}
		}

		/// <summary>
		/// Builds the same args as OnTrainingRecognitionStarted, including archive ids and queue
		/// id, but raises the supplier statistic event instead.
		/// </summary>
		public void OnSupplierStatisticStarted(List<string> archiveIds, Supplier supplier, int clientId, AddressType addressType, int queueId)
		{
			if (SupplierStatisticStarted != null)
			{
				SupplierStatisticStarted(this, new TrainingEventArgs(archiveIds, supplier, clientId, addressType, queueId));
			}
		}

		/// <summary>
		/// Like the training completion trigger, passes null archive ids, and it uses the
		/// four-argument args without a queue id.
		/// </summary>
		public void OnSupplierStatisticCompleted(Supplier supplier, int clientId, AddressType addressType)
		{
			if(SupplierStatisticCompleted != null)
			{
				SupplierStatisticCompleted(this, new TrainingEventArgs(null, supplier, clientId, addressType));
			}
		}

		public void OnFieldOverviewNeedsReloading(Field field)
		{
			if(FieldOverviewNeedsReloading != null)
			{
				FieldOverviewNeedsReloading(this, new FieldEventArgs(field));
			}
		}

		public void OnSupplierStatisticRefreshNeeded(Supplier supplier, int clientId, AddressType addressType)
		{
			if(SupplierStatisticRefreshNeeded != null)
			{
				SupplierStatisticRefreshNeeded(this, new TrainingEventArgs(null, supplier, clientId, addressType));
			}
		}

		/// <summary>
		/// Carries no data; subscribers are only told to run their statistic check.
		/// </summary>
		public void OnTrainingPermanentStatisticCheckNeeded()
		{
			if(TrainingPermanentStatisticCheckNeeded != null)
			{
				TrainingPermanentStatisticCheckNeeded(this, new EventArgs());
			}
		}

		/// <summary>
		/// Forwards the caller's sender with empty EventArgs, so handlers can tell only who
		/// reported the change.
		/// </summary>
		public void OnTrainedLineItemsChanged(object sender)
		{
			if(TrainedLineItemsChanged != null)
			{
				TrainedLineItemsChanged(sender, new EventArgs());
			}
		}

		public void OnTrainedLineItemDeleted(TrainedLineItem trainedlineItem)
		{
			if(TrainedLineItemDeleted != null)
			{
				// The deleted item itself is the sender and the args are empty, so handlers must
				// cast the sender to TrainedLineItem to learn which item was removed.
				TrainedLineItemDeleted(trainedlineItem, new EventArgs());
			}
		}

		/// <summary>
		/// The caller builds the args; the control becomes the sender, so handlers get it from the
		/// sender parameter rather than from the args.
		/// </summary>
		public void OnFieldElementControlInitialized(FieldElementControlInitializedEventArgs e, IFieldElementControl elementControl)
		{
			if(FieldElementControlInitialized != null)
			{
				FieldElementControlInitialized(elementControl, e);
			}
		}

		/// <summary>
		/// Uses an early return instead of a nested block, but behaves like the other triggers:
		/// with no subscribers, nothing happens.
		/// </summary>
		public void OnTrainingDocumentFlowCompleted(Guid documentId, int status, int nextStep)
		{
			if (TrainingDocumentFlowCompleted == null) 
				return;

			TrainingDocumentFlowCompleted(this, new TrainingDocumentFlowEventArgs(documentId, status, nextStep));
		}

		public void OnTrainingDocumentFlowStateChanged(Guid documentId, int status, int nextStep, bool isDelayed)
		{
			if(TrainingDocumentFlowStateChanged == null) return;

			// Differs from the completion trigger only by the isDelayed flag, which goes to the
			// args unchanged; status and nextStep are plain ints passed through unchecked.
			TrainingDocumentFlowStateChanged(this, new TrainingDocumentFlowEventArgs(documentId, status, nextStep, isDelayed));
		}

		#endregion
	}
}
