/*
 * Keeps the set of active field ids and the set of active table ids of a form, and beside each set
 * two change lists: ids inserted and ids deleted. The add and remove methods update the three
 * lists of a kind together, so through them an id never sits in both inserted and deleted and no
 * list holds it twice. Clone and WriteDataTo copy all six lists, while CompareTo looks only at the
 * two active lists. The public methods tolerate null lists by recreating them before use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Forms
{
  [Serializable]
  public class FormData : ICloneable
  {
    // gesammelte IDs aktiver Felder und Tabellen
    private List<int> activeFieldIds = new List<int>();
    /// <summary>
    /// Internal, so code elsewhere in the assembly can read the pending insertions and deletions
    /// directly.
    /// </summary>
    internal List<int> insertedActiveFieldIds = new List<int>();
    internal List<int> deletedActiveFieldIds = new List<int>();
    private List<int> activeTableIds = new List<int>();
    internal List<int> insertedActiveTableIds = new List<int>();
    internal List<int> deletedActiveTableIds = new List<int>();

    #region Public Methods: Felder

    /// <summary>
    /// Aktives Feld Profil hinzufügen
    /// </summary>
    /// <param name="id"></param>
    public void AddActiveFieldId(int id)
    {
      // The lists can be null, for example after WriteDataTo copied a null list from its source,
      // so each is recreated before use.
      if (insertedActiveFieldIds == null)
        insertedActiveFieldIds = new List<int>();
      if (deletedActiveFieldIds == null)
        deletedActiveFieldIds = new List<int>();
      if (activeFieldIds == null)
        activeFieldIds = new List<int>();

      // Worked order: Remove(5) then Add(5) leaves deleted empty, inserted [5] and active [5];
      // calling Add(5) a second time changes nothing.
      if (deletedActiveFieldIds.Contains(id))
        deletedActiveFieldIds.Remove(id);
      if (!insertedActiveFieldIds.Contains(id))
        insertedActiveFieldIds.Add(id);

      if (!activeFieldIds.Contains(id))
        activeFieldIds.Add(id);

    }

    /// <summary>
    /// Aktives Feld Profil entfernen
    /// </summary>
    /// <param name="id"></param>
    public void RemoveActiveFieldId(int id)
    {
      if (insertedActiveFieldIds == null)
        insertedActiveFieldIds = new List<int>();
      if (deletedActiveFieldIds == null)
        deletedActiveFieldIds = new List<int>();
      if (activeFieldIds == null)
        activeFieldIds = new List<int>();

      // The id is recorded as deleted even if it was never active; Add(5) then Remove(5) leaves
      // inserted and active empty and deleted [5].
      if (!deletedActiveFieldIds.Contains(id))
        deletedActiveFieldIds.Add(id);
      if (insertedActiveFieldIds.Contains(id))
      {
        insertedActiveFieldIds.Remove(id);
      }
      if (activeFieldIds.Contains(id))
        activeFieldIds.Remove(id);
    }

    /// <summary>
    /// Alle Aktiven Felder werden entfernt
    /// </summary>
    public void RemoveAllActiveFields()
    {
      // GetActiveFieldIds returns a copy, so RemoveActiveFieldId can shrink activeFieldIds while
      // this loop walks the snapshot without an enumeration error.
      List<int> ids = GetActiveFieldIds();
      foreach (int id in ids)
      {
        RemoveActiveFieldId(id);
      }
    }

    /// <summary>
    /// Liste aktiver ProfilDefIDs
    /// </summary>
    /// <returns></returns>
    public List<int> GetActiveFieldIds()
    {
      // Returns a fresh list so callers cannot change the stored set; an empty or null store
      // yields an empty list.
      if (activeFieldIds == null)
        activeFieldIds = new List<int>();

      List<int> activeIds = new List<int>();
      foreach (int id in activeFieldIds)
      {
        activeIds.Add(id);
      }
      return activeIds;
    }


    /// <summary>
    /// Liste aktiver Tabellen-IDs
    /// </summary>
    /// <returns></returns>
    public List<int> GetActiveTableIds()
    {
      if (activeTableIds == null)
        activeTableIds = new List<int>();

      List<int> activeIds = new List<int>();
      foreach (int id in activeTableIds)
      {
        activeIds.Add(id);
      }
      return activeIds;
    }
    #endregion

    #region Public Methods: Tabellen

    /// <summary>
    /// Aktive Tabelle hinzufügen
    /// </summary>
    /// <param name="id"></param>
    public void AddActiveTableId(int id)
    {
      // Same bookkeeping as AddActiveFieldId, applied to the three table lists.
      if (insertedActiveTableIds == null)
        insertedActiveTableIds = new List<int>();
      if (deletedActiveTableIds == null)
        deletedActiveTableIds = new List<int>();
      if (activeTableIds == null)
        activeTableIds = new List<int>();

      if (deletedActiveTableIds.Contains(id))
        deletedActiveTableIds.Remove(id);
      if (!insertedActiveTableIds.Contains(id))
        insertedActiveTableIds.Add(id);

      if (!activeTableIds.Contains(id))
        activeTableIds.Add(id);
    }

    /// <summary>
    /// Aktive Tabelle entfernen
    /// </summary>
    /// <param name="id"></param>
    public void RemoveActiveTableId(int id)
    {
      if (insertedActiveTableIds == null)
        insertedActiveTableIds = new List<int>();
      if (deletedActiveTableIds == null)
        deletedActiveTableIds = new List<int>();
      if (activeTableIds == null)
        activeTableIds = new List<int>();

      // As with fields, the id goes into deleted even if it was not active.
      if (!deletedActiveTableIds.Contains(id))
        deletedActiveTableIds.Add(id);
      if (insertedActiveTableIds.Contains(id))
      {
        insertedActiveTableIds.Remove(id);
      }
      if (activeTableIds.Contains(id))
        activeTableIds.Remove(id);
    }

    /// <summary>
    /// Alle aktiven Tabellen werden entfernt
    /// </summary>
    public void RemoveAllActiveTables()
    {
      // Iterates a copy for the same reason as RemoveAllActiveFields.
      List<int> ids = GetActiveTableIds();
      foreach (int id in ids)
      {
        RemoveActiveTableId(id);
      }
    }
    #endregion

    #region ICloneable Member

    /// <summary>
    /// Instanz entkoppelt klonen
    /// </summary>
    public object Clone()
    {
      // Create the Cloned Object
      FormData formDataCopy = new FormData();
      // WriteDataTo replaces every list of the new instance with copies, so the clone and this
      // instance can be changed independently.
      WriteDataTo(formDataCopy);
      return formDataCopy;
    }

    /// <summary>
    /// Element-wise copy of an int list; null stays null, so a null list in the source is also null
    /// in the target.
    /// </summary>
    private List<int> cloneList(List<int> list)
    {
      if (list == null)
        return null;
      List<int> copyList = new List<int>();
      foreach (int item in list)
      {
        copyList.Add(item);
      }
      return copyList;

    }

    /// <summary>
    /// Daten in Ziel schreiben
    /// </summary>
    public void WriteDataTo(FormData target)
    {
      // All six lists of the target are overwritten, including its pending inserted and deleted
      // ids; nothing of the target's previous state is merged.
      target.activeFieldIds = cloneList(this.activeFieldIds);
      target.activeTableIds = cloneList(this.activeTableIds);
      target.deletedActiveFieldIds = cloneList(this.deletedActiveFieldIds);
      target.deletedActiveTableIds = cloneList(this.deletedActiveTableIds);
      target.insertedActiveFieldIds = cloneList(this.insertedActiveFieldIds);
      target.insertedActiveTableIds = cloneList(this.insertedActiveTableIds);
    }

    /// <summary>
    /// Compares only the active field and table ids as sets: order and duplicates are ignored, so
    /// [1,2,2] and [2,1] are equal, and the inserted and deleted lists play no part.
    /// </summary>
    public bool CompareTo(FormData profile)
    {
      if (profile == null)
      {
        return false;
      }
      // Exactly one side null means unequal; both null counts as equal and falls through to the
      // table check.
      if ((activeFieldIds == null) ^ (profile.activeFieldIds == null))
      {
        return false;
      }
      if (activeFieldIds != null && profile.activeFieldIds != null)
      {
        foreach (int id in activeFieldIds)
        {
          if (!profile.activeFieldIds.Contains(id))
          {
            return false;
          }
        }
        foreach (int id in profile.activeFieldIds)
        {
          if (!activeFieldIds.Contains(id))
          {
            return false;
          }
        }
      }

      if ((activeTableIds == null) ^ (profile.activeTableIds == null))
      {
        return false;
      }
      if (activeTableIds != null && profile.activeTableIds != null)
      {
        foreach (int id in activeTableIds)
        {
          if (!profile.activeTableIds.Contains(id))
          {
            return false;
          }
        }
        foreach (int id in profile.activeTableIds)
        {
          if (!activeTableIds.Contains(id))
          {
            return false;
          }
        }
      }

      return true;
    }
    #endregion
  }
}
