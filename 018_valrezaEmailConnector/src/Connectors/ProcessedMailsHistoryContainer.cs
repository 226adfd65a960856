/*
 * Tracks, per configured username, which mail UIDs were processed or failed and when, so they can
 * be skipped until a cleanup drops them after a time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;


namespace valreza.EmailConnector.Connectors
{
	public class ProcessedMailsHistoryContainer
	{
		#region Field(s)

		private readonly Dictionary<String, MailHistory> _mailHistories = new Dictionary<string, MailHistory>(  );

		#endregion
		#region Method(s)

		/// <summary>
		/// Creates an empty history the first time a username is asked for; a null name makes the
		/// dictionary throw.
		/// </summary>
		public MailHistory GetHistory( String configUsername )
		{
            if( !_mailHistories.ContainsKey( configUsername ) )
            {
                _mailHistories[ configUsername ] = new MailHistory(  );
            }

			return _mailHistories[configUsername];
		}

		#endregion
		public class MailHistory
		{
			#region Field(s)

			private DateTime _lastProcessedMailsCleanup = DateTime.MinValue;
			private readonly Dictionary<uint, DateTime> _lastProcessedMails = new Dictionary<uint, DateTime>();
			private readonly Dictionary<uint, DateTime> _errorMailIds = new Dictionary<uint, DateTime>();

			#endregion
			#region Method(s)

			/// <summary>
			/// Error entries expire after retryInMinutes, while processed entries always expire
			/// after 1440 minutes, one day.
			/// </summary>
			public void CheckForCleanup(int retryInMinutes = 1440)
			{
				CheckForCleanup( _errorMailIds, retryInMinutes );
				var retryIn1Day = 1440;
				CheckForCleanup( _lastProcessedMails, retryIn1Day );
			}

			private static void CheckForCleanup( Dictionary<uint, DateTime> keyValuePairs, int retryInMinutes )
			{
				try
				{
					var timeSpan = new TimeSpan( 0, retryInMinutes, 0 );

					// Keys are collected first and removed afterwards, because removing from a
					// dictionary while enumerating it throws.
					var removeMails = new List<uint>();
					foreach (var keyValuePair in keyValuePairs)
					{
						var addDateTime = keyValuePair.Value;
						// Uses local time: an entry added at 10:00 with a 60-minute limit is
						// removed by the first cleanup after 11:00.
						if (addDateTime.Add(timeSpan) < DateTime.Now)
						{
							_log.InfoFormat("Remove {0} from List. ({1})", keyValuePair.Key, addDateTime);
							removeMails.Add(keyValuePair.Key);
						}
						else
						{
							_log.DebugFormat("{0} from {1} is not to old for Cleanup", keyValuePair.Key, addDateTime );
						}
					}

					if (removeMails.Any())
					{
						foreach (var removeMail in removeMails)
						{
							keyValuePairs.Remove(removeMail);
						}
					}
				}
				catch (Exception ex)
				{
					_log.Error(ex);
				}
			}

			public void AddMailAsError( UInt32 uidId )
			{
				// Dictionary.Add throws if the UID is already present, so check
				// ContainsMailAsError first.
				_errorMailIds.Add( uidId, DateTime.Now );
			}


			public void AddMailAsProcessed( UInt32 uidId )
			{
				_lastProcessedMails.Add( uidId, DateTime.Now );
			}


			public bool ContainsMailAsProcessed( UInt32 uidId )
			{
				return _lastProcessedMails.ContainsKey( uidId );
			}

			public bool ContainsMailAsError( UInt32 uidId )
			{
				return _errorMailIds.ContainsKey(uidId);
			}

			#endregion
		}

		private static readonly ILog _log = LogManager.GetLogger(typeof(ProcessedMailsHistoryContainer));
	}
}
