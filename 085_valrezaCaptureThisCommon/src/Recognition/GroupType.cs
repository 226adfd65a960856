using System;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Implicit values. Custom is 0 and is the default for fields without a group.
    /// </summary>
    public enum GroupType
    {
        Custom,

        /// <summary>
        /// Field Grouptype used, when a Field should be used as Type Address.
        /// </summary>
        /// <example IMHO="true">
        /// This could be used to add the possibility to check the field with a PCF Module. 
        /// Notice: The InternalName of the field, that represents the Zipcode must fit together with the InternalName of the field, that represents the Town. 
        /// </example>
        Address,

        /// <summary>
        /// Field Grouptype used, when a field should be checked against other fields by its computed values.
        /// </summary>
        /// <example IMHO="true">
        /// A field, whose value demands other fields, since it is "computed" from other fields. This grouptype definition adds the check possibilities against other fields.
        /// </example>
        GrossNetTax,

        /// <summary>
        /// The top group of the learning fields (028): a new group and a group without type.
        /// </summary>
        Root
    }
}
