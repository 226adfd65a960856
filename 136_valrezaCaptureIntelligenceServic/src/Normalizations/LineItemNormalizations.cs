/*
 * Exposes three line item normalizations to the rule engine through the Ci attributes. BRADETO and
 * DALRODEX hand each table to a dedicated normalizer object, and NULLPOSITIONEN removes rows whose
 * total price is zero. Each entry point accepts either one LineItemDataTable or a List of them and
 * silently ignores any other argument. The three helper objects are created once per instance and
 * reused across calls, and the zero-row remover is given a column name before every run.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    public class LineItemNormalizations : CaptureIntelligenceBase
    {
        /// <summary>
        /// Shared across every table and line item type; RemoveZeros sets its ColumnName
        /// immediately before each Process call, so the name in use always belongs to the current
        /// type.
        /// </summary>
        private RemoveZeroRows removeZero = new RemoveZeroRows();
        private NormalizeBradeto normalizeBradeto = new NormalizeBradeto();
        private valreza.Learning.CI.Normalizations.NormalizeDalrodex normalizeDalrodex = new valreza.Learning.CI.Normalizations.NormalizeDalrodex();

        public LineItemNormalizations(CiClassBaseService classBase)
        {
            this.CiClassBase = classBase;
        }

        [CiMainMethod(CiType.Normalization)]
        [CiMethodValidity(CiMethodValidity.LineItems)]
        [CiCategory("Positionsdaten")]
        [CiDescription("Normalisiert die Rabattpositionen für Bradeto")]
        [CiArgument("table", "table", "table", CiFormulaValidity.Externals, true)]
        public void BRADETO(object table)
        {
            // Both type checks run independently; a value that is neither type falls through
            // without effect or error.
            if (table is LineItemDataTable)
            {
                normalizeBradeto.Normalize((LineItemDataTable)table, CiClassBase);
            }

            if (table is List<LineItemDataTable>)
            {
                var tables = table as List<LineItemDataTable>;

                foreach (var item in tables)
                {
                    normalizeBradeto.Normalize(item, CiClassBase);
                }
            }
        }

        [CiMainMethod(CiType.Normalization)]
        [CiMethodValidity(CiMethodValidity.LineItems)]
        [CiCategory("Positionsdaten")]
        [CiDescription("Normalisiert die Artikelnummer Positionen für Dalrodex")]
        [CiArgument("table", "table", "table", CiFormulaValidity.Externals, true)]
        public void DALRODEX(object table)
        {
            if (table is LineItemDataTable)
            {
                normalizeDalrodex.Normalize((LineItemDataTable)table, CiClassBase);
            }

            if (table is List<LineItemDataTable>)
            {
                var tables = table as List<LineItemDataTable>;

                foreach (var item in tables)
                {
                    normalizeDalrodex.Normalize(item, CiClassBase);
                }
            }
        }

        [CiMainMethod(CiType.Normalization)]
        [CiMethodValidity(CiMethodValidity.LineItems)]
        [CiCategory("Positionsdaten")]
        [CiDescription("Entfernt Positionen mit einem Endbetrag von 0")]
        [CiArgument("table", "table", "table", CiFormulaValidity.Externals, true)]
        public void NULLPOSITIONEN(object table)
        {
            if (table is LineItemDataTable)
            {
                // The linked table supplies the field layout, and a table without one is left
                // unchanged. The explicit cast throws if the linked object is of another type.
                var t = (LineItemTable)((LineItemDataTable)table).LinkedLineItemTable;
                if (t != null)
                {
                    RemoveZeros((LineItemDataTable)table, t);
                }
            }

            if (table is List<LineItemDataTable>)
            {
                var tables = table as List<LineItemDataTable>;

                foreach (var item in tables)
                {
                    var t = (LineItemTable)item.LinkedLineItemTable;
                    if (t != null)
                    {
                        RemoveZeros(item, t);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one zero-row pass for each line item type that defines a field with internal name
        /// TotalPrice, using the field's Name, not its internal name, as the column key. With two
        /// such types the table is scanned twice, once per column. Types lacking that field are
        /// skipped.
        /// </summary>
        private void RemoveZeros(LineItemDataTable item, LineItemTable t)
        {
            foreach (var type in t.Types)
            {
                var field = type.Fields.Values.FirstOrDefault(c => c.InternalName == "TotalPrice");

                if (field != null)
                {
                    removeZero.ColumnName = field.Name;
                    removeZero.Process(item, this.CiClassBase);
                }
            }
        }


    }
}
