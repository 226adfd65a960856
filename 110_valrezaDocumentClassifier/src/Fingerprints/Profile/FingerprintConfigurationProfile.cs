#region using-Anweisungen

using System;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.DocumentClassifier.Fingerprints.Profile;

#endregion

namespace valreza.DocumentClassifier.Fingerprints.Profile
{
    /// <summary>
    /// Klasse für die Konfiguration zum ExtractWithClassification.
    /// </summary>
    [Serializable]
    public class FingerprintConfigurationProfile
    {
        #region fields
        /// <summary>
        /// Defaults for a new profile. Clone copies every one of these values, so a new setting
        /// must also be added there.
        /// </summary>
        private string inputDir;
        private string inputDirTraining;
        private Boolean useSubfolders = false;
        /// <summary>
        /// Percentage value. The default of 70 means 70 percent agreement.
        /// </summary>
        private int matchingThreshold = 70;
        private int featureCountThreshold = 15;
        private int minimumMatched = 3;
        private SearchMethodMain useSearchMethode = SearchMethodMain.GetBestValid;
        private long minCountForGood = 10;
        private int refreshFeatureListThreshold = 100;
        /// <summary>
        /// MinPercent (30) and MinPercentAfterCount (40) are separate settings. Their use lies
        /// outside this class.
        /// </summary>
        private int minPercent = 30;
        private int minPercentAfterCount = 40;
        private int minFeatures = 6;
        private Boolean useSubFingerprints = false;
        private int subFingerprintsMatchingThreshold = 80;
        private SearchMethodSub useSearchMethodSub = SearchMethodSub.GetBestValid;
        private int tolerance = 5;
        /// <summary>
        /// XAlignments and YAlignments are distinct from checkXAlignments and checkYAlignments. The
        /// LFP_* properties only touch the check fields.
        /// </summary>
        private Boolean xAlignments = true;
        private Boolean yAlignments = true;
		private Boolean middle = false;
        private Boolean checkXAlignments = true;
        private Boolean checkYAlignments = true;
        /// <summary>
        /// Separate from the tolerance above. Both count pixels at 300 dpi, so a value of 5 at 150
        /// dpi covers about 2.5 real pixels.
        /// </summary>
        private int lfp_tolerance = 5;
        /// <summary>
        /// Percentage limits are doubles, while the matching count limits are ints. For example, 40
        /// percent of 10 alignments equals 4, the same as the default count limit.
        /// </summary>
        private double maxMissedAlignmentPercent = 40;
        private int maxMisseAlignments = 4;
        private Boolean useMaxMissedAlignments = true;
        private double maxDistanze = 5;
        private double maxMissedVectorPercent = 30;
        private int maxMissedVectors = 3;
		private Boolean lfp_middle = false;
        private Boolean useMaxMissedVectors = true;
        private Boolean learning_allFoundAlwaysCorrect = true;
        private int learning_minCountFields = 3;
        private int learning_MinCount = 1;
        private double learning_MaxDistanceFault = 500;
        /// <summary>
        /// The default makes learning check each region on its own.
        /// </summary>
        private KeywordRegions.RegionCheckMethod learning_CheckMethod = KeywordRegions.RegionCheckMethod.CheckAllSeparately;
        private Boolean learning_Middle = false;
        #endregion

        #region enums

        public enum SearchMethodMain
        {
            GetBestValid,
            GetFirstValid
        }
        public enum SearchMethodSub
        {
            GetBestValid,
            GetFirstValid
        }

        #endregion
        #region properties

