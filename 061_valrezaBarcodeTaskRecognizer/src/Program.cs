/*
 * Runs as a console program that passes a license check and then starts barcode recognition once
 * for each command-line argument naming a stored profile file. Main initializes logging, calls
 * ValidateLicense, sets SplitThisStatics.FullVersion only after that passes, and parses the
 * arguments before loading any profile. Each matching profile builds a DTKBarcodeRecognizer, which
 * is stored in SplitThisStatics.Recognizer and run before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.BarcodeRecognition;
using valreza.Licensing;
using QLM;
using log4net;

namespace valreza.BarcodeTaskRecognizer
{
	internal class Program
	{
		// ReSharper disable once StringLiteralTypo
		private static readonly string _profilePath = SplitThisStatics.GetProfilePath();
		private static readonly string _checkPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Valreza\valreza_tbc";

		private static readonly ILog _log = LogManager.GetLogger(typeof(Program));

		private static void InitLogger()
		{
			LogHelper.InitLogger("BarcodeTaskRecognizer.log4net.xml");
		}

		private static void Main(string[] args)
		{
			try
			{
				// Logging is set up first so that a failed license check and any later exception
				// can be logged.
				InitLogger();

				_log.Info("Starte SplitThis! Aufgabenplanung");
				Console.WriteLine("SplitThis! Aufgabenplanung\n");
				if (!GetFullVersion())
				{
					_log.Info("Vollversion ist abgelaufen oder ungültig");
					return;
				}
				SplitThisStatics.FullVersion = true;
				if (Contains(args, "/debug"))
				{
					AttachDebuggerHelper.AttachDebugger();
				}
				SplitThisStatics.ParseArguments(args);
				// Every argument that names a stored profile is split with that profile.
				foreach (string profileName in args)
				{
					// For an argument such as "Invoices", this looks for "Invoices" plus
					// ProfileExtension in the profile folder; arguments with no matching file,
					// such as flags, are skipped.
					if (File.Exists(Path.Combine(SplitThisStatics.GetProfilePath(), profileName + SplitThisStatics.ProfileExtension)))
					{
						_log.InfoFormat("Starte Profil {0}", profileName);
						// Each profile replaces the shared Recognizer, and Run returns before the
						// next profile is loaded.
						SplitThisStatics.Recognizer = new DTKBarcodeRecognizer(new valreza.BarcodeRecognition.Profile.SplitThisSettingsController().LoadProfile(profileName));
						SplitThisStatics.Recognizer.Run();
					}
				}
            }
			catch (Exception e)
			{
				// The log gets the full exception, while the console shows only its message and
				// waits for a key before the window closes.
				_log.Fatal(e);
				Console.WriteLine(@"Es ist ein Fehler aufgetreten:");
				Console.WriteLine(e.Message);
				Console.WriteLine(@"Drücken Sie eine beliebige Taste um das Programm zu beenden.");
				Console.ReadKey();
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "/DEBUG" does not attach the debugger.
		/// </summary>
		private static bool Contains(IEnumerable<string> stringArray, string stringToSearch)
		{
			foreach (string item in stringArray)
			{
				if (item == stringToSearch)
				{
					return true;
				}
			}
			return false;
		}

		private static bool GetFullVersion()
		{
			return ValidateLicense();
		}

		private static bool ValidateLicense()
		{
			LicenseValidator validator = LicenseValidator.CreateSplitThisLicenseValidator();
			LicenseResult result = LicenseValidator.CreateSplitThisLicenseResult();
			// This call is outside the try, so an exception here reaches Main's catch and does not
			// return false.
			validator.ValidateLicenseAtStartup(Environment.MachineName, result);
			try
			{
				if (!result.LicenseValid)
				{
					return false;
				}

				if (result.NeedsActivation)
				{
					return false;
				}

				// A missing "Pro" entry throws, which the catch turns into false.
				return result.Features["Pro"].Active;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				return false;
			}
		}
		
		private static bool CheckForTestDate()
		{
			if (File.Exists(_checkPath))
			{
				DateTime dateTime = DeserializeTestDate();
				return DateTime.Now < dateTime;
			}
			 
			return false;
		}

		private static DateTime DeserializeTestDate()
		{
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new DateTimeOnlyBinder();
				using (StreamReader reader = new StreamReader(_checkPath))
				{
					return (DateTime)formatter.Deserialize(reader.BaseStream);
				}
			}
			catch
			{
				return DateTime.Now;
			}
		}

		private sealed class DateTimeOnlyBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(DateTime).FullName && assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal))
				{
					return typeof(DateTime);
				}
				throw new SerializationException("Unerwarteter Typ: " + typeName);
			}
		}
	}
}
