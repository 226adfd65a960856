/*
 * Rewrites one serialized blob by deserializing it with a binder that redirects old type names
 * through the mappings, then serializing the resulting object graph again so the stored bytes name
 * the types as they resolve now. Errors are logged and rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.Logging;

namespace valreza.SerializationUpdater
{
	internal class SerializationUpdateService : ISerializationUpdate
    {
		private static readonly ILog _log = LogManager.GetLogger(typeof(SerializationUpdateService));

		readonly Dictionary<string, string> _assemblyTypeMapping;

        readonly Dictionary<string, Type> _assemblyTypeMappingTypes;

		public DataSerializationEntry UpdateSerilizationData(DataSerializationEntry data)
		{
			if (data == null || data.Data == null) throw new ArgumentNullException("data");
			try
			{
				using (MemoryStream stream = new MemoryStream(data.Data))
				{
					stream.Position = 0;
					var formatter = new BinaryFormatter();

					// A new binder is made for each call over the shared mapping dictionaries;
					// only deserialization uses it, so the new bytes carry whatever names the
					// default formatter writes for the bound types.
					UpdateSerializationBinder binder = new UpdateSerializationBinder(_assemblyTypeMapping, _assemblyTypeMappingTypes);
					formatter.Binder = binder;

					var item = formatter.Deserialize(stream);

					using (MemoryStream newStream = new MemoryStream())
					{
						var newFormatter = new BinaryFormatter();
						newFormatter.Serialize(newStream, item);
						// The entry itself is mutated and returned, so the caller's reference
						// already holds the new bytes.
						data.Data = newStream.ToArray();
					}
				}
				return data;
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		#region Constructors
		internal SerializationUpdateService(Dictionary<string, string> assemblyTypeMapping, Dictionary<string, Type> assemblyTypeMappingTypes)
		{
			_assemblyTypeMapping = assemblyTypeMapping;
            _assemblyTypeMappingTypes = assemblyTypeMappingTypes;
		}
		#endregion
	}
}
