using System;
using System.Collections.Generic;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Supervisor
{
    public interface ISupervisorSqlQueries
    {
        #region top-level/generated methods

        /// <summary>
        /// Looks up the workstation id for a station name within the given module; the result comes
        /// back through the out parameter rather than a return value.
        /// </summary>
        void GetWorkstationId(string stationNameIn, 
            string moduleIn, out int wsIdOut);

        string GetStorage(string wfid);

        /// <summary>
        /// Passed by ref so the caller's dictionary receives the settings read for this workstation
        /// and module.
        /// </summary>
        void ReadConfig(int workStationIdIn, 
            string moduleIn, ref Dictionary<string, string> settingsInOut);

        bool DocumentExists(string docIdIn, string moduleIn);

        bool DocumentCanSave(string docIdIn, string moduleIn);

        /// <summary>
        /// Opening depends on the expected processing step and status and on how many instances the
        /// workstation may have loaded at once; the document's current lock value is returned for
        /// later lock updates.
        /// </summary>
        bool DocumentCanOpen(string docIdIn, int stepIn,
            DocumentStatus statusIn, int maxLoadedInstancesIn, 
            string moduleIn, out int curLockValueOut);

        /// <summary>
        /// Reports the document's current processing step through the out parameter, without the
        /// step, status or instance checks of DocumentCanOpen.
        /// </summary>
        void DocumentCanOpenSimple(string docIdIn,
            string moduleIn, out int stepOut);

        /// <summary>
        /// Has the same step and status inputs as DocumentCanOpen but no limit on loaded instances,
        /// and hands back the current lock value.
        /// </summary>
        void DocumentCanReopen(string docIdIn, int stepIn, 
            DocumentStatus statusIn, string moduleIn, out int curLockValueOut);

        /// <summary>
        /// The field names and field values are parallel arrays, so the value at each index belongs
        /// to the name at that index and both arrays must have the same length.
        /// </summary>
        void CreateDocument(string[] fieldNamesIn, object[] fieldValuesIn);

        /// <summary>
        /// Uses the same parallel name and value arrays as CreateDocument and applies them to the
        /// existing document with this id.
        /// </summary>
        void UpdateDocument(string[] fieldNamesIn, 
            object[] fieldValuesIn, string docIdIn);

        void SetStatus(string docIdIn, DocumentStatus newStatusIn, 
            string moduleIn);

        void GetLockValue(string docIdIn, string moduleIn, 
            out int lockValueOut);

        /// <summary>
        /// Holt die priorität des Dokuemnts
        /// </summary>
        void GetPrioValues(string docIdIn, string moduleIn, 
            out int prio1, out int prio2);

        /// <summary>
        /// Returns the highest second priority value among documents at the given processing step,
        /// which callers can use to place a document relative to the others at that step.
        /// </summary>
        int GetMaxPrio2(int processingStep);

        void SetLockValue(string docIdIn, int lockValueIn, string moduleIn);

        /// <summary>
        /// Changes status and lock value in a single call; unlike most members here it takes no
        /// module.
        /// </summary>
        void SetStatusAndLockValue(string docIdIn, int newLockValueIn, 
            DocumentStatus newStatusIn);

        /// <summary>
        /// Sets lock value, status and processing step together in one call.
        /// </summary>
        void SetAllDispatcherValues(string docIdIn, int newLockValueIn, 
            DocumentStatus newStatusIn, int newProcessingStepIn, 
            string moduleIn);

        /// <summary>
        /// Does the same as SetAllDispatcherValues and also writes both priority values.
        /// </summary>
        void SetAllDispatcherValuesAndPrios(string docIdIn, 
            int newLockValueIn, DocumentStatus newStatusIn,
            int newProcessingStepIn, int prio1In, int prio2In, 
            string moduleIn);

        /// <summary>
        /// Pickt das nächste Dokument aus der Queue anahnd einer übergebenen SQL Where-Klausel
        /// Wird vom Indexdialog verwendet, der schon eine Applikations- und Profilspezifische Where-Klausel errechnet hat
        /// Damit wird das Document aus der PicklisteINBOX für einen userdefinierten Filter gepickt, der sich vom Original PickNextDocument unterscheidet
        /// bei dem die Wher-Klausel bereits fest eingebaut ist
        /// </summary>
        bool PickNextDocument2(string moduleIn,
            List<int> clientIds, string sqlFilter, out Guid newDocIdOut, 
            out int curLockValueOut, out int stepOut);

        /// <summary>
        /// Ruft eine Stored Procedure auf, die das nächste Document holt.
        /// </summary>
        /// <param name="workflowIn">Der Name des Workflows.</param>
        /// <param name="processingStepIn">Der Processing Step, den das Document
        /// haben muß.</param>
        /// <param name="statusIn">Der Status des AByJobInfo Documents.</param>
        /// <param name="maxLoadedInstancesIn">Die Anzahl von Instanzen, die dieser
        /// Arbeitsplatz gleichzeitig bearbeiten kann.</param>
        /// <param name="clientIdFilter">Filter für den Client</param>
        /// <param name="userFilter">Filter für den Anwender</param>
        /// <param name="stationId">Wird vor der SP eindeutig ermittelt </param>
        /// <param name="sqlFilter">Zusätzliche SQL Where-Clause für den SP, schon PickNextDocument2 erzeugt</param>
        /// <param name="newDocIdOut">Die gefundene Dokument Id.</param>
        /// <param name="curLockValueOut">Der für das Dokument gespeicherte Sperrwert.</param>
        /// <param name="sqlOrder">Sortierung für das holen des Dokuments</param>
        /// <param name="orderByExportCheckTimestampOnly">Nur nach letztem Exportcheck sortieren</param>
        /// <param name="lastCheck">Der Zeitpunkt der letzten Prüfung.</param>
        /// <returns>True, wenn ein Dokument zurückgegeben wurde, sonst False.</returns>
        bool PickNextDocument(string workflowIn, int processingStepIn, 
            List<DocumentStatus> statusIn, 
            string profileNameIn,  int maxLoadedInstancesIn, 
            string moduleIn, List<int> clientIdFilter, List<string> userFilter,
            Guid stationId, string sqlFilter,
            out Guid newDocIdOut, out int curLockValueOut, string sqlOrder,
            DateTime lastCheck, bool orderByExportCheckTimestampOnly = false);


        /// <summary>
        /// The values come back in the same order as the requested field names.
        /// </summary>
        void ReadDocument(List<string> fieldNamesIn, string docIdIn, 
            string moduleIn, out List<object> fieldValuesOut);

        /// <summary>
        /// Takes parallel name and value arrays, like CreateDocument, so the names and values must
        /// line up index by index.
        /// </summary>
        void SaveDocument(string[] fieldNamesIn, object[] fieldValuesIn, 
            string docIdIn);

        void DeleteDocument(string docIdIn, string moduleIn);

        /// <summary>
        /// Counts the documents currently in progress at the given processing step.
        /// </summary>
        int GetDocumentsInProgress(int currentStep);

        /// <summary>
        /// Setzt Dokumente, die den DispatchStatus 'InProcessing' besitzen und
        /// an dem der Identitydescriptor verbunden ist, auf READY_TO_RUN oder
        /// READY_TO_RUN mit Vollprüfung zurück.
        /// </summary>
        /// <param name="identityDescriptor">Das Identitätsmerkmal des DMServices.</param>
        /// <returns>Die Anzahl der zurückgesetzten Dokumente.</returns>
        int ResetInProcessingDocuments(WorkstationConfigData identityDescriptor);

        /// <summary>
        /// Setzt Dokumente, die den DispatchStatus 'InProcessing' haben und Ready to run Status haben,
        /// die Datum ELSE_AT_TIME überschritten haben wieder auf den alten Dispatch Status zurück
        /// </summary>
        /// <param name="date">Das Datum, das überschritten wurde.</param>
        /// <param name="withOutCompletion">Ohne Dokumente der Station Completion zurücksetzen? Standartmäßig wird nur nach Dokumenten gesucht, die für Completion relevant sind</param>
        /// <returns>Die Anzahl der zurückgesetzten Dokumente.</returns>
        int ResetInProcessingDocumentsByDateTime(DateTime date, bool withOutCompletion = true);

        /// <summary>
        /// Sets the document's next processing step and nothing else; status and lock value are
        /// left as they are.
        /// </summary>
        void SetNextStep(string docIdIn, int nextStep);

        /// <summary>
        /// Tries to get configuration settings from XLConfig.ini.
        /// </summary>
        /// <param name="wfid">Identifies the table.</param>
        /// <returns>A <see cref="WorkflowFullConfigData"/> object filled with data from <see cref="String"/>Workflow.XLConfig.ini</returns>
        WorkflowFullConfigData GetWorkflowConfigData(string wfid);

        /// <summary>
        /// Tries to get list of assemblies from table.
        /// </summary>
        /// <returns>A list filled with assembly codes.</returns>
        List<string> GetAssemblies();

        /// <summary>
        /// Ruft den ProcessingStep der Station vom Typ targetStation des Ausführungsklientens d.h. 
        /// der AutoXX/ManXX Platform, auf der der Dispatcher ausgeführt wird.
        /// </summary>
        /// <param name="identityDescIn">Identifiziert den Dispatcher.</param>
        /// <param name="targetStation">Zu ermittelnder Stationstyp.</param>
        /// <returns>Die Identifikationsnummer des Workflow Steps. Exception wenn nicht ermittelbar.</returns>
        int GetProcessingStep4StationType(WorkstationConfigData identityDescIn, StationType2 targetStation);

        /// <summary>
        /// Checks whether a document can be opened
        /// </summary>
        /// <param name="documentId">The id of the document that should be opened</param>
        /// <param name="currentStep">The step on which the document currently is</param>
        /// <param name="stepOfExportStation">The step of the AF StationType Export station</param>
        /// <returns>True if the document can be opened, else false</returns>
        bool DocumentCanOpenForDocumentMonitorChange(string documentId, int currentStep, int stepOfExportStation);

        /// <summary>
        /// Sets the lock value to READY_TO_RUN for all documents which have been locked for more than 2h
        /// </summary>
        int ResetDocumentLocks(bool force = false);

        #endregion
    }
}
