/*
 * Sends a document's full text to an external prediction service over HTTP and writes the
 * predicted values back into the document's final recognition results. ProcessAiModelSync blocks
 * on ProcessAiModelAsync with a timeout and turns any exception into a logged false. The async
 * path reads profile custom settings to decide whether to run, which fields receive output and
 * which fields supply query parameters (via GetPredictArgs and ToDictionary), then posts the text
 * and sets each output whose value passes the confidence threshold. _lastPromt and
 * _lastQueryTimeStamp are instance state shared across calls that suppress a repeated identical
 * request within 60 seconds. WriteLog sends every message to debug output and to the log service,
 * keyed by the document's archive id and barcode.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static valreza.Learning.Core.Services.AI.AiModuleWebClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ninject;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.Learning.Core.Services.AI
{
    public class AiModuleWebClient : valreza.Learning.Core.ServiceBase.ServiceBase
    {
        /// <summary>
        /// Barcode-plus-parameters key of the last request that got past the duplicate check; an
        /// equal key on the next call ends that call, until 60 seconds after _lastQueryTimeStamp.
        /// </summary>
        private string _lastPromt = string.Empty;
        private static readonly ILog _log = LogManager.GetLogger(typeof(AiModuleWebClient));
        /// <summary>
        /// Resolved lazily in WriteLog and resolved again before the request is sent.
        /// </summary>
        private ILogService _logService;
        /// <summary>
        /// Starts at MinValue, so the 60-second check on the first call always clears _lastPromt.
        /// </summary>
        private DateTime _lastQueryTimeStamp = DateTime.MinValue;

        private bool ProcessAiModelSync(RecognitionDocument recognitionDocument)
        {
            // Whether this area runs depends on the profile's AI_EXECUTION_AREA list.
            return ProcessAiModelSync(recognitionDocument, ExecutionArea.Default);
        }

        /// <summary>
        /// Returns true only when at least one output field was set; every skip, failed request or
        /// exception yields false.
        /// </summary>
        public bool ProcessAiModelSync(RecognitionDocument recognitionDocument, string executionArea)
        {
            try
            {
                Stopwatch sw = Stopwatch.StartNew();

                // The same value becomes HttpClient.Timeout, so it bounds the POST and reading the
                // response.
                TimeSpan timeout = TimeSpan.FromSeconds(30);
                if (Debugger.IsAttached)
                    timeout = TimeSpan.FromSeconds(60);
                DebugCTTools.WriteLine4Debug("Wait for ProcessAiModel with Timeout " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(timeout), true);

                // GetResult rethrows the task's own exception rather than an AggregateException,
                // and that exception is logged by the catch below.
                return ProcessAiModelAsync(recognitionDocument, executionArea, timeout).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(recognitionDocument, ex.ToString(), "Error");
            }

            return false;
        }

        private async Task<bool> ProcessAiModelAsync(RecognitionDocument recognitionDocument, string executionArea, TimeSpan timeout)
        {

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetById(recognitionDocument.ProfileId);
            // With no AI_ENABLED setting, the module runs only while a debugger is attached, so
            // normal runs need the profile to enable it.
            if (!profile.GetCustomSettingValue("AI_ENABLED", defaultValue: Debugger.IsAttached))
            {
                return false;
            }

            string[] executionAreas = profile.GetCustomSettingValues("AI_EXECUTION_AREA", defaultValues: new[] { ExecutionArea.RecognitionPrePostProcessing, ExecutionArea.Completion });
            if (!executionAreas.Contains(executionArea))
            {
                // Outside a developer PC this rejection is silent.
                if (DebugTools.IsDeveloperPC())
                    WriteLog(recognitionDocument, "AI_EXECUTION_AREA not configured for '" + executionArea + "'", "Warning");
                return false;
            }

            WriteLog(recognitionDocument, "ProcessAiModel for AI_EXECUTION_AREA='" + executionArea + "'", "Debug");


            List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
            // Each entry is "jsonSuffix=FieldInternalName"; the default maps the response property
            // pred_gup to the field AccountingAttribute1.
            IDictionary<string, string> outputMapping = ToDictionary(profile.GetCustomSettingValues("AI_OUTPUT_MAPPING", defaultValues: new[] { "gup=AccountingAttribute1" }));
            // Guard pass before any request: every output field must be on the profile and must
            // not already hold a result from learning or completion, so those values are never
            // overwritten.
            foreach (var condition in outputMapping)
            {
                Field outputField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == condition.Value);
                if (outputField == null)
                {
                    WriteLog(recognitionDocument, "Output is not on Profile", "Error");
                    return false;
                }
                RecognitionResult recognitionResultForCondition = recognitionDocument.GetFinalResult(outputField);

                if (recognitionResultForCondition != null)
                {
                    // Results from any other source do not block and will be replaced by an
                    // accepted prediction.
                    if (recognitionResultForCondition.RecognitionSource.IsLearning() || recognitionResultForCondition.RecognitionSource == RecognitionSource.Completion)
                    {
                        WriteLog(recognitionDocument, string.Format("´{0} is already set by {1}", outputField, recognitionResultForCondition.RecognitionSource), "Info");
                        return false;
                    }
                }
            }


            // Each entry is "queryParameter=FieldInternalName"; the default sends project_id with
            // the text of the CostObject field.
            IDictionary<string, string> conditions = ToDictionary(profile.GetCustomSettingValues("AI_INPUT_MAPPING", defaultValues: new[] { "project_id=CostObject" }));
            string urlParameters;
            if (!GetPredictArgs(recognitionDocument, conditions, relevantFieldsForProfile, out urlParameters))
            {
                return false;
            }

            // The full text becomes the POST body, so a document without it cannot be sent.
            var fulltext = recognitionDocument.GetFinalResultByInternalName("FullText")?.Text;
            if (string.IsNullOrWhiteSpace(fulltext))
            {
                WriteLog(recognitionDocument, "Fulltext is empty", "Error");

                return false;
            }

            if (_lastQueryTimeStamp.AddSeconds(60) < DateTime.Now)
            {
                _lastPromt = string.Empty;
            }
            // The key holds barcode and parameters but not the full text; barcode B1 with
            // "project_id=42" gives "Barcode=B1 project_id=42".
            string currentPrompty = "Barcode=" + recognitionDocument.GetBarcode() + " " + urlParameters;
            if (_lastPromt == currentPrompty)
            {
                return false;
            }
            // Recorded before the request, so a failed request with the same key is also skipped
            // for the next 60 seconds.
            _lastPromt = currentPrompty;
            _lastQueryTimeStamp = DateTime.Now;

            // Compared with a strict greater-than below, so a probability exactly equal to this
            // value is rejected.
            double minPrediction = profile.GetCustomSettingValue("AI_MIN_CONFIDENCE", 0.8);
            _logService = Kernel.Instance.Get<ILogService>();
            WriteLog(recognitionDocument, $"Check AI for new Values with Confidence={minPrediction}", "Info");

            bool anyChanges = false;

            Stopwatch sw = Stopwatch.StartNew();
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = timeout;

                try
                {
                    var content = new StringContent(fulltext, Encoding.UTF8, "text/plain");

                    // Parameters are appended with no separator, so a configured URL must already
                    // end with "?" or "&", as the built-in fallback does.
                    string url = profile.GetCustomSettingValue<string>("AI_Module_URL", "");
                    if (string.IsNullOrWhiteSpace(url))
                    {
                        url = "https://ai-module.example/predict?";
                    }

                    WriteLog(recognitionDocument, "Verbinde zu Server: " + url + " ...", "Debug");

                    string urlWithParmeters = url + urlParameters;
                    DebugCTTools.WriteLine4Debug("Start PostAsync", true);
                    Stopwatch swPost = Stopwatch.StartNew();
                    HttpResponseMessage response = await client.PostAsync(urlWithParmeters, content).ConfigureAwait(false);
                    swPost.Stop();
                    DebugCTTools.WriteLine4Debug($"Finish PostAsync in {swPost.ElapsedMilliseconds}ms", true);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        WriteLog(recognitionDocument, "Antwort: " + jsonResponse, "Debug");

                        // The typed object serves only logging and pred_prob; that one probability
                        // applies to every output field.
                        PredictionResponse prediction = JsonConvert.DeserializeObject<PredictionResponse>(jsonResponse);
                        DebugCTTools.WriteLine4Debug("Pred GUP: " + prediction.pred_gup, true);
                        double predictionPredProb = prediction.pred_prob;
                        DebugCTTools.WriteLine4Debug("Wahrscheinlichkeit: " + predictionPredProb, true);

                        WriteLog(recognitionDocument, string.Format("Details: {0}", prediction), "Debug");

                        IFieldFormatParser fieldFormatParser = Kernel.Instance.Get<IFieldFormatParser>();

                        // Each output reads its own property "pred_" plus its mapping key from the
                        // raw JSON, so keys beyond gup work without changing PredictionResponse.
                        foreach (var output in outputMapping)
                        {
                            // Parse the JSON string into a JObject
                            JObject jObject = JObject.Parse(jsonResponse);
                            // Access the attribute value
                            string valueFromAI = jObject["pred_" + output.Key]?.ToString() ?? "";
                            Field outputField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == output.Value);
                            if (!string.IsNullOrWhiteSpace(valueFromAI))
                            {
                                // With pred_prob 0.85 and the default minimum 0.8 the value is
                                // accepted; 0.8 itself is skipped.
                                if (predictionPredProb > minPrediction)
                                {
                                    RecognitionResult result = recognitionDocument.GetOrCreateFinalResult(outputField);
                                    result.RecognitionSource = RecognitionSource.AiModule;
                                    // The cast truncates: a probability of 0.857 gives confidence
                                    // 85.
                                    result.Confidence = (int)(predictionPredProb * 100);

                                    // Formats the raw prediction with the field's parser for the
                                    // document's client; an unmatched value is still stored as
                                    // plain text after a warning.
                                    ParseResult parseResult = fieldFormatParser.Parse(outputField, valueFromAI, recognitionDocument.ClientId);
                                    if (parseResult.Matched)
                                    {
                                        result.Set(parseResult.ParsedText, parseResult.ParsedValue);
                                    }
                                    else
                                    {
                                        WriteLog(recognitionDocument,"Parse/Format match of "+valueFromAI+" failed", "Warning"); 
                                        result.Set(valueFromAI);
                                    }


                                    
                                    WriteLog(recognitionDocument, string.Format("Found {0} with Confidence:{1}", result, predictionPredProb), "Success");
                                    anyChanges = true;
                                }
                                else
                                {
                                    WriteLog(recognitionDocument, string.Format("Skip {0} by Confidence:{1}", valueFromAI, predictionPredProb), "Info");
                                }
                            }
                            else
                            {
                                // Reached when the response lacks the property or it is blank; the
                                // field keeps its current value.
                                WriteLog(recognitionDocument, string.Format("No Value found for {0}", outputField), "Debug");
                            }
                        }
                    }
                    else
                    {
                        // A non-success status leaves anyChanges false, and the response body is
                        // logged for diagnosis.
                        var errorResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        WriteLog(recognitionDocument, string.Format("Fehler: {0} {1}", response.StatusCode, errorResponse), "Error");
                    }
                }
                catch (Exception ex)
                {
                    // Covers network failures, timeouts (HttpClient reports them as
                    // TaskCanceledException) and malformed JSON; none of them propagate, and
                    // values set before the failure remain.
                    WriteLog(recognitionDocument, string.Format("Fehler: {0}", ex), "Error");
                }
            }
            sw.Stop();
            WriteLog(recognitionDocument, string.Format("Checked AI for new Values in {0}ms", sw.ElapsedMilliseconds), "Debug");
            return anyChanges;
        }


        /// <summary>
        /// Every mapped input field must be on the profile and have a non-empty final result; the
        /// first failure returns false with urlParameters left null and no request is made.
        /// </summary>
        private bool GetPredictArgs(RecognitionDocument recognitionDocument, IDictionary<string, string> conditions, List<Field> relevantFieldsForProfile, out string urlParameters)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            urlParameters = null;

            foreach (var condition in conditions)
            {
                Field field = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == condition.Value);
                if (field == null)
                {
                    WriteLog(recognitionDocument, "Condition " + condition.Value + " is not on Profile", "Error");
                    return false;
                }
                RecognitionResult result = recognitionDocument.GetFinalResult(field);
                if (result == null)
                {
                    WriteLog(recognitionDocument, "Condition " + field.InternalName + " is missing", "Debug");
                    return false;
                }
                if (result.IsEmpty)
                {
                    WriteLog(recognitionDocument, "Condition " + field.InternalName + " is empty", "Debug");
                    return false;
                }
                string text = result.Text;
                parameters[condition.Key] = text;
            }

            StringBuilder urlParametersBuilder = new StringBuilder();
            foreach (var entry in parameters)
            {
                urlParametersBuilder.Append(entry.Key + "=" + entry.Value + "&");
            }
            // Entries a=1 and b=2 first build "a=1&b=2&" and the trim gives "a=1&b=2"; an empty
            // mapping yields an empty string.
            urlParameters = urlParametersBuilder.ToString().Trim(new char[] { '&' });
            return true;
        }

        /// <summary>
        /// Splits each entry on '=' and takes the first and last parts: "a=b=c" maps a to c, an
        /// entry without '=' maps the whole text to itself, and a later duplicate key replaces an
        /// earlier one.
        /// </summary>
        private IDictionary<string, string> ToDictionary(string[] pairs)
        {
            Dictionary<string, string> mapping = new Dictionary<string, string>();
            foreach (var mappingPair in pairs)
            {
                var keyValuePair = mappingPair.Split('=');
                string key = keyValuePair.FirstOrDefault();
                string value = keyValuePair.LastOrDefault();
                mapping[key] = value;
            }

            return mapping;
        }

        private void WriteLog(RecognitionDocument recognitionDocument, string message, string logtype = "Info")
        {
            // Convenience overload without message parameters.
            WriteLog(recognitionDocument, message, null, logtype);
        }
        private void WriteLog(RecognitionDocument recognitionDocument, string message, string[] messageParameter, string logtype = "Info")
        {
            // With a null document nothing is written, not even the debug line.
            if (recognitionDocument != null)
            {
                DebugCTTools.WriteLine4Debug("AI-MODULE: " + logtype + " " + message, true);
                var barcode = recognitionDocument.GetBarcode();
                if (_logService == null)
                    _logService = Kernel.Instance.Get<ILogService>();

                // The station name is chosen from the document's mode, so entries from different
                // modes are logged under different stations.
                string stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);

                _logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, messageParameter);

            }
        }

        /// <summary>
        /// Deserialization target whose property names match the service's JSON keys; pred_prob is
        /// the only member that affects which values are written.
        /// </summary>
        public class PredictionResponse
        {
            public string pred_gup { get; set; }
            public double pred_prob { get; set; }
            public string Status { get; set; }

            public override string ToString()
            {
                // Appears in the "Details" debug log entry.
                return $"{nameof(pred_gup)}: {pred_gup}, {nameof(pred_prob)}: {pred_prob}, {nameof(Status)}: {Status}";
            }
        }


    }
}
