/*
 * Adds an application id, directory id and client secret to the Exchange settings, plus an EWS
 * scope. Clone, inherited through MemberwiseClone, copies them too.
 */
using System;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
    public class ExchangeOAuth20RegisterdApplicationConfiguration : ExchangeConfiguration
    {
        #region Properties

	    public String ApplicationId { get; set; }

	    public String DirectoryId { get; set; }

	    public String ClientSecret { get; set; }

        #endregion

        #region Method(s)

        /// <summary>
        /// Same fallback as the base, but with its own final label.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrWhiteSpace(base.Name))
            {
                return base.Name;
            }

            if (!String.IsNullOrWhiteSpace(WebserviceUrl))
            {
                return WebserviceUrl;
            }

            return "Exchange Online RA";
        }

        #endregion

        public string EwsScope { get; set; } = "https://outlook.office365.com/.default";
    }
}
