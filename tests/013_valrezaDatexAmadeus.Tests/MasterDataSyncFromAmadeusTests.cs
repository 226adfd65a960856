/*
 * Runs the Amadeus master-data sync and the Amadeus repository against a small HTTP server on the
 * loopback address. Every database-layer service is replaced by a proxy fake bound in the global
 * Ninject kernel. Before each test, the class constructor binds these fakes: a client with
 * external number 1000, a Project field tied to value list 5, and a value-list service that copies
 * the rows it is asked to save into _saved. AmadeusServer records each request and answers the
 * token, project and trade endpoints. The tests then check what was sent, what was saved and what
 * the report says.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.DatexAmadeus.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its arguments; when it is null, every call returns
        /// null or the return type's default.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer = null) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call on the transparent proxy arrives here as a message; the method's name and
        /// arguments go to _answer, and its result becomes the return value.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer?.Invoke(call.MethodName, call.Args);
            // A value-typed return cannot carry null, so a missing answer becomes the type's
            // default, e.g. false for a bool method or 0 for an int one; void is left out because
            // it has no value to create.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are passed back (null array, count 0), so faked methods never fill
            // out or ref parameters.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Replaces any earlier binding of T in the shared kernel, so the most recent Bind wins for
        /// all code that resolves T afterwards.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null)
        {
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
        }
    }

    // The DATEX Amadeus REST API on this machine: answers the token call and, with its bearer token, the project list.
    internal sealed class AmadeusServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// One entry per request: method, path with query and Authorization header joined by
        /// spaces, e.g. "GET /api/v1/invoice-basket/projects Bearer tok-42". It is written on the
        /// server thread under a lock on the list.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// Body of the most recent token request; it is set on the server thread.
        /// </summary>
        public string TokenRequestBody;
        public string Url { get; }

        public AmadeusServer(bool acceptLogin)
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once so that
            // HttpListener can take that port for its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // Requests are served one at a time on a background thread, so a loop still waiting
            // for a request never keeps the process alive.
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose has stopped the listener, and returning then
                    // ends the thread.
                    try { context = _listener.GetContext(); } catch { return; }
                    var path = context.Request.Url.PathAndQuery;
                    lock (Requests) Requests.Add(context.Request.HttpMethod + " " + path + " " + context.Request.Headers["Authorization"]);
                    string body;
                    int status = 200;
                    // Only the token call needs no bearer header. Projects and trades are answered
                    // only for the token tok-42 handed out here; any other header falls through to
                    // 404.
                    if (path == "/api/v1/tokens")
                    {
                        TokenRequestBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                        if (acceptLogin)
                            body = "{\"user_id\":\"u5\",\"token\":\"tok-42\",\"expiration_time\":\"2030-01-01T00:00:00\"}";
                        else
                        {
                            // With acceptLogin false, the login is refused with 401 and a JSON
                            // error body, which is the case the refused-login test relies on.
                            status = 401;
                            body = "{\"trace_id\":\"t1\",\"status_code\":401,\"message\":\"Anmeldung fehlgeschlagen\",\"error_code\":\"AUTH\"}";
                        }
                    }
                    else if (path == "/api/v1/invoice-basket/projects" && context.Request.Headers["Authorization"] == "Bearer tok-42")
                        body = "[{\"project_number\":17,\"search_code\":\"Neubau Nord\"},{\"project_number\":18,\"search_code\":\"Halle 3\"}]";
                    else if (path.StartsWith("/api/v1/invoice-basket/trades?project_number=") && context.Request.Headers["Authorization"] == "Bearer tok-42")
                        // The second trade comes without a description.
                        body = path.EndsWith("=17") ? "[{\"project_number\":17,\"project_search_code\":\"Neubau Nord\",\"trade_number\":1,\"trade_description\":\"Rohbau\",\"trade_id\":\"T1\"},{\"project_number\":17,\"project_search_code\":\"Neubau Nord\",\"trade_number\":2,\"trade_id\":\"T2\"}]" : "[]";
                    else
                    {
                        // Unknown paths and calls without the right bearer token get 404.
                        status = 404;
                        body = "{\"status_code\":404,\"message\":\"unknown\"}";
                    }
                    // The body is sent as UTF-8 JSON, and Close ends the response so the client's
                    // call can return.
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stopping the listener makes the pending GetContext throw, which ends the server thread.
        /// </summary>
        public void Dispose() { _listener.Stop(); }
    }

    public class MasterDataSyncFromAmadeusTests
    {
        /// <summary>
        /// Rows handed to the value-list service's InsertOrUpdate, gathered across all calls; it
        /// stays empty when nothing is saved.
        /// </summary>
        private readonly List<ValueListRow> _saved = new List<ValueListRow>();

        /// <summary>
        /// xUnit runs this constructor before each test, so every test starts with freshly bound
        /// fakes and an empty _saved.
        /// </summary>
        public MasterDataSyncFromAmadeusTests()
        {
            var client = new Client { Id = 3, ExternalNumber = "1000", Name = "Bau GmbH", IsActive = true };
            // GetByExternalNumber returns this client whatever number is asked; every other
            // client-service call returns null.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetByExternalNumber" ? client : null);
            ServiceFake<IAddressService>.Bind();
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            ServiceFake<IDataSyncHistoryService>.Bind();
            ServiceFake<ISystemLogTranslationHelper>.Bind();
            var valueList = new valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList(5)
            {
                Name = "Projekte",
                ValueListDescription = new ValueListDescription(),
                Columns = new List<ValueListColumn>
                {
                    new ValueListColumn { ColumnName = "Projekt", ColIndex = 0 },
                    new ValueListColumn { ColumnName = "Beschriftung", ColIndex = 1 }
                }
            };
            // Projekt is the key column and Beschriftung the text column, which is why the first
            // test finds the project number at Values[0] and the search code at Values[1].
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Projekt", ValueListColumnType = ValueListColumnType.Key });
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Beschriftung", ValueListColumnType = ValueListColumnType.Text });
            // The Project field is a value-list field pointing at list 5, the list that
            // GetValueList hands back.
            var field = new Field { Name = "Projekt", InternalName = "Project", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 5 } };
            // Only a lookup of the internal name Project returns the field; any other name gets
            // null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" && Equals(a[0], "Project") ? field : null);
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
            ServiceFake<IValueListService>.Bind((m, a) =>
            {
                if (m == "GetValueList") return valueList;
                if (m == "GetKeysFromDatabaseForClient") return new List<string>();
                // The rows are copied at the moment of the save, from RowsForDb of the same list
                // object that GetValueList returned.
                if (m == "InsertOrUpdate") _saved.AddRange(valueList.RowsForDb);
                return null;
            });
            valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork = null;
            // The unit of work answers Begin with itself, IsActive with true and everything else
            // with null. The lambda captures the variable, so Begin returns the proxy assigned on
            // this very line.
            unitOfWork = (valreza.AF.Data.UnitOfWork.IUnitOfWork)new ServiceFake<valreza.AF.Data.UnitOfWork.IUnitOfWork>((m, a) => m == "Begin" ? unitOfWork : (object)(m == "get_IsActive" ? true : (bool?)null)).GetTransparentProxy();
            // Every factory method returns that same unit of work.
            ServiceFake<valreza.AF.Data.UnitOfWork.IUnitOfWorkFactory>.Bind((m, a) => unitOfWork);
        }

        /// <summary>
        /// Builds the accounting profile with the Amadeus settings the sync reads: server URL, user
        /// number 5, a password and mandant 3.
        /// </summary>
        private static Profile AccountingProfile(string url)
        {
            var profile = new Profile { Name = ProfileNameConstants.BUCHHALTUNG };
            profile.CustomSettings[ProfileCustomSettingConstants.Amadeus_Url] = url;
            profile.CustomSettings[ProfileCustomSettingConstants.Amadeus_UserNumber] = "5";
            profile.CustomSettings[ProfileCustomSettingConstants.Amadeus_UserPassword] = "geheim";
            profile.CustomSettings[ProfileCustomSettingConstants.Amadeus_Mandant] = "3";
            return profile;
        }

        /// <summary>
        /// Syncs only the Project data for client 1000. The sync class is created from its
        /// assembly-qualified type name and run with the given profile.
        /// </summary>
        private static CommonDataExchangeReport RunProjectSync(Profile profile)
        {
            var config = new ImportMasterDataConfig { DataToSync = new DataToSyncList(), ClientNumbersToSync = new List<string> { "1000" } };
            config.DataToSync.Add("Project");
            return new AssemblyService().GetInterfaceObject<ISyncMasterData>("valreza.DatexAmadeus.CommonDataExchange.MasterDataSyncFromAmadeus, valreza.DatexAmadeus.Shared").Run(profile, config);
        }

        [Fact]
        public void SyncSignsInAndWritesTheProjectsIntoTheProjectValueList()
        {
            using var server = new AmadeusServer(acceptLogin: true);

            var report = RunProjectSync(AccountingProfile(server.Url));

            // The user and mandant numbers are stored as the strings "5" and "3" but must reach
            // the token request as JSON numbers.
            Assert.Contains("\"user_number\":5", server.TokenRequestBody);
            Assert.Contains("\"mandant_number\":3", server.TokenRequestBody);
            Assert.Contains("GET /api/v1/invoice-basket/projects Bearer tok-42", server.Requests);
            // Rows keep the server's order, project 17 then 18, each keyed by its project_number.
            Assert.Equal(new[] { "17", "18" }, _saved.Select(r => r.Values[0]));
            Assert.Equal("Neubau Nord", _saved[0].Values[1]);
            Assert.DoesNotContain(report.ReportEntries, e => e.ClientNumber == "1000" && e.EntryType == ReportEntryType.Error);
        }

        [Fact]
        public void ATradeWithoutDescriptionStillLoadsAllCostCentres()
        {
            using var server = new AmadeusServer(acceptLogin: true);

            // Reads the cost-centre table straight from the repository. The server returns trades
            // only for project 17, T1 and T2, and an empty list for 18.
            var table = new valreza.DatexAmadeus.CommonDataExchange.AmadeusRepository(AccountingProfile(server.Url))
                .GetData(TableViewOrFileNames.KOSTENSTELLEN2, "1000", DateTime.MinValue, false);

            // T2 comes without trade_description, yet it must still give a row.
            Assert.Equal(new[] { "T1", "T2" }, table.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Kostenstelle"]));
        }

        [Fact]
        public void RefusedLoginEndsInAnErrorOfTheClientAndWritesNothing()
        {
            using var server = new AmadeusServer(acceptLogin: false);

            var report = RunProjectSync(AccountingProfile(server.Url));

            // Once the token is refused, no project call may follow.
            Assert.DoesNotContain(server.Requests, r => r.Contains("/projects"));
            // The failure is reported as an error for client 1000, and nothing reaches
            // InsertOrUpdate.
            Assert.Contains(report.ReportEntries, e => e.ClientNumber == "1000" && e.EntryType == ReportEntryType.Error);
            Assert.Empty(_saved);
        }
    }
}
