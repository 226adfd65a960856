/*
 * Tests a recognition post-processing module that looks vehicle data up in a SQL Server database
 * named in the profile, with no server present. A connection string to a just-freed local port
 * makes any real lookup fail with SqlException, and that exception is the evidence that the module
 * reached the database. The doctype service is answered by a RealProxy delegate bound into the
 * shared kernel, while the ranking class is tested directly on in-memory lists.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace Garsatix.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The delegate's result is returned unchanged, with no default put in for value-type
            // returns.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class GarsatixPostProcessingTests
    {
        private static string ClosedPortConnectionString()
        {
            // Port 0 lets the operating system pick a free port; stopping the listener at once
            // leaves that port without a listener, so connecting fails quickly, and the 3-second
            // timeout bounds the wait.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "Data Source=127.0.0.1," + port + ";Initial Catalog=Lookup;Integrated Security=false;User ID=u;Password=p;Connect Timeout=3";
        }

        private static void BindDoctype(params Field[] fields)
        {
            var doctype = new Doctype { Name = "Rechnung", ActiveFields = new List<Field>(fields) };
            // Every call on the doctype service, whatever its name, returns the same two doctypes:
            // first one without fields, then the one carrying the given active fields.
            Kernel.Instance.Rebind<IDoctypeService>().ToConstant(new ServiceFake<IDoctypeService>((m, a) =>
                new List<Doctype> { new Doctype { Name = "Lieferschein" }, doctype }).Service);
        }

        [Fact]
        public void IdentificationReadsTheLookupDatabaseOfTheProfile()
        {
            BindDoctype(new Field { Id = 1, Name = "ModelNumber" }, new Field { Id = 2, Name = "VIN", InternalName = "VIN" });
            var document = new RecognitionDocument();
            document.Results["VIN"] = new RecognitionResult { FieldId = 2, Text = "WVWZZZ1JZXW000001" };
            var profile = new Profile();
            profile.SetCustomSettingValue(Repository.ConnectionStringSetting, ClosedPortConnectionString());

            // Reaching the lookup means opening the connection, which throws SqlException out of
            // Process; the document must stay not AllSafe.
            Assert.ThrowsAny<SqlException>(() => new AssemblyService().GetInterfaceObject<IRecognitionModule>("Garsatix.PostProcessing, Garsatix").Process(document, profile));
            Assert.False(document.AllSafe);
        }

        [Fact]
        public void EndsSilentlyWithoutLookupDatabaseOrModelNumberField()
        {
            var document = new RecognitionDocument();
            // A bare profile has no connection setting, so Process must return without throwing.
            new AssemblyService().GetInterfaceObject<IRecognitionModule>("Garsatix.PostProcessing, Garsatix").Process(document, new Profile());
            Assert.False(document.AllSafe);

            // A doctype without a ModelNumber field has to end the module before any connection
            // attempt, because the closed port would otherwise raise SqlException.
            BindDoctype(new Field { Id = 2, Name = "VIN", InternalName = "VIN" });
            var profile = new Profile();
            profile.SetCustomSettingValue(Repository.ConnectionStringSetting, ClosedPortConnectionString());
            new AssemblyService().GetInterfaceObject<IRecognitionModule>("Garsatix.PostProcessing, Garsatix").Process(document, profile);
            Assert.False(document.AllSafe);
        }

        [Fact]
        public void VotingCountsTypeTermsOnlyForTheSameOrLookedUpManufacturer()
        {
            var config = VotingConfig.GetDefaultConfig("unused");
            var lookup = new Dictionary<string, string> { { "VOLKSWAGEN", "VW" } };
            var types = new List<string> { "Golf Variant", "Passat" };

            // In the first call the manufacturer matches the lookup key regardless of case and its
            // value equals the second argument, so type terms count; the expected 2 matches the
            // two words of the first type that appear in the description. In the second call the
            // manufacturer has no entry and differs from the second argument, so nothing counts.
            Assert.Equal(2m, new VehicleRanking().MatchGlasVehicles("Volkswagen", "VW", "GOLF VII VARIANT (5D)", types, lookup, config));
            Assert.Equal(0m, new VehicleRanking().MatchGlasVehicles("SKODA", "VW", "GOLF VII VARIANT (5D)", types, lookup, config));
        }
    }
}
