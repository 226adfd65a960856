/*
 * Calls a delegate again after socket, IO or web exceptions, sleeping between attempts. The
 * attempt count and sleep time are resolved lazily: first from the default profile's custom
 * settings, then from appSettings, then from built-in defaults of 3 attempts and 5 seconds. Run
 * drives the loop and hands each caught failure to HandleEx, which logs, sleeps and returns the
 * updated failure count.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.IO;

using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Jalretor.WebServiceClients.Tools
{
	/// <summary>
	/// The static settings are held per closed generic type, so a value set through
	/// RetryLogic&lt;A&gt; is not seen by RetryLogic&lt;B&gt;. The Run methods declare their own T,
	/// which hides the class's T.
	/// </summary>
	public class RetryLogic<T> where T : class
	{
		private const string SecondsToSleepBeforeRetryConfigurationKeyName = "Jalretor_SecondsToSleepBeforeRetry";
		private const string MaxRetriesConfigurationKeyName = "Jalretor_MaxRetries";
		private static int _secondsToSleepBeforeRetry;
		private static int _maxRetries;
		/// <summary>
		/// Every closed type logs under the RetryLogic&lt;object&gt; logger.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(RetryLogic<object>));
		private static Profile DefaultProfile
		{
			get
			{
				// The profile service is resolved from the Ninject kernel on every read; a failure
				// here is caught by the initializers' try blocks.
				var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
				var defaultProfile = profileService.GetDefaultProfile();
				return defaultProfile;
			}
		}
		/// <summary>
		/// get or set the time to wait before next retry
		/// </summary>
		public static int SecondsToSleepBeforeRetry
		{
			get
			{
				InitializeSecondsToSleepBeforeRetry();
				return _secondsToSleepBeforeRetry;
			}
			set
			{
				_secondsToSleepBeforeRetry = value;
			}
		}
		/// <summary>
		/// Fills the sleep time only while it is zero or negative, so a positive value set through
		/// the property, or found by an earlier lookup, is kept.
		/// </summary>
		private static void InitializeSecondsToSleepBeforeRetry()
		{
			#region Profile CustomSettings
			try
			{
				if (_secondsToSleepBeforeRetry <= 0)
				{
					var profile = DefaultProfile;
					// A missing key leaves the field unchanged, and a stored value of zero or less
					// falls through to appSettings.
					if (profile.CustomSettings.ContainsKey(SecondsToSleepBeforeRetryConfigurationKeyName))
						_secondsToSleepBeforeRetry = profile.GetCustomSettingValue(SecondsToSleepBeforeRetryConfigurationKeyName, 0);
					if (_secondsToSleepBeforeRetry > 0)
						_log.DebugFormat("Using InitializeSecondsToSleepBeforeRetry from Profile CustomSettings: {0}", _secondsToSleepBeforeRetry);
				}
			}
			catch (Exception ex)
			{
				// Profile errors are only logged, so appSettings and the default still apply.
				_log.Error(ex);
			}
			#endregion

			#region AppSettings
			if (_secondsToSleepBeforeRetry <= 0)
			{
				string configValue = ConfigurationSettings.AppSettings[SecondsToSleepBeforeRetryConfigurationKeyName];
				if (!string.IsNullOrWhiteSpace(configValue))
				{
					// int.Parse sits outside the try, so a non-numeric value throws
					// FormatException to whoever read the property.
					_secondsToSleepBeforeRetry = int.Parse(configValue);
					if (_secondsToSleepBeforeRetry > 0)
						_log.DebugFormat("Using InitializeSecondsToSleepBeforeRetry from AppSettings: {0}", _secondsToSleepBeforeRetry);
				}
			}
			#endregion

			#region Default Value
			if (_secondsToSleepBeforeRetry <= 0)
			{
				_secondsToSleepBeforeRetry = 5;
			}
			#endregion
		}
		/// <summary>
		/// get or set default number of retries
		/// </summary>
		public static int MaxRetries
		{
			get
			{
				InitializeMaxRetries();
				return _maxRetries;
			}
			set
			{
				_maxRetries = value;
			}
		}
		/// <summary>
		/// Same three-step lookup as the sleep time, for the attempt count, ending at a default of
		/// 3.
		/// </summary>
		private static void InitializeMaxRetries()
		{
			#region Profile CustomSettings
			try
			{
				if (_maxRetries <= 0)
				{
					var profile = DefaultProfile;
					if (profile.CustomSettings.ContainsKey(MaxRetriesConfigurationKeyName))
						_maxRetries = profile.GetCustomSettingValue(MaxRetriesConfigurationKeyName, 0);
					if (_maxRetries > 0)
						_log.DebugFormat("Using MaxRetries from Profile CustomSettings: {0}", _maxRetries);
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
			#endregion

			#region AppSettings
			if (_maxRetries <= 0)
			{
				string configValue = ConfigurationSettings.AppSettings[MaxRetriesConfigurationKeyName];
				if (!string.IsNullOrWhiteSpace(configValue))
				{
					_maxRetries = int.Parse(configValue);
					if (_maxRetries > 0)
						_log.DebugFormat("Using MaxRetries from AppSettings: {0}", _maxRetries);
				}
			}
			#endregion

			#region Default Value
			if (_maxRetries <= 0)
			{
				_maxRetries = 3;
			}
			#endregion
		}

		/// <summary>
		/// runs the given function with retry logic using default profile and config settings.
		/// </summary>
		public static T Run<T>(Func<T> function)
		{
			// MaxRetries is read once here, so changing the property later does not alter this
			// run.
			int maxRetries = MaxRetries;
			return Run<T>(function, maxRetries);
		}
		/// <summary>
		/// runs the given function with retry logic using the given number of retries.
		/// </summary>
		public static T Run<T>(Func<T> function, int maxRetries)
		{
			// The variable i bounds the attempts to maxRetries, and retry counts handled failures.
			// Example with maxRetries 3: three failing attempts each sleep afterward, then the
			// loop ends with retry 3. With 0 or less, nothing runs and "Retries #0" is thrown.
			int retry = 0;
			string error;
			int i = 0;
			while (i < maxRetries)
			{
				try
				{
					if (_log.IsDebugEnabled)
					{
						// Attempt and timing output goes to the console, not the log, and only
						// when debug logging is on.
						Console.WriteLine("Retry #{0} for {1}", retry, function.Method.Name);
					}

					Stopwatch sw = new Stopwatch();
					sw.Start();
					// Only SocketException, IOException and WebException are retried; any other
					// exception leaves Run at once.
					T result = function();
					sw.Stop();

					if (_log.IsDebugEnabled)
					{
						Console.WriteLine("Retry for {0} takes {1} Milliseconds", function.Method.Name, sw.ElapsedMilliseconds);
					}

					return result;
				}
				catch (SocketException socketEx)
				{
					retry = HandleEx(socketEx, maxRetries, retry);
				}
				catch (IOException ioEx)
				{
					retry = HandleEx(ioEx, maxRetries, retry);
				}
				catch (WebException webEx)
				{
					retry = HandleEx(webEx, maxRetries, retry);
				}

				i++;
			}

			// Placeholder {1} is the failure count and {0} the delegate's method name.
			error = string.Format("Retries #{1} reached for {0}", function.Method.Name, retry);
			throw new OperationCanceledException(error);
		}

		/// <summary>
		/// In unit-test runs, any handled exception becomes a NotSupportedException without
		/// sleeping. Otherwise the exception is logged, the count is raised by one, and the thread
		/// sleeps before returning.
		/// </summary>
		private static int HandleEx(Exception ex, int maxReties, int retry)
		{
            if (ApplicationExecutableHelper.IsUnitTest) throw new NotSupportedException("Jalretor is not configured for UnitTest ");
            
			if (retry > maxReties)
			{
				_log.Error(ex.Message);
				throw ex;
			}

			if (ex is WebException)
			{
				var wex = ex as WebException;
				_log.WarnFormat("WebExceptionStatus: " + wex.Status);
			}

			_log.Warn(ex.Message);
			retry++;
			// The sleep time is read on every failure, so a value set through the property applies
			// from the next sleep.
			int sleepSeconds = SecondsToSleepBeforeRetry;
			Console.WriteLine("Sleep {0} Seconds before retry Jalretor Connection", sleepSeconds);
			Thread.Sleep(TimeSpan.FromSeconds(sleepSeconds));

			return retry;
		}
	}

}
