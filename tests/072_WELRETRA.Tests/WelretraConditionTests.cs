/*
 * Checks the WELRETRA pre-export condition. With the condition registered by type name in the
 * profile, the checker decides for each document whether an export plug-in is skipped. The
 * decision turns on whether the document's creditor has a GLN in the value list KreditorGlnNummer.
 * Creditor 70001 has one, so only JalretorExport is skipped. An empty creditor, 70002 with GLN 0,
 * and 70003 with none skip AlexaExport instead. ServiceFake answers service calls through a
 * transparent proxy that is bound as a constant in the kernel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.ImportExport.Conditions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace WELRETRA.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the method name and the arguments of each call, and its return value becomes
        /// the call's result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type method is replaced by that type's default, so a bool
            // method yields false and an int method yields 0.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // The fake returns no out arguments, because the array is null and the count is 0.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Each Bind rebinds T, so the last answer bound for a type serves every lookup made after
        /// it.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
    }

    // The two export plug-ins the condition tells apart by their type names (084's and 070's, not yet in the build).
    internal class JalretorExport : IPreExportFileProcessing
    {
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport) { skipNormalExport = false; }
    }

    internal class AlexaExport : IPreExportFileProcessing
    {
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport) { skipNormalExport = false; }
    }

    public class WelretraConditionTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh checker and
        /// profile.
        /// </summary>
        private readonly PreExportFileProcessingConditionChecker _checker = new PreExportFileProcessingConditionChecker();
        private readonly Profile _profile = new Profile();

        public WelretraConditionTests()
        {
            // The export station's checker creates the condition by its type name through 030's AssemblyService.
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new AssemblyService());
            // a[0] is the creditor, a[2] the list name and a[3] the column. Creditor 70001 yields
            // one GLN, 70002 yields "0", and every other creditor yields an empty list.
            ServiceFake<IValueListService>.Bind((m, a) =>
                m == "GetColumnValuesFromValueList" && (string)a[2] == "KreditorGlnNummer" && (string)a[3] == "GLN"
                    ? new List<object>((string)a[0] == "70001" ? new object[] { "4012345000009" } : (string)a[0] == "70002" ? new object[] { "0" } : new object[0])
                    : null);
            // The name is assembly-qualified so that the checker can create the condition from the
            // text alone.
            _profile.PreExportFileConditionTypeNames = new List<string> { typeof(PreExportFileProcessingConditionForWELRETRA).AssemblyQualifiedName };
            // Initialize runs after the type names are set, so the checker picks up the condition.
            _checker.Initialize(_profile);
        }

        private bool Skip(string supplierRefId, IPreExportFileProcessing export)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.GetOrCreateDocumentField("SupplierRefId").Set(supplierRefId);
            // Messages from the checker are ignored; only the returned skip decision is asserted.
            return _checker.SkipExport(_profile, container, export, (message, type) => { });
        }

        [Fact]
        public void TradeInvoiceGoesToBteOnly()
        {
            // The same creditor gives opposite decisions for the two plug-ins, so the condition
            // must tell them apart by type.
            Assert.True(Skip("70001", new JalretorExport()));
            Assert.False(Skip("70001", new AlexaExport()));
        }

        [Fact]
        public void SupplierWithoutLocationNumberMakesACostInvoiceForJalretorOnly()
        {
            // An empty creditor, a GLN of 0 and a creditor missing from the list all count as
            // having no location number.
            foreach (var supplier in new[] { "", "70002", "70003" })
            {
                Assert.False(Skip(supplier, new JalretorExport()));
                Assert.True(Skip(supplier, new AlexaExport()));
            }
        }
    }
}
