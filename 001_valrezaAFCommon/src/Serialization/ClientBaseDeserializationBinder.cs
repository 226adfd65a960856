/*
 * Maps the assembly and type names recorded in a serialized stream to types that can be loaded
 * now, so older data still deserializes. BindToType edits the assembly name and the type name in
 * stages. First it moves named recognition, OCR and line-item types to the ClientBase assembly.
 * Next it adds a signing token to the QualityAssurance references and swaps the enum comparer for
 * the object comparer. It then joins the two names into one assembly-qualified string and applies
 * one rewrite from a chain of exact and substring matches. Some matches return a compiled-in type
 * directly, and the rest go to Type.GetType. Any load failure is logged and gives a null result.
 */
#region Imports

using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;

#endregion

namespace valreza.AF.Common.Serialization
{
    internal sealed class ClientBaseDeserializationBinder : SerializationBinder
    {
        #region Fields

        /// <summary>
        /// Static logger shared by every binder instance. It records the names that could not be
        /// resolved.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientBaseDeserializationBinder));

        #endregion

        #region Public Methods

        /// <summary>
        /// The formatter calls this once for each type reference in the stream. The return value is
        /// the type to build. Null means the binder could not resolve a type, either because a
        /// later branch chose null or because the lookup failed.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Stays null unless Type.GetType later finds the rewritten name.
            Type type = null;

