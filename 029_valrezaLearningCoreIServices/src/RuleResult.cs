/*
 * RuleResult holds one rule's outcome for a target field, with message, reason, reason parameters,
 * check value and source regions. IsOk and IsFailed are derived from its RuleCheckResult.
 * RuleResultContainer groups the results of one category and reports the first status in that
 * group that isn't Okay.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Core.IServices
{
    public class RuleResult
    {
        private bool _isSetByUser;
        private List<RegionContainer> _regionContainers = new List<RegionContainer>();

        private RuleCheckResult _ruleCheckResult = RuleCheckResult.Unknown;

        /// <summary>
        /// Starts as Failed, overriding the Unknown initializer, so a result counts as failed until
        /// a checker sets it otherwise. CheckValue defaults to an empty string.
        /// </summary>
        public RuleResult(string name, string internalNameOfField, string checkValue = "")
        {
            Name = name;
            InternalNameOfField = internalNameOfField;
            CheckValue = checkValue;
            RuleCheckResult = RuleCheckResult.Failed;
        }

        public RuleCheckResult RuleCheckResult
        {
            get { return _ruleCheckResult; }
            set { _ruleCheckResult = value; }
        }

        /// <summary>
        /// True only for Okay. Unknown is neither IsOk nor IsFailed.
        /// </summary>
        public bool IsOk
        {
            get { return _ruleCheckResult.Equals(RuleCheckResult.Okay);}
        }

        public bool IsFailed
        {
            get { return _ruleCheckResult.Equals(RuleCheckResult.Failed);}
        }

        public string Name { get; set; }
        public string InternalNameOfField { get; set; }
        public string Message { get; set; }
        public string CheckValue { get; set; }

        /// <summary>
        /// The setter replaces the list reference itself.
        /// </summary>
        public List<RegionContainer> RegionContainers
        {
            get
            {
                return _regionContainers;
            }
            set
            {
                _regionContainers = value;
            }
        }

        public bool IsSetByUser
        {
            get { return _isSetByUser; }
            set { _isSetByUser = value; }
        }

        public string Reason { get; set; }

        public string[] ReasonParameter { get; set; }

        public string IssueResolveAction { get; set; }

        public override string ToString()
        {
            return $"Name: {Name}, RuleCheckResult: {_ruleCheckResult}, Message: {Message}, Reason: {Reason}, IsSetByUser: {_isSetByUser}";
        }
    }

    public class RuleResultContainer
    {

        public string RuleCategory;
        private List<RuleResult> _ruleResults;

        public List<RuleResult> RuleResults
        {
            // Creates an empty list on first read, including after null was assigned.
            get { return _ruleResults ?? (_ruleResults = new List<RuleResult>()); }
            set { _ruleResults = value; }
        }

        /// <summary>
        /// Scans the results in list order and returns the first status that isn't Okay. For
        /// example, [Okay, Unknown, Failed] gives Unknown, while an empty or all-Okay list gives
        /// Okay.
        /// </summary>
        public RuleCheckResult OverallRuleCheckResult
        {
            get
            {
                foreach (RuleResult ruleResult in RuleResults)
                {
                    if (ruleResult.RuleCheckResult != RuleCheckResult.Okay)
                        return ruleResult.RuleCheckResult;
                }

                return RuleCheckResult.Okay;
            }
        }
    }
}
