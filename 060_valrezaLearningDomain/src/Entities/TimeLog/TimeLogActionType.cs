/*
 * Numbers the time-log events in blocks. Activities count up implicitly from 1 after Unknown = 0.
 * Stations start at 1000, and the report and tool entries start at 2000. Each block after the
 * first starts from an explicit number.
 */
namespace valreza.Learning.Domain.Entities.TimeLog
{
    public enum TimeLogActionType
    {
        Unknown = 0,

        // Tätigkeiten
        ErfassungGestartet,
        /// <summary>
        /// Activity values follow on implicitly from ErfassungGestartet = 1, so this one is 2.
        /// Inserting a member here renumbers every later activity.
        /// </summary>
        ErfassungAbgebrochen,
        ErfassungAbgeschlossen,
        ErfassungVerschoben,
        DokumentGeöffnetSupplierTraining,
        DokumentGeschlossenSupplierTraining,
        DokumentGeöffnetDmsTraining,
        DokumentGeschlossenDmsTraining,
        DokumentGeöffnetDmsKlassifizierung,
        DokumentGeschlossenDmsKlassifizierung,
        RegelTrainiert,
        RegelGelöscht,
        PositionsdatenTrainiert,
        NichtMöglichAusgewählt,
        SupplierTrainingFürDokumentAbgeschlossen,
        DmsTrainingFürDokumentAbgeschlossen,
        DmsKlassifizierungFürDokumentAbgeschlossen,
        ErkennungFürDokumentImTrainingGestartet,
        ErkennungFürDokumentImTrainingBeendet,
        ErfassungGelöscht,
        DokumentVonErfassungNachErkennungVerschoben,
        DokumentAngehalten,
        /// <summary>
        /// Takes 23, the last activity number, well below Station_Input = 1000.
        /// </summary>
        ErfassungVersucheDokumentLaden,

        // Stationen
        Station_Input = 1000,
        Station_Ocr = 1001,
        Station_Recognition = 1002,
        Station_Completion = 1003,
        Station_ExpertCompletion = 1004,
        Station_Export = 1005,
        Station_Learning = 1006,
        Station_CustomInput = 1007,
        /// <summary>
        /// Gets no explicit value, so it becomes 1008, one past Station_CustomInput. Adding a
        /// station before it changes its number.
        /// </summary>
        CreatedDocument,

        // Namen der Berichte (ReportGenerator)
        CountETestDocuments = 2000,

        // used by the completion screen (116)
        ArchiveDocumentToCompletionClient = 2001,
        // used by the learning tool (156): a file opened in training, by mode
        TrainingSupplier = 2002,
        TrainingClient = 2003,
        BacktrackingSupplier = 2004
    }
}
