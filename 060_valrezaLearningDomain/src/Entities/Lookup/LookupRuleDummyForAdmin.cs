using System;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Lookup;
using valreza.Data;


namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// LookupRuleDummyForAdmin nutzt man im Admin-Work-Mode statt LookupRule, weil
    /// - man benötigt es in Excel als Datenquelle (das kann man nicht in der Domain X bezogen auf Excel erzeugen weil vermurtschalten)
    /// - in der SW gibt es ein mal in der Liste und dann noch z.B. für den Progress-Dialog
    /// Heißt, man spart durch die Benutzung die Instanzierung von einem Report-Objekt >
    /// 1) Performance bei Rule-Save
    /// 2) Ressourcen-Einsparung
    /// 3) Weniger Verwirrung mit Voraussetzung in der Programmlogik
    /// </summary>
    [Serializable]
    public class LookupRuleDummyForAdmin : IPriorizationObject
    {
        public override string ToString()
        {
            // Without a short name, falls back to object's default ToString, the type name.
            if (!string.IsNullOrEmpty(ShortNameForDisplay))
            {
                return string.Format("#{0} {1}", Id, ShortNameForDisplay);
            }
            return base.ToString();
        }

        public int Id { get; set; }
        public decimal Prio { get; set; }
        public int LookupTableId { get; set; }
        public string FullNameForSearch { get; set; }
        public string FullNameForDisplay { get; set; }
        public string ShortNameForDisplay { get; set; }
        public string ChangedBy { get; set; }

        /// <summary>
        /// Copies every property except ClientId, so the clone's ClientId is always null.
        /// </summary>
        public object Clone()
        {
            LookupRuleDummyForAdmin clone = new LookupRuleDummyForAdmin();
            clone.Id = Id;
            clone.ChangedBy = ChangedBy;
            clone.Status = Status;
            clone.Prio = Prio;
            clone.ShortNameForDisplay = ShortNameForDisplay;
            clone.FullNameForDisplay = FullNameForDisplay;
            clone.FullNameForSearch = FullNameForSearch;
            clone.LookupTableId = LookupTableId;
            return clone;
        }

        public int? ClientId { get; set; }

        /// <summary>
        /// Stricter than LookupRule.IsActive: only Active counts here, and every other status is
        /// inactive.
        /// </summary>
        public virtual bool IsActive
        {
            get { return Status == RuleStatus.Active; }
        }

        private RuleStatus _status;

        public virtual RuleStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Refreshes only the three name texts after the full rule was edited; Prio and Status are
        /// not taken over.
        /// </summary>
        public void UpdateTextBy(LookupRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            ShortNameForDisplay = rule.ShortNameForDisplay;
            FullNameForDisplay = rule.FullNameForDisplay;
            FullNameForSearch = rule.FullNameForSearch;
        }
    }
}
