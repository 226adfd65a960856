/*
 * Message kinds for user dialogs; explicit numbers keep each value fixed if entries are reordered.
 */
namespace valreza.LearningTool.UI.Admin.Controls.Email
{
    public enum UserDialogMessage
    {
        Default = 0,
        IsInvalid = 1,
        IsCopied = 2,
        ListAssignmentConflict = 3,
        IsListDuplicate = 4,
        IsWhiteListDuplicate = 5,
        IsBlackListDuplicate = 6,
        ListAssigned = 7,
        AddAborted = 8,
        UpdateAborted = 9,
        DeleteAborted = 10,
        IsEmptyOrNull = 11
    }
}
