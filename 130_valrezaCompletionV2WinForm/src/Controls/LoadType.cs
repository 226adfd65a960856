namespace valreza.CompletionV2.WinForm.Controls;
/// <summary>
/// beschreibt alle möglichen Laden von Typedaten, die manual stattfinden können
/// </summary>
public enum LoadType
{
    /// <summary>
    /// kein vorübergehender Load - man ist mitten im Lade- oder Speicherprozess
    /// </summary>
    None,
    /// <summary>
    /// falls der Benutzer eine neue DATECode-Nummer eingibt , wird diese heruntergeladen
    /// </summary>
    DATECode,
    /// <summary>
    /// falls der Benutzer einen neuen HSN/TSN eingibt , wird dieses heruntergeladen
    /// </summary>
    HSNTSN,
    /// <summary>
    /// falls der Benutzer einen neuen AudatecTypeCode eingibt , wird dieses heruntergeladen
    /// </summary>
    AudatexTypeCode,
    /// <summary>
    /// falls der Benutzer ein neues Hersteller eingibt , wird diese heruntergeladen
    /// </summary>
    Manufacturer,
    /// <summary>
    /// falls der Benutzer eine neue Hersteller einzugibt oder aendert, wird die Hersteller mit deren Haupttyp heruntergeladen
    /// </summary>
    ManufacturerWithHT
}
