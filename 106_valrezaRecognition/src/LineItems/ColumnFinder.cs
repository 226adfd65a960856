/*
 * Serializable recognition object derived from RecognitionObjectBase. Its FindColumn takes a
 * header field result, a line item configuration and a border style, reads none of them and
 * returns false.
 */
using System;
using Afca = valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.Data;


namespace valreza.Recognition.LineItems
{
    [Serializable]

    class ColumnFinder : RecognitionObjectBase
    {
        internal bool FindColumn(RecognitionResult headerField, LineItemConfiguration configuration, ValbeNor.Recognition.RuleProvider.BorderStyle borderStyle)
        {
            return false;
        }
    }
}
