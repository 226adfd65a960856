/*
 * Decides whether one OCR-read document matches one vector fingerprint, and records the scores,
 * groups and per-page geometry in a DmsMatchingResultV2. IsMatch first gathers document items and
 * the keyword percentage. Only when the keywords reach their minimum, or doComplete is set, does
 * it compute vector and relation percentages and reach a verdict by one of the configured rules.
 * Later checks on line groups, column groups, X/Y relation order and minimum vector count can only
 * clear a match, never set one. Last, it derives a scaling factor and shifting constant for each
 * page from the similar vectors lying on that page.
 */
namespace valreza.VectorFingerprints.Services {
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;

  using valreza.AF.Common;
  using valreza.AF.Common.Extensions;
  using valreza.AF.Common.Logging;
  using valreza.AF.Common.PageOcr;
  using valreza.CaptureThis.Common.Fingerprints;
  using valreza.Learning.Domain.Entities.Fingerprints;
  using valreza.Learning.Domain.Entities;

  using Ninject;

  /// <summary>
  /// Holds no per-call state beyond the static logger; each IsMatch call builds its own
  /// DmsMatchingBasics and stopwatches.
  /// </summary>
  public class DmsVectorFingerprintMatchingV4Service : DmsVectorFingerprintMatchingServiceBase, IDmsVectorFingerprintMatchingService {
    [NonSerialized]
    private static readonly ILog _log = LogManager.GetLogger (typeof (DmsVectorFingerprintMatchingV4Service));

