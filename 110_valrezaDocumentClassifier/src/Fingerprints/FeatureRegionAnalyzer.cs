/*
 * Compares the layout of two fingerprints by pairing features that carry the same text and
 * measuring how their positions differ. Each constructor gets two feature lists; the first reads
 * them from XML, or builds and stores them when none can be read. It then extracts the texts and
 * keeps those found in both lists, in the first list's order, taking the first feature with each
 * text from each side. Both common lists go to a RegionChecker, and the two checkers' vectors are
 * subtracted index by index into difference vectors. The query methods read only this
 * constructor-built state: they total, average or count the differences against maximumDistance,
 * or compare the checkers' alignment flags position by position.
 */
using valreza.DocumentClassifier.Fingerprints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.DocumentClassifier.Fingerprints
{
  public class FeatureRegionAnalyzer
  {
    #region Properties
    private RegionChecker checker1;
    public RegionChecker Checker1
    {
      get { return checker1; }
      set { checker1 = value; }
    }

    private RegionChecker checker2;
    public RegionChecker Checker2
    {
      get { return checker2; }
      set { checker2 = value; }
    }

    private string file1;
    public string File1
    {
      get { return file1; }
      set { file1 = value; }
    }

    private string file2;
    public string File2
    {
      get { return file2; }
      set { file2 = value; }
    }

    private List<string> features1;
    public List<string> Features1
    {
      get { return features1; }
      set { features1 = value; }
    }

    private List<string> features2;
    public List<string> Features2
    {
      get { return features2; }
      set { features2 = value; }
    }

    /// <summary>
    /// Texts from the first list that also occur in the second, in first-list order; a text
    /// repeated in the first list appears here once per repeat.
    /// </summary>
    private List<string> gemeinsame;
    public List<string> Gemeinsame
    {
      get { return gemeinsame; }
      set { gemeinsame = value; }
    }

    private List<IBayesFeature> bayesFeatures1;
    public List<IBayesFeature> BayesFeatures1
    {
      get { return bayesFeatures1; }
      set { bayesFeatures1 = value; }
    }

    private List<IBayesFeature> bayesFeatures2;
    public List<IBayesFeature> BayesFeatures2
    {
      get { return bayesFeatures2; }
      set { bayesFeatures2 = value; }
    }



    /// <summary>
    /// Paired by index with gemeinsagemBayesFeatures2: entry i of both lists carries the same text,
    /// which the constructor checks before building the checkers.
    /// </summary>
    private List<IBayesFeature> gemeinsagemBayesFeatures1;
    public List<IBayesFeature> GemeinsagemBayesFeatures1
    {
      get { return gemeinsagemBayesFeatures1; }
      set { gemeinsagemBayesFeatures1 = value; }
    }

    private List<IBayesFeature> gemeinsagemBayesFeatures2;
    public List<IBayesFeature> GemeinsagemBayesFeatures2
    {
      get { return gemeinsagemBayesFeatures2; }
      set { gemeinsagemBayesFeatures2 = value; }
    }

    /// <summary>
    /// Entry i is checker1.Vectors[i] minus checker2.Vectors[i]; the list stays empty when the
    /// checkers produce no vectors.
    /// </summary>
    private List<FeatureVector> differenceVectors;
    public List<FeatureVector> DifferenceVectors
    {
      get { return differenceVectors; }
      set { differenceVectors = value; }
    }

    /// <summary>
    /// Default limit used by the parameterless VektorsOverDistance and AllVectorsCorrect overloads.
    /// </summary>
    private double maximumDistance;
    public double MaximumDistance
    {
      get { return maximumDistance; }
      set { maximumDistance = value; }
    }
    #endregion

    #region Construction

    public FeatureRegionAnalyzer(string xmlFile1, string xmlFile2, bool middle, int tolerance, double maximumDistance)
    {
      // initialization
      { 
        this.file1 = xmlFile1;
        this.file2 = xmlFile2;
        this.features1 = new List<string>();
        this.features2 = new List<string>();
        this.gemeinsame = new List<string>();
        this.gemeinsagemBayesFeatures1 = new List<IBayesFeature>();
        this.gemeinsagemBayesFeatures2 = new List<IBayesFeature>();
        this.differenceVectors = new List<FeatureVector>();
        this.maximumDistance = maximumDistance;
      }
      //deserialisation of the features
      {
        // A null result from DeserializeFeatures means no stored features were read; the features
        // are then built from the same path and written back, so a later construction can
        // deserialize them directly.
        this.bayesFeatures1 = FeatureCreator.DeserializeFeatures(xmlFile1); //deserialise features
        this.bayesFeatures2 = FeatureCreator.DeserializeFeatures(xmlFile2); //deserialise features
        if (this.bayesFeatures1 == null) //Falls features noch kein xml vorhanden ist
        {
          this.bayesFeatures1 = FeatureCreator.CreateFeaturesForFingerprint(xmlFile1); //create features
          FeatureCreator.SerializeFeatures(xmlFile1, this.bayesFeatures1); //serialize features
        }
        if (this.bayesFeatures2 == null)
        {
          this.bayesFeatures2 = FeatureCreator.CreateFeaturesForFingerprint(xmlFile2); //create features
          FeatureCreator.SerializeFeatures(xmlFile2, this.bayesFeatures2); //serialize features
        }
      }
      //create a list of only the text of the features of each file based on the existing features
      {
        foreach (IBayesFeature item in bayesFeatures1)
        {
          features1.Add(item.Text);
        }
        foreach (IBayesFeature item in bayesFeatures2)
        {
          features2.Add(item.Text);
        }
      }
      //find similar features
      {
        // Contains scans features2 linearly, so this step costs about features1.Count ×
        // features2.Count string comparisons.
        foreach (string item in features1)
        {
          if (features2.Contains(item))
            gemeinsame.Add(item);
        }
      }
      //construct similar  features
      {
        // Only the first feature with each common text is taken from each list. Example: texts
        // [A,B,A] and [B,A] give gemeinsame [A,B,A], so both common lists get three entries, and
        // the repeated A points to the same first A feature each time.
        foreach (string common in gemeinsame)// Gemeinsame Features in die beiden Featurelisten hinzufügen.
        {
          foreach (IBayesFeature feature in bayesFeatures1)
          {
            if (feature.Text == common)
            {
              this.gemeinsagemBayesFeatures1.Add(feature);
              break;
            }
          }
          foreach (IBayesFeature feature in bayesFeatures2)
          {
            if (feature.Text == common)
            {
              this.gemeinsagemBayesFeatures2.Add(feature);
              break;
            }
          }
        }
      }

      {
        //Ordnung erstellen, Lengthen vergleichen, falls verschieden Exception.
        if (this.gemeinsagemBayesFeatures1.Count != this.gemeinsagemBayesFeatures2.Count)
          throw new Exception("Fehler beim bauen des FeatureRegionAnalyzer");
        // RegionChecker output is later paired by index, so entry i on both sides must carry the
        // same text; a mismatch in count or order throws instead of producing meaningless
        // differences.
        for (int i = 0; i < this.gemeinsagemBayesFeatures2.Count; i++)
        {
          if (this.gemeinsagemBayesFeatures1[i].Text != this.gemeinsagemBayesFeatures2[i].Text)
            throw new Exception("Reihenfolder der Features falsch");
        }
      }
      {
        // The RegionCheckers receive only the common features, matched by index.
        this.checker1 = new RegionChecker(gemeinsagemBayesFeatures1, middle, tolerance);
        this.checker2 = new RegionChecker(gemeinsagemBayesFeatures2, middle, tolerance);

        // The checkers' vectors are subtracted position by position, so both must produce the same
        // number of them, otherwise construction throws.
        if (this.checker1.Vectors.Count != this.checker2.Vectors.Count)
          throw new Exception("Anzahl Vektoren fehlerhaft");
        for (int i = 0; i < checker1.Vectors.Count; i++)
        {
          // Example: vectors (10,5) and (7,1) give a difference vector (3,4) with Length 5.
          differenceVectors.Add(new FeatureVector(checker1.Vectors[i], checker2.Vectors[i]));
        }
      }






    }

    /// <summary>
    /// Runs the same pipeline as the file-based constructor on lists supplied directly, so nothing
    /// is read or written and File1 and File2 keep their default null.
    /// </summary>
    public FeatureRegionAnalyzer(List<IBayesFeature> bayesFeatures1, List<IBayesFeature> bayesFeatures2, bool middle, int tolerance, double maximumDistance)
    {

      // initialization
      {
        this.features1 = new List<string>();
        this.features2 = new List<string>();
        this.gemeinsame = new List<string>();
        this.gemeinsagemBayesFeatures1 = new List<IBayesFeature>();
        this.gemeinsagemBayesFeatures2 = new List<IBayesFeature>();
        this.differenceVectors = new List<FeatureVector>();
        this.bayesFeatures1 = bayesFeatures1;
        this.bayesFeatures2 = bayesFeatures2;
        this.maximumDistance = maximumDistance;

      }
    

      //create a list of only the text of the features of each file based on the existing features
      {
        foreach (IBayesFeature item in bayesFeatures1)
        {
          features1.Add(item.Text);
        }
        foreach (IBayesFeature item in bayesFeatures2)
        {
          features2.Add(item.Text);
        }
      }
      //find similar features
      {
        foreach (string item in features1)
        {
          if (features2.Contains(item))
            gemeinsame.Add(item);
        }
      }
      //construct similar  features
      {
        foreach (string common in gemeinsame)// Gemeinsame Features in die beiden Featurelisten hinzufügen.
        {
          foreach (IBayesFeature feature in bayesFeatures1)
          {
            if (feature.Text == common)
            {
              this.gemeinsagemBayesFeatures1.Add(feature);
              break;
            }
          }
          foreach (IBayesFeature feature in bayesFeatures2)
          {
            if (feature.Text == common)
            {
              this.gemeinsagemBayesFeatures2.Add(feature);
              break;
            }
          }
        }
      }

      {
        //Order construction, Lengthen comparison, If different Exception.
        if (this.gemeinsagemBayesFeatures1.Count != this.gemeinsagemBayesFeatures2.Count)
          throw new Exception("Fehler beim bauen des FeatureRegionAnalyzer");
        for (int i = 0; i < this.gemeinsagemBayesFeatures2.Count; i++)
        {
          if (this.gemeinsagemBayesFeatures1[i].Text != this.gemeinsagemBayesFeatures2[i].Text)
            throw new Exception("Reihenfolder der Features falsch");
        }
      }
      {
        this.checker1 = new RegionChecker(gemeinsagemBayesFeatures1, middle, tolerance);
        this.checker2 = new RegionChecker(gemeinsagemBayesFeatures2, middle, tolerance);

        if (this.checker1.Vectors.Count != this.checker2.Vectors.Count)
          throw new Exception("Anzahl Vektoren fehlerhaft");
        for (int i = 0; i < checker1.Vectors.Count; i++)
        {
          differenceVectors.Add(new FeatureVector(checker1.Vectors[i], checker2.Vectors[i]));
        }
      }






    }
    #endregion

    #region Methods
    //Summe Diff
    public double SumOfDistances()
    {
      // Adds the Length of each difference vector; stays 0.0 when there are none.
      double sum = 0.0;
      foreach (FeatureVector item in this.differenceVectors)
      {
        sum += (double)item.Length;
      }
      return sum;
    }

    public double AverageDistancePerVector()
    {
      double sum = this.SumOfDistances();
      // Example: lengths 5 and 3 give 8 / 2 = 4. With no difference vectors this is 0.0 / 0, which
      // yields NaN rather than an exception.
      sum /= this.differenceVectors.Count;
      return sum;
    }



    /// <summary>
    /// Same average as the overload above, but also hands back the undivided sum, so the caller
    /// gets both values from one summation.
    /// </summary>
    public double AverageDistancePerVector(out double sum)
    {
      double sum1 = this.SumOfDistances();
      sum = sum1;
      sum1 /= this.differenceVectors.Count;
      return sum1;
    }

    public int VektorsOverDistance()
    {
      return this.VektorsOverDistance(maximumDistance);
    }

    /// <summary>
    /// Counts vectors strictly longer than the limit, so a length equal to it passes. Example:
    /// lengths 2, 5 and 7 with limit 5 give 1. The parameter shadows the field, which is why the
    /// parameterless overload passes the field in explicitly.
    /// </summary>
    public int VektorsOverDistance(double maximumDistance)
    {
      int sum = 0;
      foreach (FeatureVector vector in this.differenceVectors)
      {
        if (vector.Length > maximumDistance)
          sum++;
      }
      return sum;
    }

    public bool AllVectorsCorrect()
    {
      return this.AllVectorsCorrect(this.maximumDistance);
    }

    /// <summary>
    /// True only when no difference vector exceeds the limit, so an analyzer with no common
    /// features also returns true.
    /// </summary>
    public bool AllVectorsCorrect(double maximumDistance)
    {
      if (this.VektorsOverDistance(maximumDistance) == 0)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Both axes use the same threshold, and &amp;&amp; skips the Y check once the X check has
    /// failed.
    /// </summary>
    public bool AlignmentsCorrect(int threshold){
      if (this.XAlignmentsCorrect(threshold) && this.YAlignmentsCorrect(threshold))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Threshold 0: a single differing flag on either axis makes this false.
    /// </summary>
    public bool AlignmentsCorrect()
    {
      if (this.XAlignmentsCorrect(0) && this.YAlignmentsCorrect(0))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Counts positions where the two checkers' X alignment flags differ; throws when the flag
    /// lists differ in length.
    /// </summary>
    public int XAlignmentFaults()
    {
      if (this.checker1.XAlignments.Count != this.checker2.XAlignments.Count)
        throw new Exception("Ungleiche Anzahl Features");
      {
        int sum = 0;
        for (int i = 0; i < this.checker1.XAlignments.Count; i++)
        {
          if (this.Checker1.XAlignments[i] != this.Checker2.XAlignments[i])
          {
            sum++;
          }
        }
        return sum;
      }
    }
    /// <summary>
    /// Stops as soon as mismatches exceed the threshold. Example: threshold 1 with flags [T,F,T]
    /// against [T,T,F] finds mismatches at positions 1 and 2 and returns false at the second one.
    /// </summary>
    public bool XAlignmentsCorrect(int threshold)
    {
      if (this.checker1.XAlignments.Count != this.checker2.XAlignments.Count)
        throw new Exception("Ungleiche Anzahl Features");
      {
        int sum = 0;
        for (int i = 0; i < this.checker1.XAlignments.Count; i++)
        {
          if (this.Checker1.XAlignments[i] != this.Checker2.XAlignments[i])
          {
            sum++;
            if (sum > threshold)
              return false;
          }
        }
        return true;
      }
    }

    public bool XAlignmentsCorrect()
    {
      return this.XAlignmentsCorrect(0);
    }

    /// <summary>
    /// Y-axis counterpart of XAlignmentFaults, with the same length check.
    /// </summary>
    public int YAlignmentFaults()
    {
      if (this.checker1.YAlignments.Count != this.checker2.YAlignments.Count)
        throw new Exception("Ungleiche Anzahl Features");
      {
        int sum = 0;
        for (int i = 0; i < this.checker1.YAlignments.Count; i++)
        {
          if (this.Checker1.YAlignments[i] != this.Checker2.YAlignments[i])
          {
            sum++;
          }
        }
        return sum;
      }
    }
    /// <summary>
    /// Y-axis counterpart of XAlignmentsCorrect, with the same early return once mismatches exceed
    /// the threshold.
    /// </summary>
    public bool YAlignmentsCorrect(int threshold)
    {
      if (this.checker1.YAlignments.Count != this.checker2.YAlignments.Count)
        throw new Exception("Ungleiche Anzahl Features");
      {
        int sum = 0;
        for (int i = 0; i < this.checker1.XAlignments.Count; i++)
        {
          if (this.Checker1.YAlignments[i] != this.Checker2.YAlignments[i])
          {
            sum++;
            if (sum > threshold)
              return false;
          }
        }
        return true;
      }
    }

    public bool YAlignmentsCorrect()
    {
      return this.YAlignmentsCorrect(0);
    }
    #endregion
  }
}
