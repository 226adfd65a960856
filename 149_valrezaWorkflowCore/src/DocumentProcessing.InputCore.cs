/*
 * Lists what may happen to an input file after it is read, with second names that share the same
 * values.
 */
namespace valreza.Workflow.Core
{
    public enum AfterInputAction
    {
        /// <summary>
        /// Values run 0 to 6. Each later name reuses one of them, so a switch can hold only one
        /// name per value.
        /// </summary>
        None = 0,
        Rename = 1,
        Delete = 2,
        Backup = 3,
        BackupAndDelete = 4,
        BackupAndRename = 5,
        BackupRenameAndDelete = 6,
        // names under which the input station (143) reads the profile's action
        RenameFile = Rename,
        DeleteFile = Delete,
        BackupAndLeaveFile = Backup,
        BackupAndDeleteFile = BackupAndDelete,
        BackupAndRenameSuffix = BackupAndRename,
        BackupAndRenameSuffixAndDelete = BackupRenameAndDelete
    }
}
