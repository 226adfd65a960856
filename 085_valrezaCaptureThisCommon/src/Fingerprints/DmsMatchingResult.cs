using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.CaptureThis.Common.Forms;

namespace valreza.CaptureThis.Common.Fingerprints
{
    [Serializable]
    public class DmsMatchingResult : IDmsMatchingResult
    {
        private string _fileName = string.Empty;
        /// <summary>
        /// NaN marks a score that was never computed; check with double.IsNaN, since NaN compares
        /// unequal to everything, itself included.
        /// </summary>
        private double _percentKeywords = Double.NaN;
        private bool _matchAfterScaling = false;
        private Dictionary<string, OcrItem[]> _equalItems = null;
        private double _percentVectors = Double.NaN;
        private double _percentVectorsAfterScaling = Double.NaN;
        private bool _isMatch = false;
        private Dictionary<string, Dictionary<string, List<VectorResult>>> _similarVectors = null;
        private Dictionary<string, Dictionary<string, List<VectorResult>>> _similarVectorsAfterScaling = null;
        private DmsVectorFingerprint _matchingFingerprint = null;
        /// <summary>
        /// NaN until a scaling factor has been calculated.
        /// </summary>
        private double _scalingFactor = Double.NaN;
        /// <summary>
        /// Candidate template pages; starts empty, not null.
        /// </summary>
        private List<int> _pages = new List<int>();
        /// <summary>
        /// Timings start at -1, meaning that step was not measured.
        /// </summary>
        private long _timeMainMatching = -1;
        private long _timeKeywordMatching = -1;
        private long _timeVectorMatching = -1;
        private long _timeScalingCalculation = -1;

        /// <summary>
        /// Dateiname des Fingerprints
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Anteil der passendenden Keywords
        /// </summary>
        public double PercentKeywords
        {
            get { return _percentKeywords; }
            set { _percentKeywords = value; }
        }

        /// <summary>
        /// Gibt an ob eine andere Skalierungsrate einsetzte
        /// </summary>
        public bool MatchAfterScaling
        {
            get { return _matchAfterScaling; }
            set { _matchAfterScaling = value; }
        }

        /// <summary>
        /// Die jeweils gleichen Items
        /// </summary>
        public Dictionary<string, OcrItem[]> EqualItems
        {
            get { return _equalItems; }
            set { _equalItems = value; }
        }

        /// <summary>
        /// Die Menge der passenden Vektoren
        /// </summary>
        public double PercentVectors
        {
            get { return _percentVectors; }
            set { _percentVectors = value; }
        }

        /// <summary>
        /// Die Menge der passenden Vektoren nach der Skalierung
        /// </summary>
        public double PercentVectorsAfterScaling
        {
            get { return _percentVectorsAfterScaling; }
            set { _percentVectorsAfterScaling = value; }
        }

        /// <summary>
        /// Gibt an ob der Fingerprint als vollständige übereinstimmen gelten kann 
        /// </summary>
        public bool IsMatch
        {
            get { return _isMatch; }
            set { _isMatch = value; }
        }

        /// <summary>
        /// Beinhaltet die ähnlichen Vektoren für eine Seite
        /// kann zB dazu genutzt werden, umliegende Texte einer gefundenen Eigenschaft auszulesen
        /// //ListDictionaryCombination [IndexKeyword] [OCR TemplatePage, OCR FingerprintPage]
        /// </summary>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> SimilarVectors
        {
            get { return _similarVectors; }
            set { _similarVectors = value; }
        }

        /// <summary>
        /// Beinhaltet die ähnlichen Vektoren für eine Seite mit Herunter- / Hoch-skalierten Vektoren
        /// </summary>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> SimilarVectorsAfterScaling
        {
            get { return _similarVectorsAfterScaling; }
            set { _similarVectorsAfterScaling = value; }
        }

        /// <summary>
        /// Der gefundene und passende Fingerprint
        /// </summary>
        public DmsVectorFingerprint MatchingFingerprint
        {
            get { return _matchingFingerprint; }
            set { _matchingFingerprint = value; }
        }


        /// <summary>
        /// Read-only view of the same fingerprint through its interface, for callers of
        /// IDmsMatchingResult.
        /// </summary>
        public IDmsVectorFingerprint IMatchingFingerprint
        {
            get { return _matchingFingerprint; }
        }

        
        /// <summary>
        /// Der Skalierungsfaktor (Fingerprint wurde x mal auf diese Vorlage Skaliert)
        /// </summary>
        public double ScalingFactor
        {
            get { return _scalingFactor; }
            set { _scalingFactor = value; }
        }

        /// <summary>
        /// Mögliche Seiten in der Vorlage
        /// </summary>
        public List<int> Pages
        {
            get { return _pages; }
            set { _pages = value; }
        }

        public long TimeMainMatching
        {
            get { return _timeMainMatching; }
            set { _timeMainMatching = value; }
        }

        public long TimeKeywordMatching
        {
            get { return _timeKeywordMatching; }
            set { _timeKeywordMatching = value; }
        }

        public long TimeVectorMatching
        {
            get { return _timeVectorMatching; }
            set { _timeVectorMatching = value; }
        }

        public long TimeScalingCalculation
        {
            get { return _timeScalingCalculation; }
            set { _timeScalingCalculation = value; }
        }
    }
}
