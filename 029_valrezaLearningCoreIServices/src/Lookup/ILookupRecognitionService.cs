/*
 * Declares lookup rule recognition for a RecognitionDocument. The four RecognizeLookupRules
 * overloads progressively add OCR results, a LookupTable, an explicit list of rules to check and a
 * throw-on-conflict flag. Settings are optional in every overload. Three settable properties
 * expose check results, condition outcomes keyed by string, and used field internal names.
 */
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupRecognitionService : IService
    {
        RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupRecognitionSettings lookupRecognitionSettings = null); 
        RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, MultiPageResultReader ocrResults, LookupRecognitionSettings lookupRecognitionSettings = null);
        RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupTable lookupTable, MultiPageResultReader ocrResults = null, LookupRecognitionSettings lookupRecognitionSettings = null);
        /// <summary>
        /// This is the only overload that takes the rules to check and a flag choosing to throw on
        /// conflict; both are required here.
        /// </summary>
        RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, 
                                                        LookupTable lookupTable, 
                                                        List<LookupRule> rulesToCheck, 
                                                        bool throwExceptionOnConflict, 
                                                        MultiPageResultReader ocrResults, 
                                                        LookupRecognitionSettings lookupRecognitionSettings = null);

        /// <summary>
        /// These are read-write properties on the service rather than return values, so this state
        /// is shared by every caller of one instance.
        /// </summary>
        List<LookupCheckResultWrapper> AllLookupCheckResults { get; set; }
        IDictionary<string, bool> ConditionResults { get; set; }
        List<string> UsedFormalCheckFieldInternalNames { get; set; }
    }
}
