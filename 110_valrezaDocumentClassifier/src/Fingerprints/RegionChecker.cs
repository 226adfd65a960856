using valreza.DocumentClassifier.Fingerprints.Profile;
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.Fingerprints
{
    /// <summary>
    /// Relates the other features of a page to one reference feature. Features, Vectors,
    /// XAlignments and YAlignments are parallel lists, so index i in each refers to the same
    /// non-reference feature.
    /// </summary>
    public class RegionChecker
    {
        /// <summary>
        /// Liste der x-koordinaten-Lagen der Merkmale.
        /// </summary>
        List<Boolean> xAlignments;
        /// <summary>
        /// Liste der y-koordinatenLagen der Merkmale.
        /// </summary>
        List<Boolean> yAlignments;
        /// <summary>
        /// Das Referenzmerkmal, welches man testen möchte.
        /// </summary>
        IBayesFeature referenceFeature;
        /// <summary>
        /// Die anderen Merkmale (ohne das Referenzmerkmal).
        /// </summary>
        List<IBayesFeature> feautres;
        /// <summary>
        /// Die Vektoren der Merkmale.
        /// </summary>
        List<FeatureVector> vectors;

        public List<Boolean> XAlignments
        {
            get
            {
                return xAlignments;
            }
            set
            {
                xAlignments = value;
            }
        }
        public List<Boolean> YAlignments
        {
            get
            {
                return yAlignments;
            }
            set
            {
                yAlignments = value;
            }
        }
        public IBayesFeature ReferenceFeature
        {
            get
            {
                return referenceFeature;
            }
            set
            {
                referenceFeature = value;
            }
        }
        public List<IBayesFeature> Features
        {
            get
            {
                return feautres;
            }
            set
            {
                feautres = value;
            }
        }
        public List<FeatureVector> Vectors
        {
            get
            {
                return vectors;
            }
            set
            {
                vectors = value;
            }
        }
        /// <summary>
        /// Erstellt einen neuen Bereichschecker.
        /// </summary>
        /// <param name="features">Die zu prüfenden Merkmale. Der erste Teil ist das Referenzmerkmal (Reihenfolge wichtig).</param>
        /// <param name="middle">Gibt an, ob die Vektoren vom Mittelpunkt der Merkmale aus berechnet werden.</param>
        /// <param name="tolerance">Die Toleranz in welcher der Parameter noch als korrekt angesehen wird.</param>
        public RegionChecker(List<IBayesFeature> features, Boolean middle, int tolerance)
        {
            // All four lists are filled in the same order, which keeps each index aligned with the
            // feature at that index in Features.
            feautres = new List<IBayesFeature>();
            vectors = new List<FeatureVector>();
            // The first element is the reference and gets no vector of its own. An empty input
            // leaves ReferenceFeature null and every list empty. A single input gives a reference
            // with no vectors.
            Boolean first = true;
            foreach (IBayesFeature f in features)
            {
                if (first)
                {
                    referenceFeature = f;
                    first = false;
                }
                else
                {
                    feautres.Add(f);
                    // Each vector runs from the reference region to this feature's region, so the
                    // reference has to be set before any other feature is handled.
                    vectors.Add(new FeatureVector(referenceFeature.Region, f.Region, middle));
                }
            }
            // The tolerance is set on every vector before the alignment flags are read below. Any
            // dependence of XAlignment or YAlignment on the tolerance therefore sees the final
            // value.
            foreach (FeatureVector vector in vectors)
            {
                vector.Tolerance = tolerance;
            }
            xAlignments = new List<bool>();
            yAlignments = new List<bool>();

            // One flag is stored per vector. A page with 4 features gives 3 vectors and 3 entries
            // in each alignment list.
            foreach (FeatureVector vector in vectors)
            {
                if (vector.XAlignment) xAlignments.Add(true); else xAlignments.Add(false);
                if (vector.YAlignment) yAlignments.Add(true); else yAlignments.Add(false);
            }

        }
    }
}
