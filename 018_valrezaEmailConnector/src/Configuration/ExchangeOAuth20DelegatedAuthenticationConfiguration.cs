using System;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
	public class ExchangeOAuth20DelegatedAuthenticationConfiguration : ExchangeConfiguration
	{
		#region Properties

		/// <summary>
		/// A new Guid is created for every instance and has no setter, so deserialization by
		/// constructor gives a different value; Clone keeps it.
		/// </summary>
		public Guid ConfigurationGuid { get; } = Guid.NewGuid();

		public String ApplicationId { get; set; }

		public String DirectoryId { get; set; }

		#endregion
		#region Method(s)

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

			// The fixed label separates delegated sign-in entries from the registered application
			// variant.
			return "Exchange Online DA";
		}

		#endregion

        /// <summary>
        /// Delegated scope that acts as the signed-in user on EWS.
        /// </summary>
        public string EwsScope { get; set; } = "https://outlook.office365.com/EWS.AccessAsUser.All";
    }
}
