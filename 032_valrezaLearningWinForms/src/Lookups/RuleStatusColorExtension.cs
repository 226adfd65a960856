/*
 * Turns a rule status into its display color, reading the Active, Deactivated and Invalid colors
 * from the current layout container on each call, so they follow whichever layout is in effect.
 */
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Domain.Entities.Lookup;
using System.Drawing;

namespace valreza.Learning.WinForms.Lookups
{
    public static class RuleStatusColorExtension
    {
        public static Color GetColorByStatus(this RuleStatus ruleStatus)
        {
            switch (ruleStatus)
            {
                case RuleStatus.Active:
                    return LayoutContainer.CurrentLayoutContainer.LookupRuleStateColorActive;
                case RuleStatus.Deactivated:
                    return LayoutContainer.CurrentLayoutContainer.LookupRuleStateColorDeactivated;
                case RuleStatus.Invalid:
                    return LayoutContainer.CurrentLayoutContainer.LookupRuleStateColorError;
                default:
                    // Statuses without a case here, such as integers cast to RuleStatus, get white
                    // instead of a layout color.
                    return ColorsForCompletion.White;
            }
        }
    }
}
