/*
 * Only four distinct values, 0 to 3; every later member aliases one of them, so ToString may
 * return either name.
 */
using System;

namespace valreza.CaptureThis.Common.Lookup
{
    [Serializable]
    public enum ConditionType
    {
        None,
        Field,
        Document,
        CustomCheck,
        // the names of the lookup rule editors (032)
        FieldWithCheckType = Field,
        DocumentType = Document,
        Doctype = Document,
        Custom = CustomCheck,
        CheckCustomSetting = CustomCheck
    }
}
