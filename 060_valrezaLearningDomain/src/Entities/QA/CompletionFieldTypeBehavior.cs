using System;


namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// These are flags, so a field type can combine DropDown, AutoComplete and Search. A value of 0
    /// means only a tooltip is shown.
    /// </summary>
    [Flags, Serializable]
    public enum CompletionFieldTypeBehavior
    {
        /// <summary>
        /// CompletionFieldtType that only Tooltip.
        /// </summary>
        None = 0,

        /// <summary>
        /// the EditLine in the fieldtype of completion for Stringvalueproviders are Datatypste is convertiertuer auf dropdown
        /// </summary>
        DropDown = 1,

        /// <summary>
        /// the EditLine in the fieldtype of completion for Stringvalueproviders are Datatypste is convertiertuer auf autocomplete
        /// </summary>
        AutoComplete = 2,

        /// <summary>
        /// the EditLine in the fieldtype of completion for Stringvalueproviders are Datatypste is convertiertuer auf search
        /// </summary>
        Search = 4
    }


}
