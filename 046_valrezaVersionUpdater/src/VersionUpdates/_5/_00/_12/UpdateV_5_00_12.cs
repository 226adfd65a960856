/*
 * Deletes a fixed set of file names wherever they occur in the directory tree under the
 * application root, and reports an outcome for each. RobustFileDeletion validates the base path
 * and normalises the requested names into a case-insensitive set. It then walks the tree lazily
 * through EnumerateFilesSafe and hands each matching file to TryDelete; names never met during the
 * walk are reported afterwards as NotFound. UpdateV_5_00_12 supplies the root and the list, turns
 * each DeleteResult into a UI message, logs failures and misses as warnings, and reports success
 * whenever no exception escapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates._5._00._07;

using Iesi.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates._5._00._12;

public static class RobustFileDeletion
{
	/// <summary>
	/// The logger is registered under UpdateV_5_00_12, so the helper's messages appear under the
	/// update's category.
	/// </summary>
	private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_12));

	public static List<DeleteResult> DeleteByFileNames(
		string basePath,
		IEnumerable<string> fileNames)
	{
		if (string.IsNullOrWhiteSpace(basePath))
		{
			throw new ArgumentException("basePath ist leer.", nameof(basePath));
		}

		if (!Directory.Exists(basePath))
		{
			throw new DirectoryNotFoundException(basePath);
		}

		if (fileNames == null)
		{
			return [];
		}

		// Null and blank entries are dropped, and the rest are trimmed and cut to their file name
		// in a set that ignores case; for example, "a\b\Old.DLL" and " old.dll " collapse into a
		// single target.
		var targetNames = new HashSet<string>(
			fileNames.Where(s => !string.IsNullOrWhiteSpace(s))
				.Select(s => Path.GetFileName(s.Trim())),
			StringComparer.OrdinalIgnoreCase
		);

		// A list holding only blank entries ends here with an empty result, as a null list does
		// above, and the tree is then not walked.
		if (targetNames.Count == 0)
		{
			return [];
		}

		// Zum Melden: Wie oft tauchen wir jedes Ziel im Baum auf?
		var foundCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		foreach (var name in targetNames)
		{
			// Every target starts at zero so that a name matched nowhere can still be reported
			// after the walk.
			foundCounts[name] = 0;
		}

		var results = new List<DeleteResult>();

		foreach (var fullPath in EnumerateFilesSafe(basePath))
		{
			var name = Path.GetFileName(fullPath);
			if (!targetNames.Contains(name))
			{
				continue;
			}

			// A name found in several folders is counted and deleted at each place, so there can
			// be more results than targets; for example, one name present in two folders gives two
			// results.
			foundCounts[name]++;

			results.Add(TryDelete(fullPath, name));
		}

		foreach (var kv in foundCounts)
		{
			// Only names with no match get an entry here, with a null FullPath; a name that
			// matched at least once is reported only through its delete results.
			if (kv.Value == 0)
			{
				results.Add(new DeleteResult(kv.Key, null, DeleteOutcome.NotFound, "Nicht gefunden im Verzeichnisbaum"));
				_log.Warn($"Nicht gefunden: {kv.Key}");
			}
		}

		return results;
	}

	private static DeleteResult TryDelete(string fullPath, string fileName)
	{
		try
		{
			// A file listed during the walk but gone by now is reported as NotFound with its path,
			// not as a failure.
			if (!File.Exists(fullPath))
			{
				_log.Info($"Datei existiert nicht (zwischenzeitlich entfernt): {fullPath}");
				return new DeleteResult(fileName, fullPath, DeleteOutcome.NotFound, "Datei existiert nicht");
			}

			// ReadOnly entfernen, falls gesetzt
			try
			{
				File.SetAttributes(fullPath, FileAttributes.Normal);
			}
			catch (Exception exAttr)
			{
				_log.Warn($"Konnte Attribute nicht setzen (trotzdem Löschversuch): {fullPath}", exAttr);
			}

			File.Delete(fullPath);

			// A Delete call that returned without an exception but left the file in place becomes
			// Failed instead of Deleted.
			if (File.Exists(fullPath))
			{
				_log.Error($"Datei konnte nicht gelöscht werden (existiert weiterhin): {fullPath}");
				return new DeleteResult(fileName, fullPath, DeleteOutcome.Failed, "Datei existiert weiterhin nach Delete()");
			}

			_log.Info($"Gelöscht: {fullPath}");
			return new DeleteResult(fileName, fullPath, DeleteOutcome.Deleted, null);
		}
		catch (UnauthorizedAccessException ex)
		{
			// Failures are returned as Failed results instead of being thrown, so one locked or
			// protected file does not stop the remaining deletions; the exception type and message
			// are kept in Error.
			_log.Error($"Zugriff verweigert: {fullPath}", ex);
			return new DeleteResult(fileName, fullPath, DeleteOutcome.Failed, $"UnauthorizedAccessException: {ex.Message}");
		}
		catch (IOException ex)
		{
			_log.Error($"IO-Fehler (Datei gesperrt/Busy): {fullPath}", ex);
			return new DeleteResult(fileName, fullPath, DeleteOutcome.Failed, $"IOException: {ex.Message}");
		}
		catch (Exception ex)
		{
			_log.Error($"Unerwarteter Fehler: {fullPath}", ex);
			return new DeleteResult(fileName, fullPath, DeleteOutcome.Failed, $"{ex.GetType().Name}: {ex.Message}");
		}
	}

	/// <summary>
	/// Geht den Ordnerbaum durch und prüft Datei für Datei, ob der Name auf der Zielliste steht.
	/// Verzeichnisse, auf die kein Zugriff besteht oder die nicht gelesen werden können, werden ignoriert,
	/// ohne dass der ganze Vorgang abbricht.
	/// </summary>
	private static IEnumerable<string> EnumerateFilesSafe(string root)
	{
		// An explicit stack with a separate guarded read per folder lets an unreadable folder be
		// skipped, where a single search over all subdirectories would stop at the first error.
		// Because this is an iterator, the walk advances only as the caller consumes it, so
		// deletions happen between folder reads.
		var stack = new Stack<string>();
		stack.Push(root);

		while (stack.Count > 0)
		{
			var dir = stack.Pop();

			string[] subDirs = null;
			try
			{
				subDirs = Directory.GetDirectories(dir);
			}
			catch (UnauthorizedAccessException ex)
			{
				_log.Warn($"Kein Zugriff auf Ordner: {dir}", ex);
			}
			catch (IOException ex)
			{
				_log.Warn($"IO-Fehler beim Lesen von Unterordnern: {dir}", ex);
			}

			// Subfolders are pushed even if reading this folder's files fails, and files are still
			// listed if reading the subfolders failed; the last subfolder pushed is the next one
			// read.
			if (subDirs != null)
			{
				for (int i = 0; i < subDirs.Length; i++)
				{
					stack.Push(subDirs[i]);
				}
			}

			string[] files = null;
			try
			{
				files = Directory.GetFiles(dir);
			}
			catch (UnauthorizedAccessException ex)
			{
				_log.Warn($"Kein Zugriff auf Dateien in Ordner: {dir}", ex);
			}
			catch (IOException ex)
			{
				_log.Warn($"IO-Fehler beim Lesen von Dateien: {dir}", ex);
			}

			if (files != null)
			{
				for (int i = 0; i < files.Length; i++)
				{
					yield return files[i];
				}
			}
		}
	}

	/// <summary>
	/// NotFound covers two cases: a name matched nowhere, with a null FullPath, and a file that
	/// vanished before deletion, with its FullPath set.
	/// </summary>
	public enum DeleteOutcome
	{
		Deleted,
		NotFound,
		Failed
	}

	/// <summary>
	/// Error is null only for Deleted; every other outcome carries a message.
	/// </summary>
	public sealed class DeleteResult
	{
		public string FileName { get; private set; }

		public string FullPath { get; private set; }

		public DeleteOutcome Outcome { get; private set; }

		public string Error { get; private set; }

		public DeleteResult(string fileName, string fullPath, DeleteOutcome outcome, string error)
		{
			FileName = fileName;
			FullPath = fullPath;
			Outcome = outcome;
			Error = error;
		}
	}
}

[Version(5, 0, 12, 0, 0, false, false)]
[VersionDescription("Entfernung alter Dateien")]
public class UpdateV_5_00_12 : VersionUpdaterBase
{
	private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_12));
	private IProfileService _profileService;

	public override string Module => SystemModules.CaptureThis_Core;

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		var directoryToSearch = CaptureThisPathHelper.GetRootDir();
		if (!Directory.Exists(directoryToSearch))
		{
			WriteInfoToUI($"Basispfad-Pfad '{directoryToSearch}' existiert nicht.");
		}
		var results = RobustFileDeletion.DeleteByFileNames(directoryToSearch, GetFileNamesToDelete());
		foreach (var result in results)
		{
			string message = string.Empty;
			// Deleted results go only to the UI, while Failed and NotFound are also logged as
			// warnings.
			switch (result.Outcome)
			{
				case RobustFileDeletion.DeleteOutcome.Deleted:
					message = $"Datei '{result.FileName}' erfolgreich gelöscht";
					break;
				case RobustFileDeletion.DeleteOutcome.Failed:
					message = $"Fehler beim Löschen von '{result.FileName}': {result.Error}";
					_log.Warn(message);
					break;
				case RobustFileDeletion.DeleteOutcome.NotFound:
					message = $"Datei '{result.FileName}' nicht gefunden";
					_log.Warn(message);
					break;
			}

			WriteInfoToUI(message);
		}

		// Failures and misses do not change the result, which is success whenever
		// DeleteByFileNames returns.
		return new StandardVersionUpdateResult { Success = true };
	}

	/// <summary>
	/// The entries are bare file names, matched without regard to case in any folder under the
	/// root.
	/// </summary>
	private IEnumerable<string> GetFileNamesToDelete()
	{
		return new List<string>
		{
			"GdPicture.NET_Readme.txt",
			"GdPicture.NET.12.barcode.1d.reader.64.dll",
			"GdPicture.NET.12.barcode.1d.reader.dll",
			"GdPicture.NET.12.dll",
			"GdPicture.NET.12.filters.64.dll",
			"GdPicture.NET.12.filters.dll",
			"GdPicture.NET.12.image.gdimgplug.64.dll",
			"GdPicture.NET.12.image.gdimgplug.dll",
			"GdPicture.NET.12.xml",
			"GdPicture.NET.14.xml",
			"GdPicture.NET.9.barcode.1d.writer.dll",
			"GdPicture.NET.9.dll",
			"GdPicture.NET.9.filters.64.dll",
			"GdPicture.NET.9.filters.dll",
			"GdPicture.NET.9.image.gdimgplug.64.dll",
			"GdPicture.NET.9.image.gdimgplug.dll",
			"GdPicture.NET.9.PDF.dll",
			"GdPicture.NET.9.xml",
			"GdPicture.NET.barcode.1d.reader.dll",
			"GdPicture.NET.barcode.1d.writer.dll",
			"GdPicture.NET.dll",
			"GdPicture.NET.filters.64.dll",
			"GdPicture.NET.filters.dll",
			"GdPicture.NET.image.gdimgplug.64.dll",
			"GdPicture.NET.image.gdimgplug.dll",
			"GdPicture.NET.PDF.dll",
			"GdPicture.NET.xml"
		};
	}
}
