/*
 * Broadcasts import progress to handlers registered per subscriber. The handler table is static,
 * so every instance of the service shares the same subscribers. Subscribing the same subscriber
 * twice makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport
{
	public class ExternalDataImportProgressService : IExternalDataImportProgressService
	{
		private static readonly IDictionary<object, Action<ExternalDataImportProgressEventArgs>> handlers =
		   new Dictionary<object, Action<ExternalDataImportProgressEventArgs>>();

		public void Subscribe(object subscriber, Action<ExternalDataImportProgressEventArgs> handler)
		{
			handlers.Add(subscriber, handler);
		}

		public void UnSubscribe(object subscriber)
		{
			handlers.Remove(subscriber);
		}

		public void SendProgress(Guid objectId, int? progress)
		{
			// The value 100 is sent as null, so handlers see completion as a missing value rather
			// than as a number.
			if(progress == 100)
			{
				progress = null;
			}

			foreach (var handler in handlers.Values)
			{
				handler.Invoke(new ExternalDataImportProgressEventArgs(objectId, progress));
			}
		}
	}
}
