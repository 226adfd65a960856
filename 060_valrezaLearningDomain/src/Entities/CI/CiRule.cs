/*
 * Serializable rule entity holding a name, a formula, a rule id, a validity container and a
 * CiMethodInfo. WriteDataTo is the single copy routine, and Clone is built on it. CompareTo checks
 * the copied fields, except MethodInfo, for equality.
 */
using System;
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class CiRule : EntityBase, ICloneable
    {   
        private string name;

        /// <summary>
        /// Marked NonSerialized, so this field is not written during binary serialization and reads
        /// back as 0.
        /// </summary>
        [NonSerialized]
        private int _ruleId;

        private string formula;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int RuleId
        {
            get { return _ruleId; }
            set { _ruleId = value; }
        }

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }
        
        public ValueObjects.CI.CiDbContentContainer ValidityContainer { 
            get {return _validityContainer;}
            set {_validityContainer = value;}
        }

        /// <summary>
        /// Also NonSerialized. Field initializers do not run during binary deserialization, so this
        /// field comes back null there, while a constructed rule starts with an empty container.
        /// </summary>
        [NonSerialized]
        private ValueObjects.CI.CiDbContentContainer _validityContainer = new ValueObjects.CI.CiDbContentContainer();

        /// <summary>
        /// Falls back from name to formula to the literal "Undefiniert" when both are null or
        /// empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(name)) return name;
            else if (!string.IsNullOrEmpty(formula))
            {
                return formula;
            }
            else return "Undefiniert";
        }

        public object Clone()
        {
            var result = new CiRule();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Copies each field onto other, and gives it its own clone of the validity container.
        /// MethodInfo is copied as a reference. When this container is null, other keeps whatever
        /// container it had.
        /// </summary>
        public void WriteDataTo(CiRule other)
        {
            other.formula = formula;
            other.Id = this.Id;
            other.LastChangeOn = this.LastChangeOn;
            other.name = name;
            other._ruleId = this._ruleId;
            other.MethodInfo = MethodInfo;
            if (this._validityContainer != null) other._validityContainer = (ValueObjects.CI.CiDbContentContainer)this._validityContainer.Clone();
        }

        /// <summary>
        /// MethodInfo is not compared. The containers count as equal when both are null; otherwise
        /// both must be present and pass the container's own CompareTo.
        /// </summary>
        public bool CompareTo(CiRule other)
        {
            if (other == null) return false;
            else if (other.formula != this.formula) return false;
            else if (other.Id != this.Id) return false;
            else if (other.LastChangeOn != this.LastChangeOn) return false;
            else if (other.name != this.name) return false;
            else if (other._ruleId != this._ruleId) return false;
            else if (other._validityContainer == null && this._validityContainer != null) return false;
            else if (other._validityContainer != null && this._validityContainer == null) return false;
            else
            {
                if (this._validityContainer != null)
                {
                    if (!this._validityContainer.CompareTo(other._validityContainer))
                    {
                        return false;
                    }
                }
                return true;
            }

        }

        public CiMethodInfo MethodInfo { get; set; }
    }
}
