using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Core.IServices;

/// <summary>
/// Converts, formats and checks field values.
/// </summary>
public interface IValueService : IService
{
    /// <summary>
    /// Converts a raw value into the field's internal value for a client.
    /// </summary>
    object GetInternalValue(Field field, object obj, int clientId = 0);
    string GetCompletionFormatText(Field field, object internalValue);

    /// <summary>
    /// Per its name, TranslateBoth applies to the field value and the check value, while the next
    /// method applies only to the check value.
    /// </summary>
    bool CheckCheckTypeTranslateBoth(object fieldValue, string checkValue, CheckType checkType, Field field, int clientId);

    bool CheckCheckTypeTranslateCheckValue(object fieldValue, string checkValue, CheckType checkType, Field field, int clientId = 0);

    /// <summary>Determines whether a text is valid format for the fieldtype (e.g. Currency --> 79,01 / Date --> 10.10.2013)</summary>
    /// <param name="fieldtypeId">FieldType-ID</param>
    /// <returns>True, if Text fits in format</returns>
    bool IsFormatMatch(string text, int fieldtypeId);

    /// <summary>
    ///     Determines whether a text is valid format for the fieldtype (e.g. Currency --> 79,01 / Date --> 10.10.2013)
    /// </summary>
    /// <param name="fieldType">FieldType</param>
    /// <returns>True, if Text fits in format</returns>
    bool IsFormatMatch(string text, FieldType fieldType);

    /// <summary>
    ///     Wenn der Wert nicht in der Value-Liste gefunden wird, dann gibt die Methode
    ///     den Wert zurück der in der Ergebniszeile steht. Es wird nur nach der zugehörigen Spalte gefiltert.
    /// </summary>
    /// <param name="field">Das Feld </param>
    /// <param name="databaseSearchCache">Die Value-Liste</param>
    /// <param name="value">der Wert nachdem in der Liste gesucht werden soll</param>
    /// <param name="clientId">ClientId</param>
    /// <param name="valueRow">Valuerow</param>
    /// <returns></returns>
    IValueRow FindActivityByNumber(Field field, IDatabaseSearchCache databaseSearchCache, string value, int clientId, IValueRow valueRow);
}
