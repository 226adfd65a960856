/*
 * Resolves station configuration: workflow station data from the repository, and a settings
 * dictionary with the station storage root and the database connection string. GetStoragePath
 * reads the path stored under the property Workflow1 through the health monitor service. On debug
 * or automated-test machines it may search for a replacement and save it back, then caches the
 * result in a static field shared by every instance. LoadConfigSettings builds on GetStoragePath
 * and the kernel's connection factory, logging and rethrowing failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Ninject;

namespace valreza.Learning.Core.Services
{
	/// <summary>
	/// Loads the config settings for the active station.
	/// </summary>
	public class StationConfigService : ServiceBase.ServiceBase, IStationConfigService
	{
		#region Private Fields

		private static readonly ILog _log = LogManager.GetLogger(typeof(StationConfigService));

		#endregion Private Fields

		#region Public Methods

		public WorkflowFullConfigData GetWorkflowStationConfigData(string wfid)
		{
			try
			{
				using (var unitOfWork = CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IStationConfigRepository>(unitOfWork);

					var fullConfigData = repository.GetWorkflowStationConfigData(wfid);

					unitOfWork.Commit();

					return fullConfigData;
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		public Dictionary<string, string> LoadConfigSettings()
		{
			if (_log.IsDebugEnabled) _log.DebugFormat("LoadConfigSettings(dbConnStrIn)");

			var configSettings = new Dictionary<string, string>();

			try
			{
				// Get the storage path for the station.
				var internalStorageRootLocation = GetStoragePath();

				// Added even when GetStoragePath returns an empty string, so both keys are present
				// whenever no exception is thrown.
				configSettings.Add("InternalStorageRootLocation", internalStorageRootLocation);

				// Get the DB connection string
				var dbConnFactory = AF.Common.IoC_Kernel.Kernel.Instance.Get<global::valreza.Data.IDBConnectionFactory>();
				// Takes the connection most recently set up by the factory resolved from the
				// global kernel.
				var dbConnStr = dbConnFactory.LastSetupDbConnection.GetConnectionString();

				configSettings.Add("DbConnStr", dbConnStr);
			}
			catch (Exception oe)
			{
				if (_log.IsErrorEnabled) _log.Error("Laden der Supervisor Konfiguration fehlgeschlagen", oe);
				throw;
			}

			return configSettings;
		}

		/// <summary>
		/// Static, so shared across instances. It only short-circuits once it holds a non-blank
		/// path, so after an empty lookup each call queries the health monitor again.
		/// </summary>
		private static string _storagePath = string.Empty;

		public string GetStoragePath()
		{
			if (string.IsNullOrWhiteSpace(_storagePath))
			{
				using (var unitOfWork = CreateUnitOfWork())
				{
					var propertyName = "Workflow1";
					var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
					var storagePath = healthMonitorService.GetStoragePath(propertyName);
					if (string.IsNullOrWhiteSpace(storagePath))
					{
						if (_log.IsFatalEnabled) _log.Fatal("Storage Pfad Eigenschaft nicht gefunden");
					}
					else
					{
						var hasMissingStoragePath = !Directory.Exists(storagePath);
						var hasDirectories = false;
						if (hasMissingStoragePath)
						{
							_log.WarnFormat("Storage Path '{0}' not found!", storagePath);
						}
						else
						{
							// hasDirectories is true when the folder exists but has no subfolders;
							// an existing folder with subfolders skips the search below.
							hasDirectories = Directory.GetDirectories(storagePath).Length == 0;
						}

						// | binds tighter than &&, so the search needs one of the machine checks
						// and a folder that is missing or has no subfolders.
						if ((DebugTools.IsValrezaPC() || DebugCTTools.IsAutomatedTestServer()) && hasMissingStoragePath | hasDirectories)
						{
							_log.InfoFormat("Search for Storage Path!");
							try
							{
								var profileService = ServiceFactory.Get<IProfileService>();
								var profile = profileService.GetDefaultProfile();
								var profileDisplayName = profile.DisplayName;
								var newStoragePath = StoragePathHelper.SearchStoragePath(storagePath, profileDisplayName);
								if (newStoragePath != storagePath && Directory.Exists(newStoragePath))
								{
									healthMonitorService.SetStoragePath(propertyName, newStoragePath);
									_log.InfoFormat("Changed Storage Path from '{0}' to '{1}'", storagePath, newStoragePath);
									storagePath = newStoragePath;
								}
								else
								{
									var message = string.Format("Storage Path '{0}' not found on any Drive!", storagePath);
									_log.WarnFormat(message);
									DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
								}

								// If the path's root is not a fixed local drive, the search result
								// replaces it and is persisted, even when it was not accepted
								// above.
								var canAccessDrive = CanAccessDrive(storagePath);
								if (!canAccessDrive)
								{
									_log.InfoFormat("Drive does not exist! Changed Storage Path from '{0}' to '{1}'", storagePath, newStoragePath);
									storagePath = newStoragePath;
									healthMonitorService.SetStoragePath(propertyName, newStoragePath);
								}
							}
							catch (Exception e)
							{
								// Search failures are only logged; the path as it stands at that
								// point is still cached.
								_log.Error(e);
							}
						}
					}

					unitOfWork.Commit();

					_storagePath = storagePath;

					// Only on the debug machine, a marker file with the default profile name and
					// the current time is written into the resolved folder.
					if (DebugTools.IsValrezaPC())
					{
						try
						{
							if (!string.IsNullOrWhiteSpace(_storagePath) && Directory.Exists(_storagePath))
							{
								var profileMarker = Path.Combine(_storagePath, "Profilemarker.txt");
								var profileService = ServiceFactory.Get<IProfileService>();
								var profile = profileService.GetDefaultProfile();
								File.WriteAllText(profileMarker, $"Profile: {profile.DisplayName} {DateTime.Now}");
							}
						}
						catch (Exception e)
						{
							_log.Error(e);
						}
					}
				}
			}
			return _storagePath;
		}

		private static bool CanAccessDrive(string storagePath)
		{
			// Example: D:\Data\Store gives root D:\, matched against DriveInfo names such as D:\.
			// A network or removable drive, or a root matching no drive, returns false.
			string expectedDrive = Path.GetPathRoot(storagePath);
			DriveInfo[] drives = DriveInfo.GetDrives();

			var existingDrive = drives.FirstOrDefault(x => x.Name == expectedDrive);
			var hasMatch = existingDrive != null && existingDrive.DriveType == DriveType.Fixed;
			return hasMatch;
		}

		#endregion Public Methods
	}
}
