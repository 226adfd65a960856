/*
 * Tests two plug-ins of the ZendeNix assembly, each loaded by type name through AssemblyService.
 * Services are replaced by ServiceFake, a RealProxy whose transparent proxy is bound in the shared
 * Ninject kernel and answers every interface call through one delegate. The constructor binds the
 * log service so that its Insert calls are gathered in _log, which both tests read. One test
 * checks how line-item rows get a joined main job number. The other checks that reference-table
 * creation stops with a warning when the profile lacks the ERP table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.ZendeNix.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the method name and the arguments of each call; its result becomes the call's
        /// return value.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer = null) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer?.Invoke(call.MethodName, call.Args);
            // A value type cannot be returned as null, so a missing answer becomes that type's
            // default, for example 0 for int or false for bool. Void and reference types keep
            // null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are passed back, so faked methods leave their out parameters unset.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer = null)
        {
            // Rebind replaces whatever was bound for T before, so the last Bind wins for all code
            // that asks the kernel for T.
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
        }
    }

    public class ZendeNixTests
    {
        private readonly List<string> _log = new List<string>();

        public ZendeNixTests()
        {
            // Each Insert is recorded as its fourth argument, a colon and its second argument,
            // giving lines such as "Warning: ..."; every call is answered with null.
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") _log.Add(a[3] + ": " + a[1]); return null; });
        }

        /// <summary>
        /// Adds a row and fills the order and delivery-note cells, using the same string as both
        /// text and value. The main job cell is made only when a value is given, so null leaves it
        /// absent.
        /// </summary>
        private static LineItemDataRow AddRow(LineItemDataTable table, string orderNo, string deliveryNote, string mainJobNumber2)
        {
            var row = new LineItemDataRow();
            table.Rows.Add(row);
            row.GetOrCreateCell("Bestellnr").Set(orderNo, orderNo);
            row.GetOrCreateCell("Lieferschein").Set(deliveryNote, deliveryNote);
            if (mainJobNumber2 != null) row.GetOrCreateCell("Hauptauftrag2").Set(mainJobNumber2, mainJobNumber2);
            return row;
        }

        [Fact]
        public void PostRecognitionJoinsNormalisedOrderAndDeliveryNoteIntoEmptyMainJobNumber2()
        {
            var table = new LineItemDataTable("Positionen", 1);
            table.Columns.Add("Bestellnr", "OrderNo", null, 1);
            table.Columns.Add("Lieferschein", "DeliveryNoteNumber", null, 2);
            table.Columns.Add("Hauptauftrag2", "MainJobNumber2", null, 3);
            // This row holds the digit zero after P and L, while the kept row holds the letter O.
            // The joined result is PO10070538-LO10063079, so the digit is turned into the letter
            // before the two numbers are joined with a hyphen.
            var read = AddRow(table, "P010070538", "L010063079", null);
            // A row whose main job number is already set keeps its value.
            var kept = AddRow(table, "PO10070538", "LO10063079", "ALT-1");
            // With order number 4711 the row gets no joined value, even though its delivery note
            // matches the kept row's.
            var foreign = AddRow(table, "4711", "LO10063079", null);
            var document = new RecognitionDocument { ClientId = 3 };
            // The table is stored under key 1, the same number passed as the table's second
            // constructor argument.
            document.PossibleDataTables[1] = new List<LineItemDataTable> { table };

            new AssemblyService().GetInterfaceObject<IPostRecognition>("valreza.ZendeNix.ZendeNixPostRecognition, valreza.ZendeNix").Process(new RecognitionContainer(document));

            Assert.Equal("PO10070538-LO10063079", read.GetOrCreateCell("Hauptauftrag2").Text);
            Assert.Equal("ALT-1", kept.GetOrCreateCell("Hauptauftrag2").Text);
            Assert.True(foreign.GetOrCreateCell("Hauptauftrag2").IsEmpty);
        }

        [Fact]
        public void ReferenceTableCreationStopsWithAWarningWhenTheProfileHasNoErpTable()
        {
            // The profile offers one table named Invoice Line Items and no fields, so no ERP table
            // is there.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantTablesForProfile"
                ? new List<LineItemTable> { new LineItemTable { InternalName = "Invoice Line Items" } }
                : m == "GetRelevantFieldsForProfile" ? new List<valreza.Learning.Domain.Entities.Recognition.Field>() : null);
            var document = new RecognitionDocument { ClientId = 3 };

            new AssemblyService().GetInterfaceObject<IRecognitionModule>("valreza.ZendeNix.ZendeNixReferenceSystemTableCreation, valreza.ZendeNix").Process(document, new Profile());

            Assert.Contains("Warning: ERP Tabelle nicht auf Profil vorhanden", _log);
            Assert.Empty(document.GetFinalTables());
            // The end message is still the last log entry, so the module logs its end even when it
            // stops early.
            Assert.Equal("Info: End ZendeNixReferenceSystemTableCreation", _log.Last());
        }
    }
}
