/*
 * Holds the XML element names that the VALDERO exports share, so that writers and mapping tables
 * use the same spelling.
 */
namespace valreza.VALDERO.InvoiceControl;

/// <summary>
/// Element names are case-sensitive in XML, so the mixed casing here, such as "FData" and "Data",
/// must be kept exactly.
/// </summary>
public static class ValderoConstants
{
    public const string FILENAME_ELEMENTNAME = "FILENAME";
    public const string EXTID_ELEMENTNAME = "EXTID";
    public const string ARCHIVEFILE_ELEMENTNAME = "ArchiveFile";
    public const string FILEDOKTYP_ELEMENTNAME = "DOKTYP";
    public const string SAPDOKTYP_ELEMENTNAME = "SAPDOKTYP";
    public const string RGHEAD_ELEMENTNAME = "RGHEAD";
    public const string PDCHEAD_ELEMENTNAME = "PDCHEAD";
    public const string PDCCOND_ELEMENTNAME = "PDCCOND";
    public const string PDCCONDPOS_ELEMENTNAME = "PDCCONDPOS";
    public const string PDCSCHED_ELEMENTNAME = "PDCSCHED";
    public const string RGVAT_ELEMENTNAME = "RGVAT";
    public const string RGPOS_ELEMENTNAME = "RGPOS";
    public const string PDCPOS_ELEMENTNAME = "PDCPOS";
    public const string PDCDELADR_ELEMENTNAME = "PDCDELADR";
    public const string FData_ELEMENTNAME = "FData";
    public const string Data_ELEMENTNAME = "Data";

    /// <summary>
    /// Unlike the const group above, these are mutable static fields, so they cannot be used as
    /// switch case labels, and code could reassign them at run time.
    /// </summary>
    public static string STATUS_ELEMENTNAME = "Status";
    public static string BANK_ELEMENTNAME = "RGBANK";
    public static string STATE_ID_ELEMENTNAME = "STATE_ID";
    public static string NEW_STATE_ELEMENTNAME = "NEW_STATE";
    public static string SENDER_VATID_ELEMENTNAME = "UStIDNummer";
    public static string SENDER_TAXNUMBER_ELEMENTNAME = "Steuernummer";
    public static string SCAN_ELEMENTNAME = "Scan";
    public static string RGAPPEND_ELEMENTNAME = "RGAPPEND";
    public static string PDAPPEND_ELEMENTNAME = "PDAPPEND";
    public static string RGITEMAPPEND_ELEMENTNAME = "RGITEMAPPEND";
    public static string PDITEMAPPEND_ELEMENTNAME = "PDITEMAPPEND";
    
}
