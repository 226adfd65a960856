/*
 * Four possible reactions to a duplicate record; None is the enum's default value, 0.
 */
namespace valreza.PropertyExpert.PropertyExpert.Domain
{
    public enum DuplicateRecordAction
    {
        None,
        ShowMessage,
        RequestAdminLogin,
        Abort
    }
}
