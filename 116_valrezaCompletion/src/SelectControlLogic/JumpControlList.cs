/*
 * Maps jump indexes to controls to define an order for moving between controls. A control is added
 * at most once, and an index that is already taken is shifted to the next free one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Completion.SelectControlLogic
{
  public class JumpControlList : Dictionary<int, Control>
  {
    public Control GetNextControlByKey(int key)
    {
      // Picks the smallest key greater than key: with keys {1, 3, 7} and key 3 it is 7, and the
      // result is null when no key is larger.
      var controls = Keys.Where(c => c > key).OrderBy(c => c);
      if (!controls.Any())
        return null;
      var nextKey = controls.FirstOrDefault();
      if (ContainsKey(nextKey))
        return this[nextKey];
      return null;
    }

    public int GetNextFreeKey(int key)
    {
      if (ContainsKey(key))
      {
        // With keys {2, 3} and a start of 2, this tries 3 and then returns 4.
        return GetNextFreeKey(++key);
      }
      return key;
    }

    public Control GetNextControl(Control currentControl)
    {
      var kvp = this.Where(c => c.Value == currentControl);
      // If the control is absent, the default pair has key 0, so the control with the smallest key
      // above 0 is returned.
      var currentKey =  kvp.FirstOrDefault();
      var currentControlKey = currentKey;
      var nextControl = GetNextControlByKey(currentControlKey.Key);
      return nextControl;
    }

    public  void AddControl(int jumpIndex, Control control)
    {
      if (!ContainsValue(control))
      {
        if (ContainsKey(jumpIndex))
        {
          jumpIndex = GetNextFreeKey(jumpIndex);
        }
        Add(jumpIndex, control);
      }

    }

    public void Remove(Control control)
    {
      // Keys are copied into a list first, because removing from the dictionary while enumerating
      // it throws.
      List<int> keys = (from keyValuePair in this
                        where keyValuePair.Value == control
                        select keyValuePair.Key).ToList();
      foreach (var i in keys)
      {
        Remove(i);
      }
    }

  }
}