        /// <summary>
        /// Gibt das Eingabeverzeichniss zurück.
        /// </summary>
        public string InputDir
        {
            get
            {
                return this.inputDir;
            }
            set
            {
                this.inputDir = value;
            }
        }
        /// <summary>
        /// Gibt das Trainingsverzeichniss zurück.
        /// </summary>
        public string InputDirTraining
        {
            get
            {
                return this.inputDirTraining;
            }
            set
            {
                this.inputDirTraining = value;
            }
        }
        /// <summary>
        /// Gibt an ob die Unterverzeichnisse des Eingabeverzeichniss mit genutzt werden.
        /// </summary>
        public Boolean UseSubfolders
        {
            get
            {
                return this.useSubfolders;
            }
            set
            {
                this.useSubfolders = value;
            }
        }
        /// <summary>
        /// Übereinstimmungsschwellwert der zur Klasse gehört. Gibt die Pronzentuale Überreinstimmung an, die man haben möchte. 
        /// </summary>
        public int MatchingThreshold
        {
            get
            {
                return this.matchingThreshold;
            }
            set
            {
                this.matchingThreshold = value;
            }
        }
        /// <summary>
        /// Schwellwert für die Merkmalsanzahl: Gibt die Anzahl an, die die Merkmale eines Dokumentes mindestens enthalten müssen, 
        /// damit das Dokument-Typ-Erkennung stattfindet.
        /// </summary>
        public int FeatureCountThreshold
        {
            get
            {
                return this.featureCountThreshold;
            }
            set
            {
                this.featureCountThreshold = value;
            }
        }
        /// <summary>
        /// Gibt die Mindestanzahl von Dokumenten an, die eine Klasse haben muss, um zur Klassifikation genutzt zu werden.
        /// Findet nur Anwendung beim Klassifizieren und beim Test, aber nicht beim Lernen.
        /// </summary>
        public int MinimumMatched
        {
            get
            {
                return this.minimumMatched;
            }
            set
            {
                this.minimumMatched = value;
            }
        }
        /// <summary>
        /// Gibt an, welche Suchmethode benutzt werden soll.
        /// Es gibt GetBestValid, bei der anhand der besten Übereinstimmung verfahren wird, sowie GetFirstValid, 
        /// wobei es freigestellt wird, ob man weitersucht oder nicht. (bei GetFirstValid geht die Berechung schneller.)
        /// </summary>
        public SearchMethodMain UseSearchMethod
        {
            get
            {
                return this.useSearchMethode;
            }
            set
            {
                this.useSearchMethode = value;
            }
        }
        /// <summary>
        /// Gibt die Anzahl des Gefundenen an, um abzubrechen oder eben gut genug zu sein.
        /// Es macht nur Sinn, wenn man als Such-Methode GetFirstValid wählt.
        /// </summary>
        public Int64 MinCountForGood
        {
            get
            {
                return this.minCountForGood;
            }
            set
            {
                this.minCountForGood = value;
            }
        }
        /// <summary>
        /// Gibt die Anzahl an, nach welcher die wichtigen Merkmale aktualisiert werden sollen.
        /// </summary>
        public int RefreshFeatureListThreshold
        {
            get
            {
                return this.refreshFeatureListThreshold;
            }
            set
            {
                this.refreshFeatureListThreshold = value;
            }
        }
        /// <summary>
        /// Gibt den zu erreichenden Prozentsatz an.
        /// </summary>
        public int MinPercent
        {
            get
            {
                return this.minPercent;
            }
            set
            {
                this.minPercent = value;
            }
        }
        /// <summary>
        /// Gibt die Anzahl an, ab der der nachfolgende Prozentsatz angewandt werden soll.
        /// Ist sehr nützlich, möchte man z.B. keinen kleinen Prozentsatz, falls wenige Merkmale gefunden werden.
        /// </summary>
        public int MinPercentAfterCount
        {
            get
            {
                return this.minPercentAfterCount;
            }
            set
            {
                this.minPercentAfterCount = value;
            }
        }
        /// <summary>
        /// Gibt die Minimalanzahl von Merkmalen an, die ein Dokumnent haben muss, um genutzt zu werden.
        /// </summary>
        public int MinFeatures
        {
            get
            {
                return this.minFeatures;
            }
            set
            {
                this.minFeatures = value;
            }
        }
//sub
        /// <summary>
        /// Gibt an, ob die Subfingerprints genutzt werden sollen.
        /// </summary>
        public Boolean UseSubFingerprints
        {
            get
            {
                return this.useSubFingerprints;
            }
            set
            {
                this.useSubFingerprints = value;
            }
        }
        /// <summary>
        /// Gibt den Übereinstimmungsschwellenwert für die Subfingerprints an.
        /// </summary>
        public int SubFingerprintMatchingThreshold
        {
            get
            {
                return this.subFingerprintsMatchingThreshold;
            }
            set
            {
                this.subFingerprintsMatchingThreshold = value;
            }
        }
        /// <summary>
        /// Gibt an, welche Suchmmethode bei dem Subfingerprints benutzt werden soll.
        /// Es besteht die Methode entweder den letztendlich besten zu nehmen (wegen der Sichausrichtung nützlich) 
        /// oder erst den guten zu nehmen. Ist der gute Kleiner braucht das deutlich länger.
        /// </summary>
        public SearchMethodSub UseSearchMethodSub
        {
            get
            {
                return this.useSearchMethodSub;
            }
            set
            {
                this.useSearchMethodSub = value;
            }
        }
        //sub
        /// <summary>
        /// Gibt die Toleranz in Pixel an, welche Fingerprints bzw. Merkmale man addition noch als gültig ansieht.
        /// 1 Pixel soll hier das Pixel bei einer Auflösung von 300 dpi sein.
        /// </summary>
        public int Tolerance
        {
            get
            {
                return this.tolerance;
            }
            set
            {
                this.tolerance = value;
            }
        }
        /// <summary>
        /// Gibt an, ob die X/Y-Koordinaten der einzelnen Merkmale benutzt werden sollen. Richtet sich an den Zentrum der Merkmale.
        /// </summary>
        public Boolean XAlignments
        {
            get
            {
                return this.xAlignments;
            }
            set
            {
                this.xAlignments = value;
            }
        }
        /// <summary>
        /// Gibt an, ob die X/Y-Koordinaten der einzelnen Merkmale benutzt werden sollen. Richtet sich an den Zentrum der Merkmale.
        /// </summary>
        public Boolean YAlignments
        {
            get
            {
                return this.yAlignments;
            }
            set
            {
                this.yAlignments = value;
            }
        }
        /// <summary>
        /// Gibt an, ob der Ausrichtungspunkt die Mitte der Merkmale ist, oder soll sich am oberen linken Rand orientieren?
        /// </summary>
        public Boolean Middle
        {
            get
            {
                return this.middle;
            }
            set
            {
                this.middle = value;
            }
        }
        //lfp--
        /// <summary>
        /// Gibt an, ob X Ausrichtung geprüft wird.
        /// </summary>
        public Boolean LFP_CheckXAlignments
        {
            // Backs the X half of LFP_CheckAllAlignments.
            get { return this.checkXAlignments; }
            set { this.checkXAlignments = value; }
        }
        /// <summary>
        /// Gibt an, ob Y Ausrichtung geprüft wird.
        /// </summary>
        public Boolean LFP_CheckYAlignments
        {
            get { return this.checkYAlignments; }
            set { this.checkYAlignments = value; }
        }
        /// <summary>
        /// Gibt bzw. setzt an, ob die X/Y-Ausrichtung geprüft werden.
        /// </summary>
        public Boolean LFP_CheckAllAlignments
        {
            // This is true only when both the X and Y checks are enabled. If just one is on, it
            // reads false.
            get
            {
                if (this.checkXAlignments == true && this.checkYAlignments == true)
                    return true;
                else
                    return false;
            }
            // Setting this overwrites both flags, so a mixed X/Y setting is lost.
            set
            {
                this.checkXAlignments = value;
                this.checkYAlignments = value;
            }
        }
        /// <summary>
        /// Gibt die Toleranz für die Fingerprints an. Also wieviel Abweichung erlaubt ist. 1 = 1 pixel bei 300 dpi.
        /// </summary>
        public int LFP_Tolerance
        {
            get { return this.lfp_tolerance; }
            set { this.lfp_tolerance = value; }
        }
        /// <summary>
        /// Gibt den Prozentsatz der fehlenden Ausrichtungen an, um abzubrechen.
        /// </summary>
        public double LFP_MaxMissedAlignmentPercent
        {
            // Stored as a percentage, so 40 means 40 percent and not 0.4.
            get { return this.maxMissedAlignmentPercent; }
            set { this.maxMissedAlignmentPercent = value; }
        }
        /// <summary>
        /// Gibt die maximale Anzahl der fehlenden Ausrichtungen an.
        /// </summary>
        public int LFP_MaxMissedAlignments
        {
            get { return this.maxMisseAlignments; }
            set { this.maxMisseAlignments = value; }
        }
        /// <summary>
        /// Gibt an, ob die Anzahl der fehlenden Ausrichtungen genutzt werden soll.
        /// </summary>
        public Boolean LFP_UseMaxMissedAlignments
        {
            // Chooses whether the count limit applies instead of the percentage limit.
            get { return this.useMaxMissedAlignments; }
            set { this.useMaxMissedAlignments = value; }
        }
        
