/*
 * Looks up one entry in a parsed additional-config string by key prefix, logging the raw string
 * whenever it is non-blank.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;

namespace valreza.EmailConnector.Connectors
{
	public class AdditionalConfigReader
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(AdditionalConfigReader));

		public string GetAdditionalConfigValue(string additionalConfigString, string key)
		{
			string value = null;
			if (!string.IsNullOrWhiteSpace(additionalConfigString))
			{
				_log.InfoFormat("use AdditionalConfig: {0}", additionalConfigString);
				MultipleKey additionalConfig = MultipleKey.CreateFromString(additionalConfigString);
				var additionalConfigKeyValue = additionalConfig.Data;
				var modifiedKey = key.TrimEnd(':', '=');
				foreach (var ackv in additionalConfigKeyValue)
				{
					var test = ackv.Key.StartsWith(modifiedKey);
					if (test)
					{
						// A key ending in ':' treats the rest of a matching entry key as the
						// value. For key "Folder:", an entry keyed "Folder:Inbox" with an empty
						// value gives "Inbox", and a non-empty value is appended after the
						// separator. Later matches overwrite earlier ones.
						if (ackv.Key != key && key.EndsWith(":"))
						{
							value = ackv.Key.Replace(key, "");
							if (!string.IsNullOrWhiteSpace(ackv.Value))
							{
								value += additionalConfig.KeyValueSeparator + ackv.Value;
							}
						}
						else if (!string.IsNullOrWhiteSpace(ackv.Value))
						{
							value = ackv.Value;
						}
					}
				}
			}
			return value;
		}
	}
}
