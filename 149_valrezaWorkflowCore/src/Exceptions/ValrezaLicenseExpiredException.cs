using System;

namespace valreza.Workflow.Core.Exceptions
{
    /// <summary>
    /// The supervisor answered a station's action with an expired licence; the station stops.
    /// </summary>
    public class ValrezaLicenseExpiredException : Exception
    {
        public ValrezaLicenseExpiredException()
            : base("License expired")
        {
        }
    }
}
