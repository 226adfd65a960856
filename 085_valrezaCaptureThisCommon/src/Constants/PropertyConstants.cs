/*
 * Names the property key "ClientId" as a shared string constant.
 */
namespace valreza.CaptureThis.Common.Constants
{
    public class PropertyConstants
    {
        public const string ClientId = "ClientId";
    }
}
