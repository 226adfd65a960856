using System;
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Suppliers;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Enthält alle relevanten Suchfelderwerte.
    /// </summary>
    public class FilterSettings
    {
        #region Properties
        
        /// <summary>
        /// Master switch for the filter. The date range below is applied only when UseDateFilter is
        /// also set.
        /// </summary>
        private bool useFilter = false;
        /// <summary>
        /// Wert gibt an, ob der Filter verwendet werden soll.
        /// </summary>
        public bool UseFilter
        {
            get { return useFilter; }
            set { useFilter = value; }
        }
        
        private bool useDateFilter = false;
        /// <summary>
        /// Wert gibt an, ob online nach dem Datumswert ein gefiltert werden soll.
        /// </summary>
        public bool UseDateFilter
        {
            get { return useDateFilter; }
            set { useDateFilter = value; }
        }

        /// <summary>
        /// Stays null until the statistics are loaded. Readers must check for null before
        /// iterating.
        /// </summary>
        private List<StatisticMonitorResult> all = null;   
        /// <summary>
        /// Liste je Lieferant mit der Anzahl Dokumenten innerhalb des Datumszeitraumes.
        /// </summary>
        public List<StatisticMonitorResult> All
        {
            get { return all; }
            set { all = value; }
        }

        /// <summary>
        /// Both dates default to the moment of construction. An unchanged range therefore covers
        /// almost no time.
        /// </summary>
        private DateTime dateFrom = DateTime.Now;
        /// <summary>
        /// Datum Von
        /// </summary>
        public DateTime DateFrom
        {
            get { return dateFrom; }
            set { dateFrom = value; }
        }

        private DateTime dateTo = DateTime.Now;
        /// <summary>
        /// Datum Bis
        /// </summary>
        public DateTime DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }
       
       /// <summary>
       /// Empty strings rather than null mean no supplier restriction.
       /// </summary>
       private string supplierNumber = String.Empty;
       /// <summary>
       /// Lieferantennummer
       /// </summary>
       public string SupplierNumber
       {
           get { return supplierNumber; }
           set { supplierNumber = value; }
       }
       
       private string supplierName = String.Empty;
       /// <summary>
       /// Lieferantenname
       /// </summary>
       public string SupplierName
       {
           get { return supplierName; }
           set { supplierName = value; }
       }

       /// <summary>
       /// Every numeric bound defaults to -1, which is the marker for "not set". Real percentages,
       /// rates and counts are never negative, so a consumer must ignore -1 rather than compare
       /// against it.
       /// </summary>
       private double fortschrittVon = -1;
       /// <summary>
       /// Fortschritt von
       /// </summary>
       public double FortschrittVon
       {
           get { return fortschrittVon; }
           set { fortschrittVon = value; }
       }

       private double fortschrittBis = -1;
       /// <summary>
       /// Fortschritt bis
       /// </summary>
       public double FortschrittBis
       {
           get { return fortschrittBis; }
           set { fortschrittBis = value; }
       }

       private decimal quoteKreditorVon = -1;
       /// <summary>
       /// Erkennungsquote von im Kreditor
       /// </summary>
       public decimal QuoteKreditorVon
       {
           get { return quoteKreditorVon; }
           set { quoteKreditorVon = value; }
       }

       private decimal quoteKreditorBis = -1;
       /// <summary>
       /// Erkennungsquote bis im Kreditor
       /// </summary>
       public decimal QuoteKreditorBis
       {
           get { return quoteKreditorBis; }
           set { quoteKreditorBis = value; }
       }

       private decimal quoteProduktionVon = -1;
       /// <summary>
       /// Erkennungsquote von in der Produktion
       /// </summary>
       public decimal QuoteProduktionVon
       {
           get { return quoteProduktionVon; }
           set { quoteProduktionVon = value; }
       }

       private decimal quoteProduktionBis = -1;
       /// <summary>
       /// Erkennungsquote bis in der Produktion
       /// </summary>
       public decimal QuoteProduktionBis
       {
           get { return quoteProduktionBis; }
           set { quoteProduktionBis = value; }
       }

       /// <summary>
       /// The upper document bound is declared before the lower bound. Both are independent, and
       /// each can stay at -1 on its own.
       /// </summary>
       private int dokumenteBis = -1;
       /// <summary>
       /// Anzahl Dokumente bis
       /// </summary>
       public int DokumenteBis
       {
           get { return dokumenteBis; }
           set { dokumenteBis = value; }
       }

       private int dokumenteVon = -1;
       /// <summary>
       /// Anzahl Dokumente von
       /// </summary>
       public int DokumenteVon
       {
           get { return dokumenteVon; }
           set { dokumenteVon = value; }
       }

       private string hinweis = String.Empty;
       /// <summary>
       /// Hinweisfeld
       /// </summary>
       public string Hinweis
       {
           get { return hinweis; }
           set { hinweis = value; }
       }

       #endregion
    }
}