        /// <summary>
        /// Gibt den Abstand in dem die Vektoren nocht bestehen angesehen werden können.
        /// </summary>
        public double LFP_MaxDistanze
        {
            get { return this.maxDistanze; }
            set { this.maxDistanze = value; }
        }
        /// <summary>
        /// Gibt den maximal zulässigen Prozentsatz der fehlenden Vektoren an.
        /// </summary>
        public double LFP_MaxMissedVectorPercent
        {
            get { return this.maxMissedVectorPercent; }
            set { this.maxMissedVectorPercent = value; }
        }
        /// <summary>
        /// Gibt die maximal zulässlige Anzahl an fehlenden Vektoren an.
        /// </summary>
        public int LFP_MaxMissedVectors
        {
            get { return this.maxMissedVectors; }
            set { this.maxMissedVectors = value; }
        }
        /// <summary>
        /// Gibt an ob die Vektoren Vektoren mit dem Mittelpunkt berechnet werden.
        /// </summary>
        public Boolean LFP_Middle
        {
            get { return this.lfp_middle; }
            set { this.lfp_middle = value; }
        }
        
        /// <summary>
        /// Gibt an, ob die Anzahl der fehlenden Vektoren in Prozent angegeben werden soll.
        /// </summary>
        public Boolean LFP_UseMaxMissedVectors
        {
            // Chooses whether the count limit for vectors applies instead of the percentage limit.
            get { return this.useMaxMissedVectors; }
            set { this.useMaxMissedVectors = value; }
        }
        //lfp--
//KeywordRegion
        /// <summary>
        /// Gibt an, ob Regions automatisch als richtig eingestuft werden sollen, wenn man die gesucht Anzahl findet.
        /// </summary>
        public Boolean Learning_allFoundAlwaysCorrect
        {
            get { return this.learning_allFoundAlwaysCorrect; }
            set { this.learning_allFoundAlwaysCorrect = value; }
        }
        /// <summary>
        /// Wieviele Felder/ Bereiche mindestens da sein müssen.
        /// </summary>
        public int Learning_minCountFields
        {
            get { return this.learning_minCountFields; }
            set { this.learning_minCountFields = value; }
        }
        /// <summary>
        /// Wieviele Merkmale von allen müssen da sein, die richtig sind.
        /// </summary>
        public int Learning_MinCount
        {
            get { return this.learning_MinCount; }
            set { this.learning_MinCount = value; }
        }
        /// <summary>
        /// Wie weit Felder seien dürfen, um gelernt zu werden.
        /// </summary>
        public double Learning_MaxDistanceFault
        {
            get { return this.learning_MaxDistanceFault; }
            set { this.learning_MaxDistanceFault = value; }
        }
        /// <summary>
        /// Gibt die Methode an, wie man die Bereiche/ Felder testet.
        /// </summary>
        public KeywordRegions.RegionCheckMethod Learning_CheckMethod
        {
            get { return this.learning_CheckMethod; }
            set { this.learning_CheckMethod = value; }
        }
        /// <summary>
        /// Gibt an, ob man die Bereiche mit der Mitte des Keywords abgleichen soll.
        /// </summary>
        public Boolean Learning_Middle
        {
            get { return this.learning_Middle; }
            set { this.learning_Middle = value; }
        }
        #endregion

        

