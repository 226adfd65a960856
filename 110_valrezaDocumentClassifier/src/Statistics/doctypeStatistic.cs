using System;
using valreza.CaptureThis.Common;

namespace valreza.DocumentClassifier.Statistics
{
    public class doctypeStatistic
    {
        public string docType;

        /// <summary>
        /// Teilt die erreichten Punkt durch den zu erwarteten Maximalwert um anhand der Featureanzahl einen Fehlerfaktor für die erreichten Punkte zu haben
        /// </summary>
        /// <param name="CountFeatures"></param>
        /// <returns></returns>
        public static double Fehlerfaktor(int CountFeatures)
        {
            // Returns 10^43 times e^CountFeatures; e.g. 2 features give about 7.39e43. Double
            // overflows to infinity above roughly 610 features.
            double factor = 0d;
            factor = Math.Pow(10, 43);
            factor *= Math.Exp(CountFeatures);
            return factor;
        }
        
        //MinPoints
        public double min = double.NaN;

        //MaxPoints
        public double max = double.NaN;

        public double minCorrect = double.NaN;
        public double maxCorrect = double.NaN;
        public double minFalse = double.NaN;
        public double maxFalse = double.NaN;
        public double pointsPerFeature = double.NaN;

        /// <summary>
        /// Number of documents counted for this type.
        /// </summary>
        public int DocumentCount = 0;               //Anzahl für Median erstellen
        public double MedianPoints = double.NaN;     //Kann erst berechnet werden wenn alle Testdaten gesammelt sind -> Keine wirkliche Funktion

        //Statisik
        public int FeatureAllCount = 0;
        public int StatCount = 0;
        public int ppfCount = 0;

        #region Abstand
        //Ähnlich Punkte
        public double maxSpan = double.NaN;
        public double minSpan = double.NaN;
        public double MedianSpan = double.NaN;     //Kann erst berechnet werden wenn alle Testdaten gesammelt sind -> Keine wirkliche Funktion

        public double maxSpanCorrect = double.NaN;
        public double minSpanCorrect = double.NaN;
        public double maxSpanFalse = double.NaN;
        public double minSpanFalse = double.NaN;
        public double MedianSpanCorrect = double.NaN;     //Kann erst berechnet werden wenn alle Testdaten gesammelt sind -> Keine wirkliche Funktion
        public double MedianSpanFalse = double.NaN;     //Kann erst berechnet werden wenn alle Testdaten gesammelt sind -> Keine wirkliche Funktion
        #endregion
        public doctypeStatistic(string Doctype)
        {
            docType = Doctype;
        }
    }

    /// <summary>
    /// One test result for a document: its type, points, feature count, span, median points,
    /// whether the type was right and the document count.
    /// </summary>
    public class TestDataSet
    {
        public string doctype;
        public double points;
        public int countFeatures;
        public double span;
        public double medianPoints;
        public Boolean correct;
        public int documentCount;

        public TestDataSet(string Doctype, double Points, int CountFeatures, double Span, double MedianPoints, Boolean Correct, int DocumentCount)
        {
            doctype = Doctype;
            points = Points;
            countFeatures = CountFeatures;
            span = Span;
            medianPoints = MedianPoints;
            correct = Correct;
            documentCount = DocumentCount;
        }
    }
}
