using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides functionality to parse or extract textToParse to more clever information with regex.
    /// </summary>
    /// <example>
    /// Extracts Number from textToParse "M440873 :: QP00117267" and returns "00117267".
    /// </example> 
    /// <example>
    /// Extracts Number and Revision from textToParse "M440873 :: QP00117267 Rev.03-2011-05-12" and returns "00117267" as number and "03" as revsion.
    /// </example>
    // ReSharper disable once InconsistentNaming
    public interface IFieldFormatParser
    {
        ParseResult Parse(Field field, string textToParse);
        ParseResult Parse(Field field, string textToParse, int clientId);
        ParseResult ParseSpecialFormats(string textToParse, List<SpecialFormat> specialFormats);
        /// <summary>
        /// result is passed by ref and the method returns a bool, so the caller's ParseResult can
        /// be filled or replaced while the bool reports the outcome.
        /// </summary>
        bool ParseSpecialFormatFieldType(string textToParse, SpecialFormatFieldType specialFormatFieldType, ref ParseResult result);
    }
}
