/*
 * Singleton that holds the culture used for translations. The constructor sets German (1031) as
 * the culture of the creating thread and as the default for new threads, and then loads the
 * available LCIDs. The CultureInfo getter initializes itself lazily from the thread, and its
 * setter acts only when the LCID changes. An unavailable culture is replaced by 2057, and the
 * result is pushed into the default UI culture for new threads, into the current thread and,
 * through reflection, into private CultureInfo fields. Available_LCIDs comes from the appSettings
 * key "Available_LCIDs". It is overwritten by GetPossibleLciDs on machines where
 * DebugTools.IsValrezaPC is true and in non-interactive processes. Otherwise it falls back to
 * German and English when empty.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.Translation.Service
{
	public class TranslationSession
	{
		private TranslationSession()
		{
			// default
			var culture = new CultureInfo(1031); // German culture
			Thread.CurrentThread.CurrentCulture = culture;
			SetDefaultCulture(culture);
			InitAvailableLCIDs();
		}

		/// <summary>
		/// Static initializers run in textual order, so _log is still null while this constructor
		/// runs, and nothing the constructor calls may log.
		/// </summary>
		private static readonly TranslationSession _instance = new TranslationSession();

		private static readonly ILog _log = LogManager.GetLogger(typeof(TranslationSession));

		public static TranslationSession Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Initialize available LCIDs from "Available_LCIDs" from appSettings or static
		/// </summary>
		private int[] _availableLCIDs;

		/// <summary>
		/// Default LCID (german 1031) should never changed
		/// </summary>
		public int Default_LCID
		{
			get
			{
				return 1031;
			}
		}

		public bool WriteDummyEntries = false;

		public bool TranslationFailHard = false;

		private void InitAvailableLCIDs()
		{
			string text = ConfigurationManager.AppSettings["Available_LCIDs"];

			if (!string.IsNullOrWhiteSpace(text))
			{
				// Entries may be separated by ';' or ','. For "1031; 2057,abc,7" the result is
				// 1031 and 2057, because "abc" does not parse and 7 is not above 1000.
				string[] lcSidLangs = text.Split(new char[]
				{
					';',
					','
				});

				var tempAvailableLcids = new System.Collections.Generic.List<int>();

				foreach (var item in lcSidLangs)
				{
					if (int.TryParse(item.Trim(' '), out int result))
					{
						if (result > 1000)//only Langs
						{
							tempAvailableLcids.Add(result);
						}
					}
				}

				// initalize the container global variable
				this.Available_LCIDs = tempAvailableLcids.ToArray();
			}

			{
				// This block runs whether or not the setting was read, so on these machines and in
				// non-interactive processes the configured list is replaced.
				if(DebugTools.IsValrezaPC() || !Environment.UserInteractive)
				{
					Available_LCIDs = GetPossibleLciDs();
				}
				else
				{
					// In interactive processes on other machines the configured list stays, and
					// German and English are used only when it is absent or empty.
					if (_availableLCIDs == null || _availableLCIDs.Length == 0)
					{
						Available_LCIDs = new int[] { 1031, 2057 };// German, english
					}
				}
			}
		}

		public static int[] GetPossibleLciDs()
		{
			// These are 1031, 2057, 1036, 1045 and 1051, the same five LCIDs that
			// AutoTranslationBase.GetTargetLanguage maps. Any other LCID makes it throw
			// NotSupportedException.
			return new int[] { 0x407, 0x809, 0x40C, 0x415, 0x41B };
		}

		/// <summary>
		/// Get Current_LCID like 1031, 2057 and so on.
		/// </summary>
		public int Current_LCID
		{
			get
			{
				return this.CultureInfo.LCID;
			}
		}

		/// <summary>
		/// Get LCID like 1031, 2057 and so on.
		/// </summary>
		public int[] Available_LCIDs
		{
			get
			{
				// Assigning an empty array through the setter makes the next read load the list
				// again.
				if (_availableLCIDs == null || _availableLCIDs.Length == 0)
				{
					// called from frontend before initiale... set the _availableLCIDs!
					InitAvailableLCIDs();
				}
				return _availableLCIDs;
			}
			set
			{
				this._availableLCIDs = value;
			}
		}

		private static CultureInfo _cultureInfo;
		public CultureInfo CultureInfo
		{
			get
			{
				if (_cultureInfo == null)
				{
					// The first read without an Initialize call goes through the setter, so the
					// thread's culture also gets the availability check.
					var culture = GetCurrentCultureForThread();
					Initialize(culture);
				}
				return _cultureInfo;
			}

			private set
			{
				if (TranslationSession._cultureInfo != value)
				{
					// A different instance with the same LCID changes nothing. Assigning null
					// clears the field, so the next read initializes again from the thread.
					if (TranslationSession._cultureInfo == null || value == null || TranslationSession._cultureInfo.LCID != value.LCID)
					{
						TranslationSession._cultureInfo = value;
						if (TranslationSession._cultureInfo != null)
						{

							if (!this.Available_LCIDs.Any(x => x == _cultureInfo.LCID))
							{
								_cultureInfo = CultureInfo.CurrentUICulture;
								_log.WarnFormat("TranslationSession - Culture {0} is not available", _cultureInfo.LCID);
								// 2057 is used even when it is not in Available_LCIDs.
								_cultureInfo = new CultureInfo(2057); // default
							}

							// we use static accessor for ui translations in code... => the same as localized ones
							SetDefaultUICulture(TranslationSession._cultureInfo);
							Thread.CurrentThread.CurrentUICulture = TranslationSession._cultureInfo;

							var output = string.Format("TranslationSession - CurrentUICulture changed to: {0}", TranslationSession._cultureInfo);
							_log.Info(output);// TranslationSession is initialized to the default language so we can use the logger

							if (DebugTools.IsDeveloperPC())
							{
								Console.WriteLine(output);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Is the current Identifier for localization == 1031)
		/// </summary>
		public bool IsCurrentLcidTheDefault
		{
			get
			{
				// Current_LCID reads CultureInfo, so this check can trigger the lazy
				// initialization.
				var res = Current_LCID == Default_LCID;
				return res;
			}
		}

		private static CultureInfo GetCurrentCultureForThread()
		{
			CultureInfo result;
			// Interactive processes follow the UI culture. Others follow the thread culture, which
			// the constructor set to German for its own thread and as the default for new threads.
			if (Environment.UserInteractive)
			{
				result = Thread.CurrentThread.CurrentUICulture;
			}
			else
			{
				result = Thread.CurrentThread.CurrentCulture;
			}
			return result;
		}

		/// <summary>
		/// new CultureInfo throws CultureNotFoundException for an unknown name or id, before the
		/// setter runs.
		/// </summary>
		public void Initialize(string cultureName)
		{
			this.CultureInfo = new CultureInfo(cultureName);
		}
		public void Initialize(int cultureId)
		{
			this.CultureInfo = new CultureInfo(cultureId);
		}

		public void Initialize(CultureInfo cultureInfo)
		{
			this.CultureInfo = cultureInfo;
		}

		/// <summary>
		/// The public assignments always take effect. The two private field names are each tried,
		/// and a missing field or any other reflection failure is swallowed.
		/// </summary>
		public void SetDefaultCulture(CultureInfo culture)
		{
			Type typeFromHandle = typeof(CultureInfo);
			CultureInfo.DefaultThreadCurrentCulture = culture;
			Thread.CurrentThread.CurrentCulture = culture;
			try
			{
				typeFromHandle.InvokeMember("s_userDefaultCulture",
					BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
					null, culture, new object[]
					{
						culture
					});
			}
			catch
			{
				// Ignored
			}
			try
			{
				typeFromHandle.InvokeMember("m_userDefaultCulture",
					BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
					null, culture, new object[]
					{
						culture
					});
			}
			catch
			{
				// Ignored
			}
		}
		/// <summary>
		/// Works like SetDefaultCulture but for the UI culture, with the same two-name reflection
		/// attempt and the same ignored failures.
		/// </summary>
		public void SetDefaultUICulture(CultureInfo culture)
		{
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;



			Type typeFromHandle = typeof(CultureInfo);
			try
			{
				typeFromHandle.InvokeMember("s_userDefaultUICulture",
					BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
					null, culture, new object[]
					{
						culture
					});
			}
			catch
			{
				// ignored
			}
			try
			{
				typeFromHandle.InvokeMember("m_userDefaultUICulture",
					BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
					null, culture, new object[]
					{
						culture
					});
			}
			catch
			{
				// ignored
			}
		}
	}
}
