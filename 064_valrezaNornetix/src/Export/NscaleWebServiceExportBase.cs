/*
 * Sends a metadata file and a document file to a web service as one JSON POST body, then passes
 * the files on to a post-processing step. WriteData drives the sequence. CreateJson checks and
 * reads both files and base64-encodes them into a template, the communicator builds and sends the
 * request, and the post-processor then receives the file paths. The communicator and
 * post-processor can be injected; otherwise the nested default communicator and
 * NornetixExportPostProcessing are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export
{
	public abstract class NscaleWebServiceExportBase
	{
		/// <summary>
		/// The empty fields object is sent as is; CreateJson swaps each bracketed placeholder for a
		/// file name or base64 content by plain string replacement.
		/// </summary>
		private const string JSON_TEMPLATE = "{\"fields\":{},\"media\":{\"[metaName]\":\"[metaValue]\",\"[documentName]\":\"[documentValue]\"}}";

		private readonly INscaleWebServiceCommunicator communicator;
		private readonly INornetixExportPostProcessing exportPostProcessing;

		#region [ c'tor ]

		protected NscaleWebServiceExportBase(INscaleWebServiceCommunicator communicator = null, INornetixExportPostProcessing exportPostProcessing = null)
		{
			// A null argument falls back to a built-in default, so a subclass built with no
			// arguments gets the real HTTP communicator.
			this.communicator = communicator ?? new DefaultNscaleWebServiceCommunicator();
			this.exportPostProcessing = exportPostProcessing ?? new NornetixExportPostProcessing();
		}

		#endregion

		#region [ public Methods ]

		public void WriteData(Profile profile, string metaFilePath, string documentFilePath)
		{
			if(profile == null) throw new ArgumentNullException("profile");
			if(metaFilePath == null) throw new ArgumentNullException("metaFilePath");
			if(documentFilePath == null) throw new ArgumentNullException("documentFilePath");

			string jsonFilePath;
			// The JSON is built first, so a missing input file throws FileNotFoundException before
			// any request is created or sent.
			string json = CreateJson(profile, metaFilePath, documentFilePath, out jsonFilePath);

			// prepare the web request
			WebRequest request = communicator.PrepareRequest(profile);

			// do the transfer and check for result
			communicator.Send(request, json);

			// do post processing
			var postProcessingFiles = new List<string>{ metaFilePath, documentFilePath };
			// The JSON file path is null when the save-JSON profile setting is off, so only two
			// files are passed on in that case.
			if(!String.IsNullOrEmpty(jsonFilePath))
			{
				postProcessingFiles.Add(jsonFilePath);
			}

			// This runs only if Send did not throw. The directory passed is the document file's
			// directory, even when the metadata file lives elsewhere.
			exportPostProcessing.HandleFiles(Path.GetDirectoryName(documentFilePath), profile, postProcessingFiles.ToArray());
		}

		#endregion



		#region [ internal Methods ]

		private string CreateJson(Profile profile, string metaFilePath, string documentFilePath, out string jsonFilePath)
		{
			// create json request
			var metaFileInfo = new FileInfo(metaFilePath);
			if(!metaFileInfo.Exists) throw new FileNotFoundException("MetaFile " + metaFilePath + " is missing");
			var documentFileInfo = new FileInfo(documentFilePath);
			if(!documentFileInfo.Exists) throw new FileNotFoundException("DocumentFile " + documentFilePath + " is missing");

			var metaFileName = metaFileInfo.Name;
			var metaFileBytes = File.ReadAllBytes(metaFilePath);
			var documentFileName = documentFileInfo.Name;
			var documentFileBytes = File.ReadAllBytes(documentFilePath);

			var json = JSON_TEMPLATE;
			json = json.Replace("[metaName]", metaFileName);
			json = json.Replace("[metaValue]", Convert.ToBase64String(metaFileBytes));
			json = json.Replace("[documentName]", documentFileName);
			json = json.Replace("[documentValue]", Convert.ToBase64String(documentFileBytes));

			// store for debugging
			if(profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_SaveJsonFile, false))
			{
				// The debug copy sits next to the metadata file with its extension replaced, so
				// meta/doc1.xml becomes meta/doc1.json; File.WriteAllText overwrites any existing
				// file.
				jsonFilePath = Path.ChangeExtension(metaFilePath, "json");
				File.WriteAllText(jsonFilePath, json);
			}
			else
			{
				// no json file genreated
				jsonFilePath = null;
			}

			return json;
		}

		#endregion


		#region [ internal Classes ]

		public class DefaultNscaleWebServiceCommunicator : INscaleWebServiceCommunicator
		{
			public WebRequest PrepareRequest(Profile profile)
			{
				if(profile == null) throw new ArgumentNullException("profile");

				string targetUrl = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService);
				if(string.IsNullOrEmpty(targetUrl))
				{
					throw new InvalidOperationException("Profile setting '" + ProfileCustomSettingConstants.NornetixWebService + "' is missing.");
				}

				WebRequest request = WebRequest.Create(targetUrl);
				request.Method = "POST";
				request.ContentType = "application/json";

				var username = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_Username, null);
				var password = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_Password, null);
				// Credentials are set only when both user name and password are non-empty;
				// otherwise the request goes out without credentials.
				if(!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
				{
					request.Credentials = new NetworkCredential(username, password);
				}

				return request;
			}
			public void Send(WebRequest request, string json)
			{
				if(request == null) throw new ArgumentNullException("request");
				if(json == null) throw new ArgumentNullException("json");

				// ContentLength below must be the UTF-8 byte count, not the string length, because
				// the request stream receives exactly these bytes.
				byte[] byteArray = Encoding.UTF8.GetBytes(json);

				// Set the ContentLength property of the WebRequest.
				request.ContentLength = byteArray.Length;

				//// Get the request stream.
				using(Stream dataStream = request.GetRequestStream())
				{
					// Write the data to the request stream.
					dataStream.Write(byteArray, 0, byteArray.Length);
				}

				// get response
				using(WebResponse response = request.GetResponse())
				{
					var httpWebResponse = response as HttpWebResponse;
					// HttpWebRequest already throws WebException on error statuses, so this mainly
					// turns other non-200 replies, such as 201 or 204, into
					// OperationCanceledException. Non-HTTP responses skip the check.
					if(httpWebResponse != null && httpWebResponse.StatusCode != HttpStatusCode.OK)
					{
						throw new OperationCanceledException(string.Format("Nornetix Nscale WebService Error: ({0}) {1}", httpWebResponse.StatusCode, httpWebResponse.StatusDescription));
					}
				}
			}
		}

		public interface INscaleWebServiceCommunicator
		{
			WebRequest PrepareRequest(Profile profile);
			void Send(WebRequest request, string json);
		}

		#endregion
	}
}
