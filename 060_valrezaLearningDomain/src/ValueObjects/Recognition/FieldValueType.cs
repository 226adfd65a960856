using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
  /// <summary>
  /// Liefert die Feldart
  /// </summary>
  [Serializable]
  public class FieldValueType : ICloneable
  {
    /// <summary>
    /// Liefert oder setzt den Typ der Feld Art
    /// </summary>
    public Value ValueType
    {
      get { return _valueType; }
      private set { _valueType = value; }
    }

    private Value _valueType;
    private string _displayName;

    /// <summary>
    /// Liefert oder setzt den Anzeige Name
    /// </summary>
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    // Konstruktoren nicht öffentlich
    private FieldValueType() { }

    /// <summary>
    /// Liefert den Anzeigenamen des Art-Objekt
    /// </summary>
    public override string ToString()
    {
      return DisplayName;
    }

    /// <summary>
    /// Kopiert ein bestehendes Art-Objekt
    /// </summary>
    /// <returns>Das kopierte Objekt</returns>
    public object Clone()
    {
      // Goes through the private constructor and the private ValueType setter, which is why the
      // copy can only be made inside the class.
      FieldValueType result = new FieldValueType()
      {
        DisplayName = this.DisplayName,
        ValueType = this.ValueType
      };

      return result;
    }

    private static FieldValueType _defaultValueType;
    /// <summary>
    /// Liefert den Standrad Art (das erste Element der <see cref="FieldValueType"/>)
    /// </summary>
    public static FieldValueType DefaultValueType
    {
      get
      {
        // Cached on first access, so every later call returns the same instance; the entries built
        // by GetValueTypes are otherwise new objects on each call.
        return _defaultValueType ?? (_defaultValueType = GetValueTypes().FirstOrDefault(x => x.ValueType == Value.SimpleField));
      }
    }

    /// <summary>
    /// Liefert das Art Objekt für den angegebenen <code>Value</code>-Enum
    /// </summary>
    /// <param name="typeEnum">Der Art-Typ Wert</param>
    public static FieldValueType GetValueType(Value typeEnum)
    {
      List<FieldValueType> types = GetValueTypes();
      // Throws InvalidOperationException for a Value with no entry in GetValueTypes, so a new enum
      // member also needs a list entry here.
      return types.First(v => v.ValueType == typeEnum);
    }

    // the kinds of the version updater's steps (046): GetValueType needs an entry for each
    private static readonly Value[] UpdaterKinds = { Value.Value, Value.Auto, Value.SingleValue, Value.User, Value.None, Value.Text, Value.MultiValueRepeating, Value.Kombibox, Value.SupplierList, Value.Font, Value.Number, Value.UserInput, Value.Undefined, Value.Posting, Value.Activity };

    /// <summary>
    /// Liefert alle zur Verfügung stehenden Art Objekte 
    /// </summary>
    /// <returns>Eine List mit alle <see cref="FieldValueType"/>'s</returns>
    public static List<FieldValueType> GetValueTypes()
    {
      // Builds fresh instances on every call, so changing a DisplayName on a returned object never
      // affects later calls.
      return new List<FieldValueType>
      {
         new FieldValueType { DisplayName = "Eingabefeld",  ValueType = Value.SimpleField },
         new FieldValueType  { DisplayName = "Auswahlfeld",  ValueType = Value.ValueList }
      }.Concat(UpdaterKinds.Select(v => new FieldValueType { DisplayName = v.ToString(), ValueType = v })).ToList();
    }

    /// <summary>
    /// Compares by ValueType only, so two objects with the same Value but different DisplayName
    /// count as equal.
    /// </summary>
    private static readonly IEqualityComparer<FieldValueType> ValueTypeComparerInstance = new ValueTypeEqualityComparer();

    public static IEqualityComparer<FieldValueType> ValueTypeComparer => ValueTypeComparerInstance;

    private sealed class ValueTypeEqualityComparer : IEqualityComparer<FieldValueType>
    {
      public bool Equals(FieldValueType x, FieldValueType y)
      {
        if (ReferenceEquals(x, y)) return true;
        if (ReferenceEquals(x, null)) return false;
        if (ReferenceEquals(y, null)) return false;
        if (x.GetType() != y.GetType()) return false;
        return x._valueType == y._valueType;
      }

      public int GetHashCode(FieldValueType obj)
      {
        // The enum value doubles as the hash, e.g. SimpleField gives 0 and ValueList gives 1.
        return (int) obj._valueType;
      }
    }

    protected bool Equals(FieldValueType other)
    {
      // Reached only through Equals(object), which has already filtered null; a direct call from a
      // subclass with null throws.
      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      return _valueType == other._valueType;
    }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact type match is required, so a subclass instance never equals a base instance even
      // with the same Value.
      if (obj.GetType() != this.GetType()) return false;
      return Equals((FieldValueType)obj);
    }

    public override int GetHashCode()
    {
      return (int)_valueType;
    }

    /// <summary>
    /// Auflistung der verfügbaren Feldarten 
    /// </summary>
    [Serializable]
    public enum Value
    {
      SimpleField,
       /// <summary>
       ///<para> Wert Liste
       ///<para/> 
       ///<para> keine Werte erkannten als OCR-Wert verwenden
       ///<para/> schließt "Optional" aus
       ///<para/> nur die Wertetabelle oder Keyword verwenden.
       /// </para></para>
      /// </summary>
      ValueList,
      // used by the learning services (030)
      Object = 2,
      String = 3,
      // field kinds that the version updater's steps create fields with (046)
      Value = 4,
      Auto = 5,
      SingleValue = 6,
      User = 7,
      None = 8,
      Text = 9,
      MultiValueRepeating = 10,
      Kombibox = 11,
      SupplierList = 12,
      Font = 13,
      Number = 14,
      UserInput = 15,
      Undefined = 16,
      Posting = 17,
      Activity = 18
    }

  }
}
