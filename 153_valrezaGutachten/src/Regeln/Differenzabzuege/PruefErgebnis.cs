using System.Collections.Generic;

namespace valreza.Gutachten.Regeln.Differenzabzuege
{
    /// <summary>
    /// Result of the deduction check of a repair estimate: the transfer found, the wage rows by class and the
    /// parts price surcharge taken out.
    /// </summary>
    public class PruefErgebnis
    {
        public VerbringungErgebnis Verbringung { get; set; }
        public SvsErgebnis Lohnprüfung { get; set; }
        public UpeErgebnis Upe { get; set; }
    }

    /// <summary>
    /// The transfer (Verbringung) found in one block, with that block's sum before and after taking it out.
    /// </summary>
    public class VerbringungErgebnis
    {
        public string Block { get; set; }
        public string Klasse { get; set; }
        public decimal Betrag { get; set; }
        public decimal OriginaleBlockSumme { get; set; }
        public decimal KorrigierteBlockSumme { get; set; }
    }

    /// <summary>
    /// The wage rows by class (K1, E1, M1) and the paint wage, with the time base of the estimate.
    /// </summary>
    public class SvsErgebnis
    {
        public int Zeitbasis { get; set; }
        public List<Lohnzeile> Lohnzeilen { get; set; } = new List<Lohnzeile>();
        public Lohnzeile LacklohnZeile { get; set; } = new Lohnzeile();
        public decimal LackmaterialGesamt { get; set; }
    }

    /// <summary>
    /// One wage class: rate, hours and total as read, and what is left and taken out after the transfer.
    /// </summary>
    public class Lohnzeile
    {
        public string Klasse { get; set; }
        public decimal Einzelpreis { get; set; }
        public decimal Anzahl { get; set; }
        public decimal Gesamtpreis { get; set; }
        public decimal KorrigierteAnzahl { get; set; }
        public decimal AbgezogeneAnzahl { get; set; }
        public decimal KorrigierterGesamtPreis { get; set; }
        public decimal AbgezogenerBetrag { get; set; }
    }

    /// <summary>
    /// The parts price surcharge (UPE) and the parts and small-parts totals with and without it.
    /// </summary>
    public class UpeErgebnis
    {
        public decimal Upe { get; set; }
        public int UpeSatz { get; set; }
        public decimal OriginalTeilepreis { get; set; }
        public decimal KorrigierterTeilepreis { get; set; }
        public decimal AbgezogenerTeilepreis { get; set; }
        public decimal OriginalKleinersatzteile { get; set; }
        public decimal KorrigierterKleinersatzteilepreis { get; set; }
        public decimal AbgezogenerKleinersatzteilepreis { get; set; }
    }
}
