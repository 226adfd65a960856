/*
 * Picks vehicle models for one IdentificationInput by combining two candidate sources from the
 * Repository: models found through article numbers and models found through the Kbas list.
 * Initialize must be called first, because the article search throws InvalidOperationException
 * without a repository. IdentifyModels tries, in order, the candidates found by both sources, then
 * the article candidates alone, then the Kbas candidates alone. It takes the first strategy that
 * yields a set ModelsUnique accepts and marks those objects Identified with how they were found.
 * Voting scores come from VehicleRanking and are written into the candidate objects themselves;
 * when nothing qualifies, an empty list is returned.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Garsatix
{
    /// <summary>
    /// Result of one identification run for a single candidate model; Identified and IdentifiedBy
    /// are set only by GarsatixModelIdentification when a candidate set is accepted.
    /// </summary>
    public class GarsatixModelInfo
    {
        string _modelNumber;
        string _typeDescription;
        decimal _votingPoints;
        decimal _matchedPrice;
        string _matchedArticleNumber;
        bool _identified;
        string _manufacturer;
        IdentificationType _identifiedBy;

        public string ModelNumber {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }

        public string TypeDescription {
            get { return _typeDescription; }
            set { _typeDescription = value; }
        }

        public decimal VotingPoints {
            get { return _votingPoints; }
            set { _votingPoints = value; }
        }

        public decimal MatchedPrice {
            get { return _matchedPrice; }
            set { _matchedPrice = value; }
        }

        public string MatchedArticleNumber {
            get { return _matchedArticleNumber; }
            set { _matchedArticleNumber = value; }
        }

        public bool Identified {
            get { return _identified; }
            set { _identified = value; }
        }

        public string Manufacturer {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public IdentificationType IdentifiedBy {
            get { return _identifiedBy; }
            set { _identifiedBy = value; }
        }
    }

    public class GarsatixModelIdentification
    {
        /// <summary>
        /// Set only by Initialize; every Repository lookup below goes through it.
        /// </summary>
        private Repository _repository;

        public void Initialize(Repository repository)
        {
            _repository = repository;
        }

        public List<GarsatixModelInfo> IdentifyModels(IdentificationInput input)
        {
            // All three candidate lists are built up front. The combined list holds the Kbas-side
            // instances, so voting on it also changes VotingPoints on objects shared with
            // kbaModels.
            List<GarsatixModelInfo> articleModels = GetModelsByArticleNumber(input.ArticleNumbers, input.Manufacturer, input.GlasLookup);
            List<GarsatixModelInfo> kbaModels = GetModelsByPossibleKBA(input.Kbas);
            List<GarsatixModelInfo> combinedModels = GetCombinedModels(articleModels, kbaModels);

            List<GarsatixModelInfo> result = IdentifyModelsCombined(combinedModels, input);
            // Each fallback runs only when the previous strategy returned null, meaning it had no
            // candidates or no set that ModelsUnique accepts.
            if (result == null) result = IdentifyModelsArticle(articleModels);
            if (result == null) result = IdentifyModelsKba(kbaModels, input);
            if (result == null) result = new List<GarsatixModelInfo>();

            return result;
        }

        private List<GarsatixModelInfo> IdentifyModelsCombined(List<GarsatixModelInfo> combinedModels, IdentificationInput input)
        {
            if (combinedModels.Count > 0)
            {
                // If the joined candidates already count as one model group, no voting is needed.
                if (ModelsUnique(combinedModels))
                {
                    foreach (GarsatixModelInfo v in combinedModels) {
                        v.Identified = true;
                        v.IdentifiedBy = IdentificationType.ByCombination;
                    }
                    return combinedModels;
                }

                // Otherwise only the top-scoring candidates are kept and tested again. A tie that
                // still spans unrelated models gives null and hands control to the article-only
                // path.
                List<GarsatixModelInfo> votingModels = GetVotingModels(combinedModels, input);
                if (ModelsUnique(votingModels))
                {
                    foreach (GarsatixModelInfo v in votingModels) {
                        v.Identified = true;
                        v.IdentifiedBy = IdentificationType.ByVoting;
                    }
                    return votingModels;
                }
            }
            return null;
        }

        private List<GarsatixModelInfo> IdentifyModelsArticle(List<GarsatixModelInfo> articleModels)
        {
            if (articleModels.Count > 0)
            {
                // Article candidates get no voting. They are accepted only when they already form
                // one model group, and are then tagged ByBackwardSearch.
                if (ModelsUnique(articleModels))
                {
                    foreach (GarsatixModelInfo v in articleModels)
                    {
                        v.Identified = true;
                        v.IdentifiedBy = IdentificationType.ByBackwardSearch;
                    }
                    return articleModels;
                }
            }
            return null;
        }

        private List<GarsatixModelInfo> IdentifyModelsKba(List<GarsatixModelInfo> kbaModels, IdentificationInput input)
        {
            if (kbaModels.Count > 0)
            {
                // Scores are recomputed even for instances already scored in the combined step,
                // since the same objects can sit in both lists.
                List<GarsatixModelInfo> votingModels = GetVotingModels(kbaModels, input);
                if (ModelsUnique(votingModels))
                {
                    foreach (GarsatixModelInfo v in votingModels)
                    {
                        v.Identified = true;
                        v.IdentifiedBy = IdentificationType.ByVoting;
                    }
                    return votingModels;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when some candidate's reference models, plus its own number, cover every
        /// model number in the list. Example: for candidates A and B where GetReferenceModels("A")
        /// returns B, the set is {B, A}, Except leaves nothing, and the result is true; if neither
        /// lists the other, the result is false. Null or empty lists give false, and duplicate
        /// entries do not matter because Except compares distinct values.
        /// </summary>
        private bool ModelsUnique(List<GarsatixModelInfo> models)
        {
            if (models != null)
            {
                foreach (GarsatixModelInfo v1 in models)
                {
                    List<string> refModels = _repository.GetReferenceModels(v1.ModelNumber);
                    // The candidate's own number is added so that a single-model list, or repeated
                    // copies of one model, counts as unique.
                    refModels.Add(v1.ModelNumber);

                    IEnumerable<string> modelNumbers = models.Select(v => v.ModelNumber);
                    IEnumerable<string> differences = modelNumbers.Except(refModels);

                    if (!differences.Any()) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first catalog entry that matches, so the order of garsatixInfos decides
        /// ties. Exact matches on raw, normalized or "K"-prefixed numbers are checked before the
        /// description search for each entry.
        /// </summary>
        private ArticleNumberInfo GetMatchingGlasInfo(List<ArticleNumberInfo> garsatixInfos, IdentificationArticleInfo articleNumber)
        {
            foreach (ArticleNumberInfo glasInfo in garsatixInfos)
            {
                if (glasInfo.HasArticleNumber(articleNumber.ArticleNumber) ||
                    glasInfo.HasArticleNumber(articleNumber.NormalizedArticleNumber) ||
                    glasInfo.HasArticleNumber(articleNumber.ReNormalizedArticleNumber))
                {
                    return glasInfo;
                }

                if (glasInfo.HasArticleNumberInDescription(articleNumber.Description))
                {
                    return glasInfo;
                }
            }
            return null;
        }

        private List<GarsatixModelInfo> GetModelsByArticleNumber(List<IdentificationArticleInfo> articleNumbers, string manufacturer, Dictionary<string, string> glasLookup)
        {
            var matches = new List<GarsatixModelInfo>();
            // This is the only repository check; because IdentifyModels calls this method first, a
            // missing Initialize surfaces on every run.
            if (_repository == null) throw new InvalidOperationException("Repository not initialized");

            if (articleNumbers != null) {
                List<ArticleNumberInfo> garsatixInfos = _repository.GetArticleInfosByManu(manufacturer);
                // Each GlasLookup key whose value equals the input manufacturer also contributes
                // that key's catalog entries.
                foreach (KeyValuePair<string, string> pair in glasLookup) {
                    if (pair.Value.Equals(manufacturer)) {
                        garsatixInfos.AddRange(_repository.GetArticleInfosByManu(pair.Key));
                    }
                }

                foreach (IdentificationArticleInfo articleNumber in articleNumbers) {
                    bool loadedByArticleStart = false;
                    // try to find glasInfos by first 3 digits of article number
                    if (garsatixInfos != null && garsatixInfos.Count == 0 && articleNumber.NormalizedArticleNumber.Length >= 3)
                    {
                        // Used only while the manufacturer search found nothing. For example, the
                        // normalized number "123456" loads the entries found under "123"; numbers
                        // shorter than three characters skip this step.
                        garsatixInfos = _repository.GetArticleInfosByArticleStart(articleNumber.NormalizedArticleNumber.Substring(0, 3));
                        loadedByArticleStart = true;
                    }

                    ArticleNumberInfo matchingGlasInfo = GetMatchingGlasInfo(garsatixInfos, articleNumber);

                    if (matchingGlasInfo != null) {
                        GarsatixModelInfo info = new GarsatixModelInfo {
                            MatchedArticleNumber = articleNumber.ArticleNumber,
                            ModelNumber = matchingGlasInfo.ModelNumber,
                            Manufacturer = matchingGlasInfo.Manufacturer,
                        };
                        matches.Add(info);
                        // The match's reference models are added as extra candidates, so one
                        // article number can yield several entries and the list may hold
                        // duplicates.
                        matches.AddRange(_repository.GetRefModelInfosByModel(info.ModelNumber));
                    }

                    if (loadedByArticleStart && garsatixInfos != null)
                    {
                        // Clearing makes the next article number run its own prefix lookup instead
                        // of reusing this one's entries.
                        garsatixInfos.Clear();
                    }
                }
            }
            return matches;
        }

        private List<GarsatixModelInfo> GetModelsByPossibleKBA(List<string> kbas)
        {
            var matches = new List<GarsatixModelInfo>();

            if (kbas != null) {
                foreach (string kba in kbas) {
                    // Candidates are deduplicated by ModelNumber across all codes; the first
                    // instance seen for a model is kept and later ones are dropped.
                    List<GarsatixModelInfo> modelInfos = _repository.GetModelInfosByKba(kba);
                    foreach (GarsatixModelInfo item in modelInfos) {
                        if (matches.All(v => v.ModelNumber != item.ModelNumber)) {
                            matches.Add(item);
                        }
                    }
                }
            }

            return matches;
        }

        private List<GarsatixModelInfo> GetCombinedModels(List<GarsatixModelInfo> articleModels, List<GarsatixModelInfo> kbaModels)
        {
            var result = new List<GarsatixModelInfo>();
            if (articleModels != null && kbaModels != null) {
                // Inner join keeps registration-code-side instances, so a model listed twice among
                // article matches appears twice here too.
                IEnumerable<GarsatixModelInfo> models = articleModels.Join(kbaModels, x => x.ModelNumber, y => y.ModelNumber, (x, y) => y);
                result = models.ToList();
            }
            return result;
        }

        private void DoVoting(List<GarsatixModelInfo> models, IdentificationInput input)
        {
            if (models != null && input != null) {
                foreach (GarsatixModelInfo model in models) {
                    // A fresh VehicleRanking per model scores the model's manufacturer and
                    // TypeDescription against the input's manufacturer, recognized types,
                    // GlasLookup and VotingConfig. The score overwrites VotingPoints in place.
                    var ranking = new VehicleRanking();
                    model.VotingPoints = ranking.MatchGlasVehicles(model.Manufacturer, input.Manufacturer, model.TypeDescription, input.RecognizedTypes, input.GlasLookup, input.VotingConfig);
                }
            }
        }

        private List<GarsatixModelInfo> GetVotingModels(List<GarsatixModelInfo> models, IdentificationInput input)
        {
            DoVoting(models, input);
            // Max throws on an empty list, so callers pass only non-empty lists. Every model tied
            // at the top is kept: scores 3, 5, 5 keep both models with 5, and ModelsUnique then
            // decides.
            decimal maxVotingPoints = models.Max(v => v.VotingPoints);
            List<GarsatixModelInfo> votingModels = models.Where(v => v.VotingPoints == maxVotingPoints).ToList();
            return votingModels;
        }
    }
}
