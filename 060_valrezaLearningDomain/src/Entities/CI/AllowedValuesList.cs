/*
 * Holds a named list of permitted string values, with an Id and an internal name, and supports
 * copying and value comparison. Clone builds an empty instance and fills it through WriteDataTo.
 * CompareTo checks name, list contents, InternalName and Id. Changed is copied but never compared,
 * so two lists that differ only in Changed still count as equal.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Summary for AllowedValuesList
    /// </summary>
    [Serializable]
    public class AllowedValuesList : EntityBase, ICloneable
    {
        #region privat Properties

        private string _name;
        /// <summary>
        /// Starts as an empty list, so a fresh instance never has a null list unless the setter
        /// assigns null.
        /// </summary>
        private List<string> _allowedValues = new List<string>();

        #endregion

        #region konstruktor

        /// <summary>
        /// AllowedValuesList constructor
        /// </summary>
        public AllowedValuesList()
        {
        }

        #endregion

        #region public Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<string> AllowedValues
        {
            get { return _allowedValues; }
            set { _allowedValues = value; }
        }

        public bool Changed { get; set; }

        public object Clone()
        {
            AllowedValuesList alv = new AllowedValuesList();
            WriteDataTo(alv);
            return alv;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_name))
                return "Kein Name definiert";
            return _name;
        }

        /// <summary>
        /// Compares field by field and returns false at the first difference; a null argument is
        /// never equal. The lists are compared in order, so ["a","b"] and ["b","a"] are not equal.
        /// </summary>
        public bool CompareTo(AllowedValuesList other)
        {
            if (other == null)
                return false;
            if (other._name != _name)
                return false;
                
            if (_allowedValues == null && other._allowedValues != null)
            {
                return false;
            }
            if (_allowedValues != null && other._allowedValues == null)
            {
                return false;
            }
            // Ordinal comparison, so "Foo" and "foo" are different internal names.
            if (!string.Equals(other.InternalName, InternalName, StringComparison.Ordinal))
                return false;
            if(other.Id != Id)
                return false;

            // Both lists are non-null here, or both are null, because a mismatch already returned
            // false; two null lists count as equal.
            if (_allowedValues != null)
            {
                if (_allowedValues.Count != other._allowedValues.Count)
                    return false;
                for (int i = 0; i < _allowedValues.Count; i++)
                {
                    if(_allowedValues[i] != other._allowedValues[i])
                        return false;
                }
            }

            return true;
        }

        #endregion

        #region public Helpers

        /// <summary>
        /// Copies the data from one AllowedValuesList object to the other one
        /// </summary>
        /// <param name="other"></param>
        public void WriteDataTo(AllowedValuesList other)
        {
            // A null target is ignored without an exception.
            if (other == null) return;
            other.Changed = Changed;
            other._name = _name;
            other.Id = Id;
            other.InternalName = InternalName;
            
            if (_allowedValues != null)
            {
                // A new list is built, so later edits to one instance's values do not show in the
                // other.
                other._allowedValues = new List<string>();
                foreach (var val in _allowedValues)
                {
                    other._allowedValues.Add(val);
                }
            }
        }

        #endregion

        public string InternalName { get; set; }
    }
}
