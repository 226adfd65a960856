#region using-Anweisungen

using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using System.Drawing;

#endregion

namespace valreza.DocumentClassifier.Doctypes.Custom
{
    /// <summary>
    /// Produces a feature that marks whether a page is a document's first page. Instances are
    /// created only through getInstance.
    /// </summary>
    [Serializable]
    public class FirstPageFeature : ClassificationBase, IBayesFeatureExtractor
    {
        #region fields
        private System.Collections.Generic.List<valreza.DocumentClassifier.IBayesFeature> currentFeatures;

        private bool useSIngleWord;
        private bool normalize;
        private bool useRegion;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Privater Konstruktor.
        /// </summary>
        private FirstPageFeature()
        {
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Erstellt eine neue Instanz.
        /// </summary>
        /// <returns></returns>
        public static FirstPageFeature getInstance()
        {
            // Every call returns a new instance. The static instance field is never assigned here.
            return new FirstPageFeature();
        }
        #endregion

        #region IBayesFeatureExtractor-Elemente
        /// <summary>
        /// Gibt die aktuellen Features zurück.
        /// </summary>
        public List<IBayesFeature> CurrentFeatures
        {
            get
            {
                return currentFeatures;
            }
            set
            {
                currentFeatures = value;
            }
        }

        /// <summary>
        /// Extrahiert die Merkmale aus dem zu untersuchendem Dokument.
        /// </summary>
        /// <param name="document">Das zu untersuchende Dokument.</param>
        /// <param name="learn">Gibt an, ob wir uns im Lernmodus befinden?</param>
        public List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, Boolean learn)
        {
            BayesFeature f = null;
            // Only multi-page documents get a feature. Page 1 is tagged True and every later page
            // is tagged False.
            if (document.Page == 1 && PageCount > 1)
            {
                f = new BayesFeature(document.Page, "FirstPageFeature:True");
            }
            else if (PageCount > 1)
            {
                f = new BayesFeature(document.Page, "FirstPageFeature:False");
            }
            // When PageCount is 1 or less, the result is null rather than an empty list, so
            // callers must check for null.
            if (f != null)
            {
                return new System.Collections.Generic.List<IBayesFeature>() { f };
            }
            return null;
        }

        /// <summary>
        /// Löscht die Merkmale.
        /// </summary>
        public void Clear()
        {
            // After this call CurrentFeatures returns null until it is assigned again.
            currentFeatures = null;
        }
        /// <summary>
        /// Shows the Region with the given color in the Image.
        /// </summary>
        /// <param name="viewer">the Image.</param>
        /// <param name="singlePage">Die Seite.</param>
        /// <param name="color">With what color?</param>
        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage, Color color)
        {
        }
        /// <summary>
        /// Gibt an, ob ein einzelnes Wort als Ergebnis geliefert werden soll?
        /// </summary>
        public bool UseSingleWord
        {
            get
            {
                return useSIngleWord;
            }
            set
            {
                useSIngleWord = value;
            }
        }
        /// <summary>
        /// Gibt an, ob normalisiert werden soll?
        /// </summary>
        public bool Normalize
        {
            get
            {
                return normalize;
            }
            set
            {
                normalize = value;
            }
        }
        /// <summary>
        /// Gibt an, ob der Bereich berücksichtigt werden soll.
        /// </summary>
        public bool ExtractRegion
        {
            get
            {
                return useRegion;
            }
            set
            {
                useRegion = value;
            }
        }
        #endregion

        #region fuer die singleton-Klasse benoetigt
        private static volatile FirstPageFeature instance = null;
        private static object m_lock = new object();
        #endregion
    }
}
