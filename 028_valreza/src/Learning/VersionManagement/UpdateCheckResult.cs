/*
 * Holds a database version and an assembly version and compares them. IsUpToDate delegates to
 * VersionHelper with fixed flags, while IsDataBaseUpdatePossible uses System.Version ordering.
 */
using System;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.VersionManagement
{
	public class UpdateCheckResult
	{
		private readonly Version _dataBaseVersion;
		private readonly Version _assemblyVersion;

		public Version AssemblyVersion { get { return _assemblyVersion; } }
		public Version DataBaseVersion { get { return _dataBaseVersion; } }

		public bool IsUpToDate
		{
			get
			{
				var result = VersionHelper.IsVersionEqual(_dataBaseVersion, _assemblyVersion,true,true,false);

				return result;
			}
		}

		public UpdateCheckResult(Version dataBaseVersion, Version assemblyVersion)
		{
			_dataBaseVersion = dataBaseVersion;
			_assemblyVersion = assemblyVersion;
		}

		public bool IsDataBaseUpdatePossible
		{
			// Compares Major, Minor, Build and Revision in order, so a database at 1.2.0 with an
			// assembly at 1.3.0 gives true. Equal versions, or a newer database, give false.
			get { return DataBaseVersion < AssemblyVersion; }
		}
	}
}
