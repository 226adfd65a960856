using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    /// <summary>
    /// Base of the step panels of the normalisation editor. Config holds priority, display name
    /// and MultipleUsageAllowed of the step type; Parameters holds the values the user enters.
    /// The list boxes of FrmNormalisationEdit show each panel by its DisplayName.
    /// </summary>
    public class NormalizationStepControl : ControlBase, INormalizationStepControl, IPriorizationObject<int>
    {
        private Dictionary<string, string> _config = new Dictionary<string, string>();
        private Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public Dictionary<string, string> Config
        {
            get { return _config; }
            set { _config = value ?? new Dictionary<string, string>(); }
        }

        public Dictionary<string, string> Parameters
        {
            get { return _parameters; }
            set { _parameters = value ?? new Dictionary<string, string>(); }
        }

        /// <summary>
        /// Class name of the step the panel builds, e.g. "RegexNormalizationStep".
        /// </summary>
        public string NormalizationStepType { get; set; }

        public string DisplayName
        {
            get
            {
                string displayName;
                return Config.TryGetValue(NormalizationStepKeys.DisplayName, out displayName) ? displayName : NormalizationStepType;
            }
        }

        /// <summary>
        /// Stored in Config under the same key the steps read, so GetFinalizedNormalizationStep
        /// hands it on.
        /// </summary>
        public int Priority
        {
            get
            {
                string priority;
                int result;
                return Config.TryGetValue(NormalizationStepKeys.Priority, out priority) && int.TryParse(priority, out result) ? result : 0;
            }
            set { Config[NormalizationStepKeys.Priority] = value.ToString(); }
        }

        public virtual NormalizationStep GetFinalizedNormalizationStep()
        {
            return null;
        }

        public virtual NormalizationStepControl Clone()
        {
            var clone = (NormalizationStepControl)System.Activator.CreateInstance(GetType());
            WriteDataTo(clone);
            return clone;
        }

        /// <summary>
        /// Takes priority and parameters of a stored step, then lets the panel show them.
        /// </summary>
        public void Init(INormalizationStep normalizationStep)
        {
            Priority = normalizationStep.Priority;
            Parameters = normalizationStep.Parameters != null
                ? new Dictionary<string, string>(normalizationStep.Parameters)
                : new Dictionary<string, string>();
            InitGui(normalizationStep);
        }

        public virtual void InitGui(INormalizationStep normalizationStep)
        {
        }

        /// <summary>
        /// Copies priority and parameters into the clone; the clone keeps the Config its own
        /// constructor set.
        /// </summary>
        protected void WriteDataTo(NormalizationStepControl clone)
        {
            clone.Priority = Priority;
            clone.Parameters = Parameters.Clone();
        }

        /// <summary>
        /// True when every key is in Parameters with a non-blank value.
        /// </summary>
        protected bool CheckParameters(IEnumerable<string> keys)
        {
            return keys.All(key => Parameters.ContainsKey(key) && !string.IsNullOrWhiteSpace(Parameters[key]));
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
