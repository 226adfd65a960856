/*
 * Defines a three-way choice between inserting, replacing or cancelling, with no logic of its own.
 */
namespace valreza.CaptureThis.Common.Addresses
{
    public enum AddressInertOrUpdateAction
    {
        Insert,
        Replace,
        Cancel
    }
}
