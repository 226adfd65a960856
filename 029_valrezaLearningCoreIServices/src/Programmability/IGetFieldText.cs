using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// <para><b>Name:</b> get analysis values <br/></para>
    /// <para>This is used to parse some field results for the exportbuilder. <br/></para>
    /// </summary>
    public interface IGetFieldText
    {
        #region methods

        /// <summary>
        /// returns new values for parsing the exportfield text with <see cref="GetText"/>.
        /// </summary>
        /// <remarks>return null for not handling exportfield text.</remarks>
        /// <returns></returns>
        string GetParsedFieldName();

        /// <summary>
        /// return internal field text, result of field or other informationen based on key. 
        /// </summary>
        /// <param name="key">can be "fieldname" (result of field), "supplier" (suppliername), etc.</param>
        /// <param name="row">Linked data cell (resulting out of the excel templates)</param>
        /// <returns></returns>
        string GetText(string key, ISimpleRecognitionRowResult row = null);

        /// <summary>
        /// return internal field object, result of field or other informations based on key.
        /// </summary>
        /// <param name="key">can be "fieldname" (result of field), "supplier" (suppliername), etc.</param>
        /// <param name="row">Linked data cell (resulting out of the excel templates)</param>
        /// <returns></returns>
        object GetObject(string key, ISimpleRecognitionRowResult row = null);

        #endregion

        #region properties

        /// <summary>
        /// Identifiers of the document whose field texts are parsed.
        /// </summary>
        string ArchiveId { get; }

        string Barcode { get; }

        string StationName { get; }

        DateTime CreationDate { get; }

        /// <summary>
        /// Mode of the document manager the data comes from.
        /// </summary>
        ManagerMode Mode { get; }

        #endregion
    }
}
