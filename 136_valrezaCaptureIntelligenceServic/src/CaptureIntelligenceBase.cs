/*
 * Serves as a serializable base for capture-intelligence classes, carrying a CiClassBaseService
 * and a name-keyed map of CiMethodInfo entries that callers set and read through properties. Its
 * normalization helpers take a recognition object and a string transform, and rewrite that
 * object's Text in place. The three overloads differ only in how many extra arguments they forward
 * to the transform. The accepted shapes are a single line-item cell, a single recognition result,
 * a list of recognition results, and a line-item column, whose linked cells are each rewritten.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.CaptureIntelligence.Services
{
    [Serializable]
    public abstract class CaptureIntelligenceBase : ServiceBase
    {
        /// <summary>
        /// Starts empty, not null; the setter swaps the whole instance, so code holding the
        /// previous dictionary keeps seeing the previous one.
        /// </summary>
        private Dictionary<string, CiMethodInfo> methodInfos = new Dictionary<string, CiMethodInfo>();

        /// <summary>
        /// Null until assigned through CiClassBase; nothing in this class sets it.
        /// </summary>
        private CiClassBaseService ciClassBase;

       
        #region Normalizations

        #region ProcessNormalizdationDelegate

        /// <summary>
        /// Verarbeitung eines Normalisierungsergebnisses in Abhängigkeit von CiFieldArgument bzw CiTableCellArgument
        /// </summary>
        public string ProcessNormalizdationDelegate(object obj, Func<string, string> func)
        {
            // A null argument leaves everything untouched and still returns null.
            if (obj != null)
            {
                // Types are matched exactly with GetType(), so a subclass of a listed type, or any
                // other collection of RecognitionResult such as an array, falls through every
                // branch and nothing is changed.
                if (obj.GetType() == typeof(LineItemDataCell))
                {
                    LineItemDataCell cell = obj as LineItemDataCell;
                    // The transform's return value replaces the text directly, so a null from func
                    // leaves the cell text null.
                    cell.Text = func.Invoke(cell.Text);
                }
                else if (obj.GetType() == typeof(RecognitionResult))
                {
                    RecognitionResult result = obj as RecognitionResult;
                    result.Text = func.Invoke(result.Text);
                }
                else if (obj.GetType() == typeof(List<RecognitionResult>))
                {

                    List<RecognitionResult> results = obj as List<RecognitionResult>;
                    // Each element gets its own func call and is updated in place; the list keeps
                    // its order and count.
                    foreach (RecognitionResult result in results)
                    {
                        result.Text = func.Invoke(result.Text);
                    }
                }
                else if (obj.GetType() == typeof(LineItemDataColumn))
                {
                    // For a column, the transform is applied to every cell in LinkedDataCells
                    // rather than to the column itself.
                    foreach (LineItemDataCell cell in (obj as LineItemDataColumn).LinkedDataCells)
                    {
                        cell.Text = func.Invoke(cell.Text);
                    }

                }
            }
            // The result is always null; callers see the outcome only through the mutated objects.
            return null;
        }

        /// <summary>
        /// Verarbeitung eines Normalisierungsergebnisses in Abhängigkeit von CiFieldArgument bzw CiTableCellArgument
        /// mit einem weiteren Argument
        /// </summary>
        public string ProcessNormalizdationDelegate<T2>(object obj, Func<string, T2, string> func, T2 arg2)
        {
            // Same dispatch as the one-argument overload; arg2 is passed unchanged to every func
            // call, so one value drives a whole list or column.
            if (obj != null)
            {
                if (obj.GetType() == typeof(LineItemDataCell))
                {
                    LineItemDataCell cell = obj as LineItemDataCell;
                    cell.Text = func.Invoke(cell.Text, arg2);
                }
                else if (obj.GetType() == typeof(RecognitionResult))
                {
                    RecognitionResult result = obj as RecognitionResult;
                    result.Text = func.Invoke(result.Text, arg2);
                }
                else if (obj.GetType() == typeof(List<RecognitionResult>))
                {

                    List<RecognitionResult> results = obj as List<RecognitionResult>;
                    foreach (RecognitionResult result in results)
                    {
                        result.Text = func.Invoke(result.Text, arg2);
                    }
                }
                else if (obj.GetType() == typeof(LineItemDataColumn))
                {
                    foreach (LineItemDataCell cell in (obj as LineItemDataColumn).LinkedDataCells)
                    {
                        cell.Text = func.Invoke(cell.Text, arg2);
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Verarbeitung eines Normalisierungsergebnisses in Abhängigkeit von CiFieldArgument bzw CiTableCellArgument
        /// mit zwei weiteren Argumenten
        /// </summary>
        public string ProcessNormalizdationDelegate<T2, T3>(object obj, Func<string, T2, T3, string> func, T2 arg2, T3 arg3)
        {
            // Same dispatch again, forwarding arg2 and arg3 unchanged to each call.
            if (obj != null)
            {
                if (obj.GetType() == typeof(LineItemDataCell))
                {
                    LineItemDataCell cell = obj as LineItemDataCell;
                    cell.Text = func.Invoke(cell.Text, arg2, arg3);
                }
                else if (obj.GetType() == typeof(RecognitionResult))
                {
                    RecognitionResult result = obj as RecognitionResult;
                    result.Text = func.Invoke(result.Text, arg2, arg3);
                }
                else if (obj.GetType() == typeof(List<RecognitionResult>))
                {

                    List<RecognitionResult> results = obj as List<RecognitionResult>;
                    foreach (RecognitionResult result in results)
                    {
                        result.Text = func.Invoke(result.Text, arg2, arg3);
                    }
                }
                else if (obj.GetType() == typeof(LineItemDataColumn))
                {
                    foreach (LineItemDataCell cell in (obj as LineItemDataColumn).LinkedDataCells)
                    {
                        cell.Text = func.Invoke(cell.Text, arg2, arg3);
                    }

                }
            }
            return null;
        }
        #endregion
        #endregion

        /// <summary>
        /// Derived classes reach the shared rule state through this property, so it must be
        /// assigned before any code relies on it.
        /// </summary>
        public CiClassBaseService CiClassBase
        {
            get
            {
                return ciClassBase;
            }
            set
            {
                ciClassBase = value;
            }
        }

        /// <summary>
        /// Replacing the map through the setter discards every entry held in the previous instance
        /// for this object.
        /// </summary>
        public Dictionary<string, CiMethodInfo> MethodInfos
        {
            get
            {
                return methodInfos;
            }
            set
            {
                methodInfos = value;
            }
        }
    }
}