        /// <summary>
        /// Clont dieses Objekt.
        /// </summary>
        /// <returns>Kopie dieses Objekts</returns>
        public FingerprintConfigurationProfile Clone()
        {
            // Every field is a value type, an enum or an immutable string. The copy therefore
            // shares no mutable state with this instance.
            FingerprintConfigurationProfile kopie = new FingerprintConfigurationProfile();
            // The check flags are copied through their fields. The LFP_Check* lines below assign
            // the same values again through the properties.
            kopie.checkXAlignments = this.checkXAlignments;
            kopie.checkYAlignments = this.checkYAlignments;
            kopie.FeatureCountThreshold = this.FeatureCountThreshold;
            kopie.InputDir = this.InputDir;
            kopie.InputDirTraining = this.InputDirTraining;
            kopie.Learning_allFoundAlwaysCorrect = this.Learning_allFoundAlwaysCorrect;
            kopie.Learning_CheckMethod = this.Learning_CheckMethod;
            kopie.Learning_MaxDistanceFault = this.Learning_MaxDistanceFault;
            kopie.Learning_Middle = this.Learning_Middle;
            kopie.Learning_MinCount = this.Learning_MinCount;
            kopie.Learning_minCountFields = this.Learning_minCountFields;
            kopie.LFP_CheckXAlignments = this.LFP_CheckXAlignments;
            kopie.LFP_CheckYAlignments = this.LFP_CheckYAlignments;
            kopie.LFP_MaxDistanze = this.LFP_MaxDistanze;
            kopie.LFP_MaxMissedAlignmentPercent = this.LFP_MaxMissedAlignmentPercent;
            kopie.LFP_MaxMissedAlignments = this.LFP_MaxMissedAlignments;
            kopie.LFP_MaxMissedVectorPercent = this.LFP_MaxMissedVectorPercent;
            kopie.LFP_MaxMissedVectors = this.LFP_MaxMissedVectors;
            kopie.LFP_Middle = this.LFP_Middle;
            kopie.LFP_Tolerance = this.LFP_Tolerance;
            kopie.LFP_UseMaxMissedAlignments = this.LFP_UseMaxMissedAlignments;
            kopie.LFP_UseMaxMissedVectors = this.LFP_UseMaxMissedVectors;
            kopie.MatchingThreshold = this.MatchingThreshold;
            kopie.Middle = this.Middle;
            kopie.MinCountForGood = this.MinCountForGood;
            kopie.MinFeatures = this.MinFeatures;
            kopie.MinimumMatched = this.MinimumMatched;
            kopie.MinPercent = this.MinPercent;
            kopie.MinPercentAfterCount = this.MinPercentAfterCount;
            kopie.RefreshFeatureListThreshold = this.RefreshFeatureListThreshold;
            kopie.SubFingerprintMatchingThreshold = this.SubFingerprintMatchingThreshold;
            kopie.Tolerance = this.Tolerance;
            kopie.UseSearchMethod = this.UseSearchMethod;
            kopie.UseSearchMethodSub = this.UseSearchMethodSub;
            kopie.UseSubFingerprints = this.UseSubFingerprints;
            kopie.UseSubfolders = this.UseSubfolders;
            kopie.XAlignments = this.XAlignments;
            kopie.YAlignments = this.YAlignments;
            
            return kopie;
        }

        
    }
}
