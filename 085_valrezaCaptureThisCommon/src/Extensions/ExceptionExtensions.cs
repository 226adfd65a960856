namespace valreza.CaptureThis.Common.Extensions
{
	using System;
	using valreza.AF.Common.Logging;
	using AF.Common.Exceptionhandling.Exceptions;
	using System.Data.SqlClient;
	using System.Data;
	using valreza.Data;
	using System.Text;

	public static class ExceptionExtensions
	{
		/// <summary>
		/// developer's mistake
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static bool IsDeveloperException(this Exception ex)
		{
			return ex.IsDeveloperExceptionNullable() == true;
		}

		/// <summary>
		/// throwed by user action
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static bool IsUserException(this Exception ex)
		{
			return ex.IsUserExceptionNullable() == true;
		}

		/// <summary>
		/// development mistake, developer's mistake
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static bool? IsDeveloperExceptionNullable(this Exception ex)
		{
			if (ex == null) return false;
			else if (ex is ArgumentException)
				return true;
			else if (ex is TimeoutException)
				return false;
			else if (ex is NullReferenceException)
				return true;
			return null;
		}

		/// <summary>
		/// erorr by user, throwed by user action
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static bool? IsUserExceptionNullable(this Exception ex)
		{
			if (ex == null) return false;
			else if (ex is OperationCanceledException)
				return true;
			else if (ex is SimpleMessageException)
				return true;
			return null;
		}

		/// <summary>
		/// write the sql-parameter-length definitions additionally
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="cmd"></param>
		/// <param name="log"></param>
		/// <returns></returns>
		public static string LogSqlExDetails(this SqlException ex, IDbCommand cmd, ILog log = null)
		{
			// The lower-cased message is searched for truncation wording in English and German.
			// Number -1 and the "bin" substring also lead to the detailed branch.
			var match = ex.Message.ToLower();
			if (ex.Number == -1 || match.Contains("truncated") || match.Contains("abgeschnitten") || match.Contains("bin"))
			{
				var sb = new StringBuilder();

				// The detailed branch adds the parameter lengths and the command text with the
				// parameters filled in. Both are built from the command, so cmd must not be null
				// here.
				var length = cmd.GetParameterLength();
				sb.AppendFormat("ERR: {0} {1} Details: {2}", ex.Number, ex.Message, length);
				sb.AppendLine();

				var sqlCmd = cmd.GetCommandTextFilledWithParameters();
				sb.AppendFormat("ERR: {0} {1} Command: {2}", ex.Number, ex.Message, sqlCmd);
				sb.AppendLine();


				var message = sb.ToString();
				if (log != null)
				{
					log.Error(message);
				}

				return message;
			}
			else
			{
				// Other errors log the exception itself and return only its message.
				if (log != null)
				{
					log.Error(ex);
				}

				return ex.Message;
			}
		}
	}
}
