/*
 * Declares a shared notification hub in which every event has a matching On… method whose
 * parameters carry that event's data, ranging from profiles, doctypes, fields and tables to
 * suppliers, training queues and progress values. Subscribers attach to the events, and the On…
 * methods are the entry points that take the payload values. The contract also extends IDisposable
 * and includes DeleteAllEvents.
 */
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface IEventManager : IDisposable
    {
        /// <summary>
        /// Takes the database and assembly versions and, alone among the On… members, returns its
        /// event args instead of void.
        /// </summary>
        DifferentVersionsFoundEventArgs OnDifferentVersionsFound(System.Version dbVersion, System.Version assemblyVersion);

        event AddedDoctypesToProfileEventHandler AddedDoctypesToProfile;
        event AddedFieldsToProfileEventHandler AddedFieldsToProfile;
        event AddedTablesToProfileEventHandler AddedTablesToProfile;
        event DifferentVersionsFoundEventHandler DifferentVersionsFound;
        event DoctypeCreatedEventHandler DoctypeCreated;
        event DoctypeDeletedEventHandler DoctypeDeleted;
        /// <summary>
        /// This and the next seven events use plain EventHandler, so the event signature carries
        /// only sender and EventArgs, even where a raiser takes more, such as the LookupTable and
        /// nullable id of OnLookupsChanged.
        /// </summary>
        event EventHandler CustomSettingsChanged;
        event EventHandler DocumentMonitorRefreshNeeded;
        event EventHandler LoggedOut;
        event EventHandler LookupsChanged;
        event EventHandler TrainedLineItemDeleted;
        event EventHandler TrainedLineItemsChanged;
        event EventHandler TrainingChanged;
        event EventHandler TrainingPermanentStatisticCheckNeeded;
        event FieldCreatedEventHandler FieldCreated;
        event FieldDeletedEventHandler FieldDeleted;
        event FieldEventHandler FieldOverviewNeedsReloading;
        /// <summary>
        /// Raised through OnLearningRuleDeleted below; subscribe by the event name exactly as
        /// written here.
        /// </summary>
        event LearningRuleDeletedEventHandler LearningRuledDeleted;
        event ProfileDeletedEventHandler ProfileDeleted;
        event ProfileUpdatedEventHandler ProfileUpdated;
        event ProgressEndsEventHandler ProgressEnds;
        event ProgressStartsEventHandler ProgressStarts;
        /// <summary>
        /// Raised through OnRemovedDoctypesFromProfile below; subscribe by the event name exactly
        /// as written here.
        /// </summary>
        event RemovedDoctypesFromProfileEventHandler RemovedDoctypedFromProfile;
        event RemovedFieldsFromProfileEventHandler RemovedFieldsFromProfile;
        event RemovedTablesFromProfileEventHandler RemovedTablesFromProfile;
        /// <summary>
        /// ReportProgress and ReportRecognitionProgress share one handler type, but
        /// OnReportProgress takes a message and an int, while OnReportRecognitionProgress takes
        /// page, RecognitionStep, pageCount and the document.
        /// </summary>
        event ReportProgressEventHandler ReportProgress;
        event ReportProgressEventHandler ReportRecognitionProgress;
        event StatisticReportProgressEventHandler StatisticReportProgress;
        event TableCreatedEventHandler TableCreated;
        event TableDeletedEventHandler TableDeleted;
        /// <summary>
        /// Six events share TrainingEventHandler, and each of their raisers takes a Supplier,
        /// client id and AddressType. The two Started raisers add archive ids and a queue id, and
        /// OnTrainingRecognitionCompleted adds only the queue id.
        /// </summary>
        event TrainingEventHandler StatisticRefreshNeeded;
        event TrainingEventHandler SupplierStatisticCompleted;
        event TrainingEventHandler SupplierStatisticRefreshNeeded;
        event TrainingEventHandler SupplierStatisticStarted;
        event TrainingEventHandler TrainingRecognitionCompleted;
        event TrainingEventHandler TrainingRecognitionStarted;
        /// <summary>
        /// Both flow raisers take the document Guid with int status and nextStep; only the
        /// state-change one adds isDelayed.
        /// </summary>
        event TrainingDocumentFlowEventHandler TrainingDocumentFlowStateChanged;
        event TrainingDocumentFlowEventHandler TrainingDocumentFlowCompleted;
        event FieldElementControlInitializedEventHandler FieldElementControlInitialized;
        void DeleteAllEvents();
        void OnAddedDoctypesToProfile(List<Doctype> args, Profile profile);
        void OnAddedFieldsToProfile(List<Field> args, Profile profile);
        void OnAddedTablesToProfile(List<LineItemTable> args, Profile profile);
        void OnCustomSettingsChanged(object sender);
        void OnDoctypeCreated(Doctype doctype);
        void OnDoctypeDeleted(Doctype doctype);
        void OnDocumentMonitorRefreshNeeded(object sender);
        void OnFieldCreated(Field field);
        void OnFieldDeleted(Field field);
        void OnFieldOverviewNeedsReloading(Field field);
        /// <summary>
        /// Both fingerprint ids default to -1, so a caller may pass the LearningField alone or with
        /// either id.
        /// </summary>
        void OnLearningRuleDeleted(LearningField learningField, int supplierFingerprintId = -1, int dmsFingerprintId = -1);
        void OnLoggedOut();
        void OnLookupsChanged(object sender, LookupTable lookupTable, int? id);
        void OnProfileDeleted(Profile profile);
        void OnProfileUpdated(Profile profile, CaptureThis.Common.Profiles.ProfileComparisonResult comparisonResult);
        void OnProgressEnds(string message);
        /// <summary>
        /// canStop must be given and noProgress defaults to false; OnProgressEnds takes only a
        /// message.
        /// </summary>
        void OnProgressStarts(string message, bool canStop, bool noProgress = false);
        void OnRemovedDoctypesFromProfile(List<Doctype> args, Profile profile);
        void OnRemovedFieldsFromProfile(List<Field> args, Profile profile);
        /// <summary>
        /// Unlike the doctype and field removal raisers, this one receives no Profile, only the
        /// removed tables.
        /// </summary>
        void OnRemovedTablesFromProfile(List<LineItemTable> args);
        void OnReportProgress(string message, int progress);
        void OnReportRecognitionProgress(int page, RecognitionStep step, int pageCount, RecognitionDocument document);
        void OnStatisticRefreshNeeded(Supplier supplier, int clientId, AddressType addressType);
        /// <summary>
        /// Carries an archive id with its own progress, a separate main message and main progress,
        /// the document count and a Status.
        /// </summary>
        void OnStatisticReportProgress(string archiveId, int progress, string mainMessage, int mainProgress, int documentCount, Status status);
        void OnSupplierStatisticCompleted(Supplier supplier, int clientId, AddressType addressType);
        void OnSupplierStatisticRefreshNeeded(Supplier supplier, int clientId, AddressType addressType);
        void OnSupplierStatisticStarted(List<string> archiveIds, Supplier supplier, int clientId, AddressType addressType, int queueId);
        void OnTableCreated(LineItemTable lineItemTable);
        void OnTableDeleted(LineItemTable lineItemTable);
        void OnTrainedLineItemDeleted(TrainedLineItem trainedlineItem);
        void OnTrainedLineItemsChanged(object sender);
        void OnTrainingChanged();
        void OnTrainingPermanentStatisticCheckNeeded();
        void OnTrainingRecognitionCompleted(Supplier supplier, int clientId, AddressType addressType, int queueId);
        void OnTrainingRecognitionStarted(List<string> archiveIds, Supplier supplier, int clientId, AddressType addressType,
            int queueId);
        void OnTrainingDocumentFlowCompleted(Guid documentId, int status, int nextStep);
        void OnTrainingDocumentFlowStateChanged(Guid documentId, int status, int nextStep, bool isDelayed);
        /// <summary>
        /// The only raiser that takes a ready-made EventArgs object, passed together with the
        /// IFieldElementControl it concerns.
        /// </summary>
        void OnFieldElementControlInitialized(FieldElementControlInitializedEventArgs e,
          IFieldElementControl elementControl);
    }
}