            // When the outer assembly is this exact core-library identity, the record is a
            // framework generic. Its element types sit inside typeName as bracketed
            // assembly-qualified names, so the code rewrites typeName rather than assemblyName.
            if (assemblyName == "mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
            {
                // The regex matches any of these type names anywhere in the string. Only when it
                // matches is the embedded Recognition assembly reference swapped for ClientBase.
                // Other framework types keep their inner references unchanged.
                if (Regex.IsMatch(typeName, "IOcrItemBase|MultiPageResultReader|SinglePageResultReader|OcrItem|OcrLine|WordType|RecognitionType|Abbyy|Nuance|RecognitionResult|LineItemDataCell|LineItemDataColumn|LineItemDataColumnCollection|LineItemDataRow|LineItemDataRowCollection|LineItemDataTable|FuzzySupplierConfiguration|FuzzyConfigurationColumn|SecurityStageType"))
                {
                    typeName = typeName.Replace("valreza.Recognition, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e144064411a11411", "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85");
                }
            }
            else if (assemblyName.IndexOf("valreza.Core") > -1)
            {
                // A FieldType recorded against any assembly whose name contains Core is redirected
                // to ClientBase. Other Core types keep their assembly name.
                if (typeName.IndexOf("valreza.Recognition.FieldType") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
            }
            else if (assemblyName == "valreza.Recognition, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e144064411a11411")
            {
                // Every branch in this chain assigns the same ClientBase name. So the order
                // decides only which test fires first, not the result. A Recognition type that
                // matches none of the tests keeps its original assembly.
                if (typeName.IndexOf("LineItemDataCell") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("cLineItemDataColumnCollection") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("LineItemDataColumn") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("LineItemDataRowCollection") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("LineItemDataRow") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("LineItemDataTable") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.RecognitionResult") > -1
                         && typeName.IndexOf("ResultSet") == -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.MultiPageResultReader") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.SinglePageResultReader") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.OcrItem") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.OcrLine") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.OcrLetter") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.WordType") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.RecognitionType") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.OcrItemQuick") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.MultiPageResultReaderQuick") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.SinglePageResultReaderQuick") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.PageOcr.Quick.OcrLineQuick") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.AbbyyOcrPlugin") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.NuanceOcrPlugin") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.FuzzySupplierConfiguration") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.FuzzyConfigurationColumn") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
                else if (typeName.IndexOf("valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.SecurityStageType") > -1)
                {
                    assemblyName = "valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85";
                }
            }

            // Interface-typed OcrItem references, for example inside a generic argument, are
            // renamed to the concrete OcrItem name. The later exact-match branches can then return
            // the compiled OcrItem type.
            typeName = typeName.Replace("valreza.ClientBase.Recognition.IOcrItemBase",
                "valreza.Recognition.OcrItem");
            // This rewrite handles QualityAssurance references that appear inside generic
            // arguments. The assemblyName check below handles the case where QualityAssurance is
            // the outer assembly itself.
            typeName = typeName.Replace("valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
                "valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6");
            if (assemblyName
                == "valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                assemblyName =
                    "valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6";
            }

            // Names containing the enum equality comparer are rewritten to ObjectEqualityComparer
            // with the same generic argument. A stored dictionary comparer is then rebuilt as the
            // object comparer.
            if (typeName.IndexOf("EnumEqualityComparer") > -1)
            {
                typeName = typeName.Replace("System.Collections.Generic.EnumEqualityComparer`1",
                    "System.Collections.Generic.ObjectEqualityComparer`1");
            }

            // Builds the "TypeName, AssemblyName" form that Type.GetType accepts. For example, an
            // OcrLine record from the Recognition assembly now ends in ", valreza.ClientBase, …"
            // after the step above.
            var newTypeName = $"{typeName}, {assemblyName}";

            // This branch and the next four test by substring. They rewrite the type even when it
            // appears as a generic argument. The trailing ", assembly" in each search text pins
            // the exact type, so LineItemDataRow does not match LineItemDataRowCollection or
            // LineItemDataRowStyle. The chain is one if/else, so at most one rewrite applies per
            // call.
            if (newTypeName.IndexOf("valreza.Recognition.RecognitionResult, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
                > -1)
            {
                newTypeName = newTypeName.Replace("valreza.Recognition.RecognitionResult, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85",
                    "valreza.CaptureThis.Common.Recognition.RecognitionResult, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            }
            else if (newTypeName
                .IndexOf("valreza.Recognition.LineItems.LineItemDataTable, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
                     > -1)
            {
                newTypeName = newTypeName.Replace("valreza.Recognition.LineItems.LineItemDataTable, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85",
                    "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            }
            else if (newTypeName
                .IndexOf("valreza.Recognition.LineItems.LineItemDataRow, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
                     > -1)
            {
                newTypeName = newTypeName.Replace("valreza.Recognition.LineItems.LineItemDataRow, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85",
                    "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRow, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            }
            else if (newTypeName
                .IndexOf("valreza.Recognition.LineItems.LineItemDataColumn, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
                     > -1)
            {
                newTypeName = newTypeName.Replace("valreza.Recognition.LineItems.LineItemDataColumn, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85",
                    "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataColumn, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            }
            else if (newTypeName
                .IndexOf("valreza.Recognition.LineItems.LineItemDataCell, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
                     > -1)
            {
                newTypeName = newTypeName.Replace("valreza.Recognition.LineItems.LineItemDataCell, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85",
                    "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataCell, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            }
            else if (newTypeName == "valreza.Recognition.RecognitionType, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                newTypeName = "valreza.CaptureThis.Common.Recognition.RecognitionType, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed";
            }
            else if (newTypeName
                     == "valreza.Recognition.LineItems.LineItemDataRowCollection, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                newTypeName = "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRowCollection, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed";
            }
            else if (newTypeName
                     == "valreza.Recognition.LineItems.LineItemDataColumnCollection, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                newTypeName = "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataColumnCollection, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed";
            }
            else if (newTypeName == "valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                return typeof(OcrItem);
            }
            else if (newTypeName == "System.Collections.Generic.List`1[[valreza.Recognition.OcrLine, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
            {
                return typeof(System.Collections.Generic.List<OcrLine>);
            }
            else if (newTypeName == "System.Collections.Generic.List`1[[valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
            {
                return typeof(System.Collections.Generic.List<OcrItem>);
            }
            else if (newTypeName == "valreza.Recognition.OcrLine, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                return typeof(OcrLine);
            }
            else if (newTypeName == "valreza.Recognition.LineItems.LineItemDataRowStyle, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                newTypeName = "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRowStyle, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed";
            }
            else if (newTypeName == "valreza.Recognition.FieldType, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                return typeof(FieldType);
            }
            else if (newTypeName
                     == "valreza.Recognition.LineItems.LineItemDataColumnCollection, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85")
            {
                newTypeName = "valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataColumnCollection, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed";
            }
            else if (newTypeName == "valreza.Learning.Domain.Entities.Recognition.FieldValueType, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6")
            {
                newTypeName = "valreza.Learning.Domain.ValueObjects.Recognition.FieldValueType, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6";
            }
            else if (newTypeName == "valreza.Learning.Domain.Entities.Recognition.FieldValueType+FieldValueTypeEnum, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6")
            {
                newTypeName = "valreza.Learning.Domain.ValueObjects.Recognition.FieldValueTypeEnum, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6";
            }
            else if (newTypeName == "valreza.CompletionV2.Common.Models.CompletionValueList, valreza.CompletionV2.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=be4f85fce23a4e22")
            {
                return null;
            }
            else if (newTypeName == "valreza.CompletionV2.Common.Models.ValueListItem, valreza.CompletionV2.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=be4f85fce23a4e22")
            {
                return null;
            }

            // This test always passes here, because every branch that could clear the name returns
            // first. The SplitThis replacement therefore runs on every name that reaches this
            // point, including generic arguments.
            if (newTypeName != null)
            {
                newTypeName = newTypeName.Replace("valreza.SplitThis.Configuration, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "valreza.SplitThis.Configuration, Version=1.0.0.0, Culture=neutral, PublicKeyToken=739b9fa6234f494d");
            }

            // Type.GetType without throwOnError returns null for an unknown type. The null is
            // turned into a logged TypeLoadException, which the catch logs again. Malformed names
            // that make GetType throw land in the same catch. In every failure case `type` stays
            // null.
            try
            {
                if (newTypeName != null)
                {
                    type = Type.GetType(newTypeName);
                    if (type == null)
                    {
                        var errorText = $"Can not load: '{newTypeName}'";
                        _log.ErrorFormat(errorText);
                        throw new TypeLoadException(errorText);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Returns the resolved type, or null after any failure. The formatter never receives
            // an exception from this method.
            return type;
        }

        #endregion
    }
}
