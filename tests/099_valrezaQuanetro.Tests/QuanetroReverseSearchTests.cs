/*
 * Checks that the post-processing, created by its type name, looks up the label in the
 * activity-title result in a search cache. The lookup is filtered by the document's Kreis, and the
 * found row is stored in the activity-number result. Services come from kernel-bound ServiceFake
 * delegates, and the search cache records the filter it was given so the test can inspect it. A
 * second Process run on the same document with an unknown label checks that the earlier activity
 * number is cleared.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Quanetro.Tests
{
    public class QuanetroReverseSearchTests
    {
        /// <summary>
        /// Takes the filter only so the cache delegate can assign usedFilter inside the same
        /// expression, and returns the row as a one-element result list.
        /// </summary>
        private static List<ValueRow> Found(DatabaseSearchCacheFilter filter, ValueRow row) => new List<ValueRow> { row };

        [Fact]
        public void TheActivityTitleLabelIsSearchedWithTheDocumentsKreisAndSetsTheActivityNumber()
        {
            var valueListType = FieldValueType.GetValueType(FieldValueType.Value.ValueList);
            var activityTitle = new Field { Id = 1, Name = "Aktivität", InternalName = "ActivityTitle", ValueType = valueListType };
            var activityNumber = new Field { Id = 2, Name = "Aktivitätsnummer", InternalName = "ActivityNumber", ValueType = valueListType };
            // This field's internal name differs from the filter column checked at the end, so the
            // plug-in has to map this field's value to that column.
            var kreis = new Field { Id = 3, Name = "Kreis", InternalName = "CompanyOrganizationvalreZa4", ValueType = valueListType };
            var fields = new[] { activityTitle, activityNumber, kreis };
            ServiceFake<ILogService>.Bind();
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? Array.Find(fields, f => f.InternalName == (string)a[0]) : null);
            var activity = new ValueRow("Aktivitaeten", "A-4711", 7);
            DatabaseSearchCacheFilter usedFilter = null;
            // ContainsColumn answers true for any column. GetByColumnValue hits only for column
            // Beschriftung with value Miete, and records its fourth argument as the filter used.
            var searchCache = new ServiceFake<IDatabaseSearchCache>((m, a) =>
                m == "ContainsColumn" ? (object)true
                : m == "GetByColumnValue" && (string)a[0] == "Beschriftung" && (string)a[1] == "Miete" ? Found(usedFilter = (DatabaseSearchCacheFilter)a[3], activity)
                : null).Service;
            var valueList = new ServiceFake<IValueList>().Service;
            // Both value-list calls the plug-in makes get an answer here; any other call returns
            // null.
            ServiceFake<IValueListService>.Bind((m, a) => m == "GetValueList" ? valueList : m == "CreateDatabaseSearchCache" ? searchCache : null);
            ServiceFake<IValueListServiceTemp>.Bind();

            var document = new RecognitionDocument();
            var title = new ValueRow("Aktivitaetstitel", "T1", 7);
            title.RowData["Beschriftung"] = "Miete";
            document.GetOrCreateFinalResult(activityTitle).Set(title);
            // Kreis N is set as a final result, and the filter check below expects exactly this
            // value.
            document.GetOrCreateFinalResult(kreis).Set(new ValueRow("Kreise", "N", 7));
            var profile = new Profile();
            // The profile holds the posting-account reverse-search setting as the string "false",
            // not as a bool.
            profile.CustomSettings[ProfileCustomSettingConstants.PostProcessingQuanetro_PostingAccountReverseSearch_Active] = "false";

            // The recognition (106) creates the post-processing by the type name that the profile stores.
            var postProcessing = new AssemblyService().GetInterfaceObject<IPostProcessing>("valreza.Quanetro.PostProcessing, valreza.Quanetro");
            postProcessing.Process(document, profile);

            // Assert.Same requires the very row the cache returned, not an equal copy.
            Assert.Same(activity, document.GetFinalResult(activityNumber).InternalValue);
            Assert.Contains(usedFilter.FilterColumns, c => c.ColumnName == "CompanyOrganizationalUnit4" && (string)c.Value == "N");

            // A label that the list does not know (the cache answers null) clears the activity number set before.
            title.RowData["Beschriftung"] = "Unbekannt";
            postProcessing.Process(document, profile);
            Assert.Null(document.GetFinalResult(activityNumber).InternalValue);
        }
    }
}
