using System;

namespace valreza.Learning.Domain.Entities.Login
{
    [Serializable]
    public enum Permissions
    {
        /// <summary>
        /// Members have no explicit values, so their order is their stored number. Obsolete members
        /// keep their place so that later values do not shift.
        /// </summary>
        Unknown,
        /// <summary>
        /// can manage the whole database
        /// </summary>
        Root,
        /// <summary>
        /// can manage accounts and users
        /// </summary>
        Admin,

        Learn,

        DeleteRule,

        Completion,

        /// <summary>
        /// These members are still declared to keep numbering, but the error-level Obsolete
        /// attribute stops them from being used in code.
        /// </summary>
        [System.Obsolete("Removed in 4.5.14", true)]
        CanView,
        /// <summary>
        /// can create rules, but must not delete rules
        /// </summary>
        [System.Obsolete("Use Learn", true)]
        CanTrain,
        /// <summary>
        /// can fill in data
        /// </summary>
        [System.Obsolete("Use Completion", true)]
        CanComplete,

        CanDeletePermanent,

        /// <summary>
        /// can delete records (DSEntry).
        /// </summary>
        CanDelete,

        CanChangeState,

        CanChangeStation,

        CanMoveDocToRec,
        /// <summary>
        /// When enabled in the users preferences, the document will be loaded automatically after logging in, without using the toolbar
        /// </summary>
        PreCompletion,
        CanAssessTextAngles,
        CanUseLearning,

        // the names of the user rights of the completion and the default groups (030)
        Anmelden,
        Editor,
        BatchClassView,
        BatchClassEdit,
        FieldView,
        FieldEdit,
        ValueListEdit,
        MenuItemValrezaAssistant,
        MenuItemUploadNewDocuments,
        MenuItemDocumentInformation,
        MenuItemLookup,
        MenuItemModeration,
        MenuItemDocumentBoxes,
        // used by the version updater (046)
        APPMODULE = 30,
        CHANGE_ALL_FOLDERS = 31,
        CHANGE_OWN_FOLDERS = 32,
        DELETE_ALL_FOLDERS = 33,
        BOOK_ALL = 34,
        BOOK_ONLY_OWN = 35,
        ARCHIVE_COLLECT = 36,
        UsersRead = 37,
        UsersUpdate = 38,
        // used by the document and station monitors (116)
        AdminMonitorActivateStation = 39,
        AdminMonitorDeleteDocuments = 40,
        // may open the client and maintenance tabs of the admin area (156 AdminControl)
        UserdesignerActivate = 41,
        // used by the learning tool (156)
        AdministratorView = 42,
        ChangeState = 43,
        CompleteDocument = 44,
        DeleteTrainedData = 45,
        Document_Completion = 46,
        Document_DeleteDocument = 47,
        Document_MoveDocument = 48,
        Document_MoveToRecognition = 49,
        ExtendedConfiguration = 50,
        KANN_TRAINED_SENDER_REGELN_LOESCHEN = 51,
        LayoutSplittingAndReorganizing = 52,
        Learning = 53,
        ManageAssistents = 54,
        ManageRules = 55,
        ManuellMaintainingWithoutSupportAppointment = 56,
        ModifyRuleSet = 57,
        Rulereset = 58,
        Rules = 59,
        TrainSupplier = 60,
        Training_DeleteRules = 61,
        WriteRules = 62
    }
}
