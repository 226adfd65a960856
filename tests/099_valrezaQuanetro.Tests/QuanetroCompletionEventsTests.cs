/*
 * Checks that leaving the object-number field makes the completion events fill in the client
 * number, Kreis and accounting area. The field, client, value-list and search-cache services are
 * bound in the kernel to ServiceFake delegates that answer a few method-and-argument pairs and
 * return null for anything else. The events object is created by its type name, initialised on a
 * new DocumentContainer and given one FieldLeaving call. The test then reads the results back from
 * the container by internal name.
 */
using System;
using System.Collections.Generic;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Quanetro.Tests
{
    public class QuanetroCompletionEventsTests
    {
        /// <summary>
        /// The plug-in reaches these fields through GetFieldByInternalName or GetField, so each
        /// InternalName and Id here must match what it asks for.
        /// </summary>
        private static readonly Field ObjectNumber = new Field { Id = 1, Name = "Objekt", InternalName = "ObjectNumber" };
        private static readonly Field ExternalClientNumber = new Field { Id = 2, Name = "Mandant", InternalName = "ExternalClientNumber" };
        private static readonly Field AreaCode = new Field { Id = 3, Name = "Kreis", InternalName = "AreaCode" };
        private static readonly Field AccountingArea = new Field { Id = 4, Name = "Buchungskreis", InternalName = "AccountingArea" };

        [Fact]
        public void LeavingTheObjectNumberSetsClientKreisAndTheMostSpecificAccountingArea()
        {
            var fields = new[] { ObjectNumber, ExternalClientNumber, AreaCode, AccountingArea };
            ServiceFake<IFieldService>.Bind((m, a) =>
                m == "GetFieldByInternalName" ? Array.Find(fields, f => f.InternalName == (string)a[0])
                : m == "GetField" && a[0] is int id ? Array.Find(fields, f => f.Id == id) : null);
            // Only Get with id 7 returns a client, so the expected client number 4711 can only
            // appear if the plug-in asks for client 7.
            ServiceFake<IClientService>.Bind((m, a) => m == "Get" && (int)a[0] == 7 ? new Client { Id = 7, ExternalNumber = "4711" } : null);
            // The accounting areas are keyed client/Kreis/object, client/Kreis or client; here only client/Kreis exists.
            var searchCache = ServiceFake<IDatabaseSearchCacheList>.Bind((m, a) =>
                m == "GetEntryByKey" && (string)a[0] == "N" ? new ValueRow("Kreise", "N", 7)
                : m == "GetEntryByKey" && (string)a[0] == "4711/N" ? new ValueRow("Buchungskreise", "BK-N", 7) : null);
            // Every CreateDatabaseSearchCache call gets the cache above. With client 4711, Kreis N
            // and object 12, a lookup of "4711/N/12" gets null and "4711/N" finds BK-N, the value
            // expected at the end; a bare "4711" would also get null.
            ServiceFake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? searchCache : null);
            // The object row carries Kreis N in its RowData, and no Kreis field value is set, so N
            // can only come from this row.
            var objectRow = new ValueRow("Objekte", "12", 7);
            objectRow.RowData["Kreis"] = "N";

            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            // The completion screen (116) creates the events by the type name that the profile stores.
            var events = new AssemblyService().GetInterfaceObject<ICompletionEvents>("valreza.Quanetro.CompletionEvents, valreza.Quanetro");
            ((CompletionProgrammabilityBase)events).Initialize(document, (CompletionControlContainer)null, null);
            // This single leaving event drives all three lookups.
            events.OnFieldLeaving(this, new FieldLeavingEventArgs(ObjectNumber, objectRow, "12", true, false, "user"));

            Assert.Equal("4711", document.GetResultByInternalName("ExternalClientNumber").Text);
            Assert.Equal("N", document.GetResultByInternalName("AreaCode").Text);
            // BK-N proves the client/Kreis level was used, since no other key returns that value.
            Assert.Equal("BK-N", document.GetResultByInternalName("AccountingArea").Text);
        }
    }
}
