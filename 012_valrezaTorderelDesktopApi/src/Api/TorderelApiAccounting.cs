/*
 * Sends accounting data to a remote accounting service over HTTP and records the outcome.
 * ExportDocumentDataAsync stores the archive id and barcode in fields so that WriteLog can tag
 * each log-service entry with them. It then builds an authenticated client and a JSON POST request
 * and inspects the response. On a failing status it gathers the error message, exception, status
 * description and parsed error body into one text and throws it as an OperationCanceledException;
 * every exception is logged and rethrown. GetClients runs a similar POST against a clients path
 * and only writes the result to the logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using valreza.Learning.Core.IServices.Log;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain;
using Newtonsoft.Json;
using Ninject;
using RestSharp;
using RestSharp.Authenticators;



namespace valreza.TorderelDesktopApi.Api
{
	/// <summary>
	/// Payload serialized as the body of the export POST; the JsonProperty names set the snake_case
	/// keys that the service receives.
	/// </summary>
	public class RequestBody
	{
		[JsonProperty("date_from")]
		public DateTime DateFrom { get; set; }

		[JsonProperty("date_to")]
		public DateTime DateTo { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("is_committed")]
		public bool IsCommitted { get; set; }

		[JsonProperty("accounting_records")]
		public List<AccountingRecord> AccountingRecords { get; set; }
	}

	public class TorderelApiAccounting
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(TorderelApiAccounting));
		private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
		private string _archiveId;
		private string _barcode;

		private string BaseUrl { get; set; }

		public TorderelApiAccounting(string baseUrl)
		{
			BaseUrl = baseUrl;
		}

		/// <summary>
		/// Throws when the response is null or its status code is not a success; the caller gets
		/// the collected error text in the exception message.
		/// </summary>
		public async Task ExportDocumentDataAsync(RequestBody body, string clientGuid, string fiscalYear, string user, string password, string archiveId = "", string barcode = "")
		{
			try
			{
				// Kept in fields because WriteLog reads them, so each later log entry carries the
				// values from the most recent call.
				_archiveId = archiveId;
				_barcode = barcode;

				// For clientGuid "c1" and fiscalYear "f1" this yields
				// "/api/accounting/v1/clients/c1/fiscal-years/f1/accounting-sequences", which the
				// client resolves against BaseUrl.
				string sendInvoiceDataUrlPath = $"/api/accounting/v1/clients/{clientGuid}/fiscal-years/{fiscalYear}/accounting-sequences";

				using (RestClient client = CreateRestClient(user, password, sendInvoiceDataUrlPath))
				{
					RestRequest request = CreateRestRequest(body, sendInvoiceDataUrlPath);
					RestResponse response = await client.ExecuteAsync(request);

					_log.Info("Request abgeschickt. Warten auf Antwort...");

					if (response == null)
					{
						throw new Exception("Es konnte keine Response erstellt werden");
					}

					StringBuilder sb = new StringBuilder();

					var isSuccess = response.IsSuccessStatusCode;
					// Used below so the response body is logged as "Error" on failure and as
					// "Debug" on success.
					var logEntryTypeByStatusCode = !isSuccess ? "Error" : "Debug";

					if (isSuccess)
					{
						_log.Info("########### TORDEREL Export erfolgreich! ############");
						WriteLog("########### TORDEREL Export erfolgreich! ############", "Success");
					}
					else
					{
						var torderelExportFehlgeschlagen = "########### TORDEREL Export fehlgeschlagen! ############";

						sb.AppendLine(torderelExportFehlgeschlagen);
						WriteLog(torderelExportFehlgeschlagen, "Error");

						if (response.ErrorMessage != null)
						{
							sb.AppendLine(response.ErrorMessage);
							WriteLog($"{response.StatusCode}-Response.ErrorMessage: " + response.ErrorMessage, "Error");
						}
						else
						{
							WriteLog("Keine Response.ErrorMessage", "Debug");
						}

						if (response.ErrorException != null)
						{
							sb.AppendLine(response.ErrorException.Message);
							WriteLog($"{response.StatusCode}-ErrorException: " + response.ErrorException, "Error");
						}

						if (response.StatusDescription != null)
						{
							sb.AppendLine(response.StatusDescription);
							WriteLog($"{response.StatusCode}-StatusDescription: " + response.StatusDescription, "Error");
						}
						else
						{
							WriteLog("Keine Response.StatusDescription", "Debug");
						}
					}

					// write torderel response to log
					if (!string.IsNullOrWhiteSpace(response.Content))
					{
						// Parsing and re-serializing only reformats the content with indentation.
						// A body that is not valid JSON makes DeserializeObject throw, and the
						// outer catch logs and rethrows that exception.
						object parsedJson = JsonConvert.DeserializeObject(response.Content);
						var beautifiedJson = JsonConvert.SerializeObject(parsedJson, Formatting.Indented);
						if (!string.IsNullOrWhiteSpace(beautifiedJson))
						{
							WriteLog("Response: " + beautifiedJson, logEntryTypeByStatusCode);
						}

						// On success the builder is discarded, so the appended error fields only
						// matter when the throw below runs.
						AppendResponseToStringBuilder(beautifiedJson, sb);
					}

					if (!isSuccess)
					{
						// The message joins every line gathered above, in this order: the failure
						// banner, error message, exception message, status description and the
						// error body summary.
						throw new OperationCanceledException(sb.ToString());
					}
				}
			}
			catch (FileLoadException e)
			{
				_log.Error(e);
				throw;
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Turns a JSON error body into readable lines. For
		/// {"error":"E1","error_description":"bad","additional_messages":[{"severity":"W","description":"x"}]}
		/// it appends "E1: bad" and then "W: x". Nothing is appended when the JSON deserializes to
		/// null.
		/// </summary>
		public static void AppendResponseToStringBuilder(String json, StringBuilder sb)
		{
			Response response = JsonConvert.DeserializeObject<Response>(json);

			if (response != null)
			{
				sb.AppendLine(response.ErrorCode + ": " + response.ErrorDescription);
				if (response.AdditionalMessages != null)
				{
					foreach (var responseMessage in response.AdditionalMessages)
					{
						sb.AppendLine(responseMessage.Severity + ": " + responseMessage.Description);
					}
				}
			}
		}

		private RestRequest CreateRestRequest(RequestBody body, String sendInvoiceDataUrlPath)
		{
			RestRequest request = new RestRequest(sendInvoiceDataUrlPath, Method.Post);
			request.AddHeader("Content-Type", "application/json;charset=utf-8");
			request.AddHeader("Accept", "application/json;charset=utf-8");

			string bodyJson = JsonConvert.SerializeObject(body, Formatting.Indented);
			_log.Info(bodyJson);
			WriteLog("JSON BODY:" + Environment.NewLine + bodyJson, "Info");

			request.AddParameter("application/json", bodyJson, ParameterType.RequestBody);
			return request;
		}

		/// <summary>
		/// The using block in ExportDocumentDataAsync disposes the returned client; basic
		/// authentication attaches the credentials to each request.
		/// </summary>
		private RestClient CreateRestClient(String user, String password, String sendInvoiceDataUrlPath)
		{
			_log.Info("Connecting to");
			_log.Info($"BaseURL: {BaseUrl}");
			_log.Info($"Sub Path: {sendInvoiceDataUrlPath}");
			
			RestClientOptions options = new RestClientOptions(BaseUrl)
			{
				Authenticator = new HttpBasicAuthenticator(user, password)
			};
			RestClient client = new RestClient(options);

			return client;
		}

		/// <summary>
		/// Writes the message twice. The log service gets it tagged with the stored archive id,
		/// barcode, current user name and a fixed source label, and the static logger gets it as
		/// well.
		/// </summary>
		private void WriteLog(string message, string logtype = "Info")
		{
			_logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "TORDEREL EXPORT Accounting");
			_log.InfoFormatOrConsole(message);
		}

		/// <summary>
		/// Posts to the clients path with a null body and logs success or failure, then the content
		/// and status description. It returns nothing and only rethrows exceptions after logging
		/// them.
		/// </summary>
		public async Task GetClients()
		{
			RequestBody body = null;
			try
			{
				string sendInvoiceDataUrlPath = "/torderel/api/accounting/v1/clients";

				_log.Info("Connecting to");
				_log.Info($"BaseURL: {BaseUrl}");
				_log.Info($"Sub Path: {sendInvoiceDataUrlPath}");
				
				RestClientOptions options = new RestClientOptions(BaseUrl)
				{
					Authenticator = new HttpBasicAuthenticator("<USER>", "<PASSWORD>")
				};
				RestClient client = new RestClient(options);

				RestRequest request = new RestRequest(sendInvoiceDataUrlPath, Method.Post);
				request.AddHeader("Content-Type", "application/json;charset=utf-8");
				request.AddHeader("Accept", "application/json;charset=utf-8");
				request.AddParameter("application/json", body, ParameterType.RequestBody);

				RestResponse response = await client.ExecuteAsync(request);

				if (response.IsSuccessStatusCode)
				{
					_log.Info("Connection Successful");
				}
				else
				{
					_log.Error("Connection failed");
					_log.Error(response.ErrorMessage);
				}

				_log.Info(response.Content);
				_log.Info(response.StatusDescription);
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}
	}
}
