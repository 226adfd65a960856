using System;
using System.Runtime.CompilerServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.CaptureThis.Common.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities
{
	/// <summary>
	/// Stellt die Grundfunktionalitäten für alle Spaltentypen von Wertelisten zur Verfügung
	/// </summary>
	public abstract class ValueListEntityBase
	{		
		/// <summary>
		/// A row built here starts with state New, so the entity counts as not yet stored.
		/// </summary>
		public ValueListEntityBase( IValueList valueList ) : this(valueList, new ValueListRow() { State = ValueListElementDataState.New })
		{
        }

		public ValueListEntityBase( IValueList valueList, ValueListRow valueListRow )
		{
			// Both the list and the row are needed by every accessor, so null is rejected up front
			// rather than failing later.
			this.ValueList = valueList ?? throw new ArgumentNullException(nameof(valueList));
            this.ValueListRow = valueListRow ?? throw new ArgumentNullException(nameof(valueListRow));
        }

		/// <summary>
		/// Die Werteliste, für die diese Werte gelten
		/// </summary>
		public IValueList ValueList { get; }

        /// <summary>
        /// Erhält oder setzt den Datenstatus des Wertelisteneintrages
        /// </summary>
        public ValueListElementDataState State {
			get => ValueListRow.State;
			set => ValueListRow.State = value;
        }

        /// <summary>
        /// Der Wert aus der Wertelisten-Zeile
        /// </summary>
        public ValueListRow ValueListRow { get; }
        
        /// <summary>
        /// Der Schlüsselwert des Wertelisteneintrages
        /// </summary>
        public string Key
		{
			// The key column name comes from the value list, not from the property name, so it
			// works whatever the key column is called.
			get => GetValue<string>(ValueList.GetKeyColumnName());
            set => SetValue(value, ValueList.GetKeyColumnName());
        }

        /// <summary>
        /// Der Account id 
        /// </summary>
        public int ClientId
        {
            get => ValueListRow.ClientId;

            set => ValueListRow.ClientId = value;
        }

        protected TValue GetValue<TValue>([CallerMemberName] string columnName = null)
		{
			// A null column name yields the default value instead of a lookup.
			if (columnName == null)
				return default(TValue);

            var columnIndex = ValueList.GetColumnIndex(columnName, true);

            // An unknown column, or a column with no value in this row, gives default(TValue). The
            // cast throws if the stored object is not a TValue, or if it is null and TValue is a
            // value type.
            if (columnIndex >= 0 && ValueListRow.Values.ContainsKey(columnIndex))
				return (TValue)ValueListRow.Values[columnIndex];

			return default(TValue);
		}

		protected void SetValue( object value, [CallerMemberName] string columnName = null )
		{
			if (columnName == null)
				return;

            var columnIndex = ValueList.GetColumnIndex(columnName, true);

            // Writes to an unknown column are ignored silently.
            if (columnIndex >= 0)
				ValueListRow.Values[columnIndex] = value;
		}
	}
}
