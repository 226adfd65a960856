/*
 * Two usage values; ConflictCheckForm is zero, the default for unassigned Usage fields.
 */
namespace valreza.Learning.WinForms.Lookups
{
    public enum Usage { ConflictCheckForm, LookupListControl }
}
