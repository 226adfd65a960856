/*
 * Groups the condition inputs of one lookup rule; Clone and its typed wrapper Copy produce an
 * instance whose inputs are cloned one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Lookup.Completion
{
  [Serializable]
  public class LookupViewResultForCompletion : ICloneable
  {
    #region Member

    private List<ConditionToCheckInput> _inputs;

    #endregion


    #region Properties

    public int LookupRuleId { get; set; }

    public List<ConditionToCheckInput> Inputs
    {
      get
      {
        // Created on first read, so the getter never returns null, even after Inputs was set to
        // null.
        return _inputs ?? (_inputs = new List<ConditionToCheckInput>());
      }
      set
      {
        _inputs = value;
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Erstellt eine neue Instanz vom Typ <see cref="LookupViewResultForCompletion"></see>.
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      LookupViewResultForCompletion a = new LookupViewResultForCompletion();
      a.LookupRuleId = LookupRuleId;
      // Checks the field instead of the property so that cloning does not create a list on the
      // source; the clone's list is created by its own getter.
      if (_inputs != null)
      {
        foreach (ConditionToCheckInput input in Inputs)
        {
          ConditionToCheckInput inputItem = (ConditionToCheckInput)input.Clone();
          a.Inputs.Add(inputItem);
        }
      }
      return a;
    }

    public LookupViewResultForCompletion Copy()
    {
      return this.Clone() as LookupViewResultForCompletion;
    }
    #endregion
  }
}