    public DmsMatchingResultV2 IsMatch (MultiPageResultReader reader,
                                        IDmsParameters dmsParameterFromProfile,
                                        bool useParamFromFingerprintIfAvailable,
                                        bool doComplete,
                                        DmsVectorFingerprintV2 fingerprint) {
      var sw = new System.Diagnostics.Stopwatch ();

      var service      = IoC_Kernel.Kernel.Instance.Get<DmsVectorFingerprintV2Service> ();
      var matchingbase = new DmsMatchingBasics ();

      // Every threshold and switch read below comes from this resolved dmsParameter, not from
      // dmsParameterFromProfile directly.
      var dmsParameter = GetDmsParameter (dmsParameterFromProfile, useParamFromFingerprintIfAvailable, fingerprint, service);

      // Started after the service lookup and parameter resolution, so TimeMainMatching excludes
      // them.
      sw.Start ();

      var resultV2 = new DmsMatchingResultV2 (fingerprint);
      resultV2.FileName = reader.Filename;

      Dictionary<string, OcrItem[]> resultKeywords = null;
      var                           sw2            = new System.Diagnostics.Stopwatch ();

      Dictionary<string, Dictionary<string, List<VectorResult>>> similarvectors = null;


      // This second stopwatch times only item extraction and goes to debug output, not into the
      // result.
      sw2.Start ();
      var documentitems = matchingbase.GetAllDocumentItems (reader, dmsParameter);
      sw2.Stop ();
      System.Diagnostics.Debug.WriteLine (sw2.ElapsedMilliseconds);
      resultV2.PercentKeywords = matchingbase.PercentEqualKeywords (documentitems, dmsParameter, out resultKeywords, fingerprint, out var timekeywordmatching);

      resultV2.TimeKeywordMatching = timekeywordmatching;
      resultV2.EqualItems          = resultKeywords;

      resultV2.Pages              = new List<int> ();

      // doComplete forces the vector and relation work even when keywords fall short, so the
      // result carries full figures; the keyword failure is reapplied after this block.
      if (resultV2.PercentKeywords >= dmsParameter.MinPercentKeywords | doComplete) {
        // similarvectors stays null when this block is skipped, which later makes
        // ScalingFactorsPerPage and ShiftingConstantsPerPage default.
        matchingbase.PercentEqualVectorsV4 (resultV2.EqualItems, dmsParameter, resultV2, doComplete, fingerprint, out var timevectormatching, out similarvectors);
        resultV2.TimeVectorMatching = timevectormatching;

        matchingbase.GetRelationsV4 (resultKeywords, dmsParameter, resultV2, fingerprint);

        resultV2.XRealtionsOrderCorrect = matchingbase.IsInOrder (fingerprint.XOrder, matchingbase.GetXOrder (resultV2.FoundXRelations));
        resultV2.YRealtionsOrderCorrect = matchingbase.IsInOrder (fingerprint.YOrder, matchingbase.GetYOrder (resultV2.FoundYRelations));

        // Without relation matching the X/Y relation percentages are still computed and stored,
        // but only the vector percentage, unscaled or after scaling, decides.
        if (!dmsParameter.UseRelationMatching) {
          if (resultV2.PercentVectors >= dmsParameter.MinPercentVectors || resultV2.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors) {
            resultV2.IsMatch             = true;
            resultV2.MatchingFingerprint = fingerprint;

            _log.InfoFormat ("DmsVectorFingerprint hat gematcht: {0} PV:{1:0.00} PVS:{2:0.00}", fingerprint.Name, resultV2.PercentVectors, resultV2.PercentVectorsAfterScaling);
          } else {
            resultV2.IsMatch             = false;
            resultV2.MatchingFingerprint = default;

            _log.InfoFormat ("DmsVectorFingerprint hat nicht gematcht: " + fingerprint.Name, this);
          }
        } else {
          // Used only by AverageMatchingRate, which compares the average against
          // MinPercentVectors. For example, vectors 90, X 60 and Y 30 give 60, so a
          // MinPercentVectors of 60 matches even though Y is low.
          double avgPercentEvents               = (resultV2.PercentVectors + resultV2.PercentXRelations + resultV2.PercentYRelations) / 3;
          double avgPercentEventsAfterScaling   = (resultV2.PercentVectorsAfterScaling + resultV2.PercentXRelationsAfterScaling + resultV2.PercentYRelationsAfterScaling) / 3;
          bool   doesMatch                      = false;

          switch (dmsParameter.RelationMatching) {
            case DmsParametersV2.RelationMatchingMethod.Logic_And:
              // && binds tighter than ||, so either all three unscaled values pass or all three
              // scaled values pass; unscaled vectors with scaled relations do not count.
              doesMatch = resultV2.PercentVectors >= dmsParameter.MinPercentVectors && resultV2.PercentXRelations >= dmsParameter.MinPercentXVectors && resultV2.PercentYRelations >= dmsParameter.MinPercentYVectors ||
                          resultV2.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors && resultV2.PercentXRelationsAfterScaling >= dmsParameter.MinPercentXVectors && resultV2.PercentYRelationsAfterScaling >= dmsParameter.MinPercentYVectors;
              break;

            case DmsParametersV2.RelationMatchingMethod.Logic_Or:
              // Any single one of the six percentages reaching its own threshold is enough.
              doesMatch =
                      resultV2.PercentVectors >= dmsParameter.MinPercentVectors || resultV2.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors ||
                      resultV2.PercentXRelations >= dmsParameter.MinPercentXVectors || resultV2.PercentXRelationsAfterScaling >= dmsParameter.MinPercentXVectors ||
                      resultV2.PercentYRelations >= dmsParameter.MinPercentYVectors || resultV2.PercentYRelationsAfterScaling >= dmsParameter.MinPercentYVectors
                      ;
              break;

            case DmsParametersV2.RelationMatchingMethod.AverageMatchingRate:
              doesMatch = avgPercentEvents >= dmsParameter.MinPercentVectors ||
                          avgPercentEventsAfterScaling >= dmsParameter.MinPercentVectors;

              break;

            default:
              // An unlisted RelationMatching value stops matching with an exception instead of
              // returning a result.
              throw new ArgumentOutOfRangeException ();
          }

          if (doesMatch) {
            resultV2.IsMatch             = true;
            resultV2.MatchingFingerprint = fingerprint;

            _log.InfoFormat ("DmsVectorFingerprint hat gematcht: {0} PV:{1:0.00} PVS:{2:0.00}", fingerprint.Name, resultV2.PercentVectors, resultV2.PercentVectorsAfterScaling);
          } else {
            resultV2.IsMatch             = false;
            resultV2.MatchingFingerprint = default;

            _log.InfoFormat ("DmsVectorFingerprint hat nicht gematcht: " + fingerprint.Name, this);
          }
        }
      }

      // Restores the keyword gate for doComplete runs, so forcing the full computation never
      // changes the verdict on keywords.
      if (doComplete) {
        if (resultV2.PercentKeywords < dmsParameter.MinPercentKeywords) {
          resultV2.IsMatch             = false;
          resultV2.MatchingFingerprint = default;
        }
      }

      matchingbase.GetPages (resultV2, dmsParameter);

      resultV2.FoundLineGroups = new List<LineGroup> ();

      var foundAllItems = new List<OcrItem> ();

      // Flattens the hits of every keyword into one list, so groups are built from all found items
      // regardless of which keyword they matched.
      foreach (var item in resultV2.EqualItems) {
        foundAllItems.AddRange (item.Value);
      }

      foreach (var items in matchingbase.GetLineGroups (foundAllItems.ToArray (), dmsParameter)) {
        var lg = new LineGroup (items) {
                                               OrderCorrect = false
                                       };

        // Each found group is compared with every fingerprint group and the last same group
        // decides OrderCorrect. A found group with no counterpart keeps OrderCorrect false.
        foreach (var lg2 in fingerprint.LineGroups) {
          if (lg2.IsSameGroup (lg)) {
            lg.OrderCorrect = lg.IsMatchOrder (lg2.GroupItems);
          }
        }

        resultV2.FoundLineGroups.Add (lg);
      }

      resultV2.FoundColoumnGroups = new List<ColoumnGroup> ();

      // Same procedure as for line groups, applied to column groups.
      foreach (var items in matchingbase.GetColoumnGroups (foundAllItems.ToArray (), dmsParameter)) {
        var cg = new ColoumnGroup (items) {
                                                  OrderCorrect = false
                                          };

        foreach (var cg2 in fingerprint.ColoumnGroups) {
          if (cg2.IsSameGroup (cg)) {
            cg.OrderCorrect = cg.IsMatchOrder (cg2.GroupItems);
          }
        }

        resultV2.FoundColoumnGroups.Add (cg);
      }

      // A single line group with wrong order, or with no counterpart in the fingerprint, rejects
      // the whole match.
      if (dmsParameter.UseLineMatching) {
        foreach (var lgresult in resultV2.FoundLineGroups) {
          if (!lgresult.OrderCorrect) {
            resultV2.IsMatch             = false;
            resultV2.MatchingFingerprint = default;
          }
        }
      }

      if (dmsParameter.UseYRelationOrderMatching && !resultV2.YRealtionsOrderCorrect) {
        resultV2.IsMatch             = false;
        resultV2.MatchingFingerprint = default;
      }

      // As with line groups, one column group that is not OrderCorrect clears the match.
      if (dmsParameter.UseColoumnMatching) {
        foreach (var cgresult in resultV2.FoundColoumnGroups) {
          if (!cgresult.OrderCorrect) {
            resultV2.IsMatch             = false;
            resultV2.MatchingFingerprint = default;
          }
        }
      }

      if (dmsParameter.UseXRelationOrderMatching && !resultV2.XRealtionsOrderCorrect) {
        resultV2.IsMatch             = false;
        resultV2.MatchingFingerprint = default;
      }

      // Counts individual VectorResult entries across all keys. For example, two keys holding 3
      // and 4 entries give 7. The match is cleared only when both the unscaled and the scaled
      // count fall below MinCountVectors.
      if (dmsParameter.UseMinCountVectors) {
        var gefunden = 0;
        if (resultV2.SimilarVectors != null) {
          foreach (var x in resultV2.SimilarVectors) {
            foreach (var y in x.Value) {
              gefunden++;
            }
          }
        }

        var gefunden2 = 0;
        if (resultV2.SimilarVectorsAfterScaling != null) {
          foreach (var x in resultV2.SimilarVectorsAfterScaling) {
            foreach (var y in x.Value) {
              gefunden2++;
            }
          }
        }

        if (gefunden < dmsParameter.MinCountVectors && gefunden2 < dmsParameter.MinCountVectors) {
          resultV2.IsMatch             = false;
          resultV2.MatchingFingerprint = default;
        }
      }

      if (similarvectors != null) {
        resultV2.ScalingFactorsPerPage  = new Dictionary<int, double> ();
        resultV2.ShiftingConstantsPerPage = new Dictionary<int, Point> ();

        // Reused and cleared for each page; it has the same three levels as similarvectors, outer
        // key, inner key and list of results.
        var similarvectorsvonseite     = new Dictionary<string, Dictionary<string, List<VectorResult>>> ();
        foreach (var page in resultV2.Pages) {
          similarvectorsvonseite.Clear ();
          foreach (var rot in similarvectors) {
            foreach (var key in rot.Value) {
              foreach (var m in key.Value) {
                // Only vectors whose start and stop items both lie on this page are kept; a vector
                // spanning two pages adds to no page.
                if (m.StartItem.Page == page && m.StopItem.Page == page) {
                  if (!similarvectorsvonseite.ContainsKey (rot.Key))
                    similarvectorsvonseite.Add (rot.Key, new Dictionary<string, List<VectorResult>> ());
                  if (!similarvectorsvonseite[rot.Key].ContainsKey (key.Key))
                    similarvectorsvonseite[rot.Key].Add (key.Key, new List<VectorResult> ());

                  similarvectorsvonseite[rot.Key][key.Key].Add (m);
                }
              }
            }
          }

          var scalingfactor = matchingbase.GetScalingFactor (similarvectorsvonseite, dmsParameter, fingerprint, out var avgdeviation);
          // The shift is computed with this page's scaling factor, so the scaling must be derived
          // first.
          var shiftingConstant = matchingbase.GetShiftingConstant (similarvectorsvonseite, dmsParameter, fingerprint, scalingfactor, out avgdeviation);
          // Dictionary.Add throws if resultV2.Pages lists the same page twice.
          resultV2.ScalingFactorsPerPage.Add (page, scalingfactor);
          resultV2.ShiftingConstantsPerPage.Add (page, shiftingConstant);
        }
      } else {
        resultV2.ScalingFactorsPerPage  = default;
        resultV2.ShiftingConstantsPerPage = default;
      }

      sw.Stop ();
      // Elapsed time covers everything from the start of matching through the per-page geometry.
      resultV2.TimeMainMatching = sw.ElapsedMilliseconds;

      return resultV2;
    }
  }
}
