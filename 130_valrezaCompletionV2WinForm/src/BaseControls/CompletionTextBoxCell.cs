using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LearningValueOject = valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    using Recognition = valreza.CaptureThis.Common.Recognition;
    /// <summary>
    /// Zellen in Classic-Completion die vom Typ TextBox sind.
    /// </summary>
    public class CompletionTextBoxCell : DataGridViewTextBoxCell, ICompletionCell
    {
        /// <summary>
        /// The grid creates further cells of this type through this parameterless constructor.
        /// </summary>
        public CompletionTextBoxCell()
        {
        }

        #region Private Member

        /// <summary>
        /// Der Rohwert der Zelle.
        /// Im Unterschied zu Value wird dieser Wert nicht formatiert.
        /// </summary>
        private object _internalValue;

        /// <summary>
        /// Alternative Werte der Zelle.
        /// </summary>
        private List<string> _alternatives = new List<string>();

        /// <summary>
        /// Die Region des aktuellen Value im Direktem Vergleich zwischen Dokumenten.
        /// </summary>
        private Rectangle _region;

        /// <summary>
        /// Die Seite in der der Value auftritt.
        /// </summary>
        private int _page;

        /// <summary>
        /// Gültigkeit des Wertes.
        /// </summary>
        private Recognition.ValidityContainer _validity;

        #endregion Private Member

        #region Public Properties

        /// <summary>
        /// Indiziert ob gerade eine programmgesteuerte Zuweisung eines Wertes stattfindet.
        /// </summary>
        public bool SettingValueInProgress { get; set; }

        /// <summary>
        /// Der in der Zelle angezeigte Text.
        /// <para>Der Text kann vom InternalValue abweichen sobalt der Wert formatiert wird.</para>
        /// </summary>
        public string TextValue
        {
            get
            {
                return $"{Value}";
            }

            set
            {
                // The cast makes this a reference comparison, so an equal string held in another
                // instance is still assigned to Value.
                if (Value != (object)value)
                    Value = value;
            }
        }

        /// <summary>
        /// Der eigentliche Wert der Zelle ohne formatierung.
        /// </summary>
        public object InternalValue
        {
            get
            {
                return _internalValue;
            }

            set
            {
                // A column typed as IValueRow accepts only an IValueRow or null. Anything else
                // throws NotSupportedException before it is stored.
                if (ValueType == typeof(Recognition.IValueRow))
                {
                    if (value != null && !(value is Recognition.IValueRow))
                    {
                        throw new NotSupportedException("ValueRow expected!");
                    }
                }

                _internalValue = value;
            }
        }

        /// <summary>
        /// <para>Der eigentliche Wert der Zelle als decimal formatiert.</para>
        /// Double und ValueRow der Zelle werden auch als decimal interpretiert.
        /// Alle anderen Types liefern null.
        /// </summary>
        public decimal? InternalDecimal
        {
            get
            {
                if (_internalValue != null)
                {
                    if (_internalValue is decimal)
                        return (decimal)_internalValue;

                    // Convert.ToDecimal turns 12.5 into 12.5m. It throws OverflowException for
                    // NaN, infinity or values outside the decimal range. Strings give null even
                    // when they hold digits.
                    if (_internalValue is double)
                        return Convert.ToDecimal((double)_internalValue);

                    if (_internalValue is Recognition.IValueRow)
                        return (_internalValue as Recognition.IValueRow).DecimalValue;
                }

                return null;
            }
        }
        /// <summary>
        /// <para>Wenn der <see cref="InternalValue"/> als <see cref="Recognition.IValueRow"/> interpretiert werden kann wird das zugehörige Object hier ausgegeben.</para>
        /// </summary>
        public LearningValueOject.ValueRow InternalValueRow
        {
            get
            {
                // Casts to the concrete ValueRow, so an IValueRow of another class gives null here
                // even though InternalDecimal still reads it.
                return _internalValue as LearningValueOject.ValueRow;
            }
        }

        #region Mit CaptureThis-Logik verknüpfte Werte -----------

        /// <summary>
        /// <para>IN ARBEIT</para>
        /// Die Region des aktuellen Value im Direktem Vergleich zwischen Dokumenten.
        /// </summary>
        [Obsolete("Kann noch nicht verwendet werden da Region nicht mit befüllt wird")]
        public Rectangle Region
        {
            get
            {
                return _region;
            }

            set
            {
                if (_region != value)
                    _region = value;
            }
        }

        /// <summary>
        /// <para>IN ARBEIT</para>
        /// Die Seite in der der Value auftritt.
        /// </summary>
        [Obsolete("Kann noch nicht verwendet werden da Page nicht mit befüllt wird")]
        public int Page
        {
            get
            {
                return _page;
            }

            set
            {
                if (_page != value)
                    _page = value;
            }
        }
        #endregion
        #endregion

        #region Public Functions

        /// <summary>
        /// Übersichtsinformationen über die Zelle ausgeben.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"Text: {TextValue}, InternalValue: {_internalValue}, Region: {_region}, Validity: {_validity}";
        }
        #endregion

        #region Public Members

        /// <summary>
        /// <para>Der Name der Spalte, entspricht dem Completion-Feldnamen.</para>
        /// </summary>
        public string FieldName
        {
            // Throws NullReferenceException while the cell belongs to no column.
            get { return OwningColumn.Name; }
        }
        
        /// <summary>
        /// Gültigkeit des Wertes.
        /// </summary>
        public Recognition.ValidityContainer Validity
        {
            get
            {
                // Created lazily with ValidityState.Unknown, so the getter never returns null,
                // even after null has been assigned.
                if (_validity == null)
                    _validity = new Recognition.ValidityContainer(Recognition.ValidityState.Unknown);

                return _validity;
            }

            set
            {
                if (_validity != value)
                {
                    _validity = value;
                }
            }
        }

        /// <summary>
        /// Ist die Zelle leer.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty needs both: no internal value, and text that is null or whitespace.
                // Internal null with text "  " is empty; internal 0 with text "" is not.
                return _internalValue == null && (Value == null || string.IsNullOrWhiteSpace(TextValue));
            }
        }

        /// <summary>
        /// Setzt den Inhalt mit der unterstützung der Highlighting-Funktion.
        /// </summary>
        /// <param name="text">Wert</param>
        /// <param name="internalValue"></param>
        /// <param name="validityState">Sicherheit des Wertes</param>
        /// <param name="region">Trefferbereich, nicht auslesbare Werte auf Rectangle.Emty</param>
        /// <param name="alternatives"></param>
        /// <returns>Sind änderungen vorgenommen worden für nachgelagerte Prüfungen.</returns>
        public bool Set(string text, object internalValue, Recognition.ValidityContainer validityState, Rectangle region, List<string> alternatives)
        {
            var changed = false;
            var hightlightInvokeRequiered = false;
            if (this.Region != region)
            {
                Region = region;
                changed = true;
            }

            if (Validity != validityState)
            {
                // Only a different State counts. A new container with the same State is not taken
                // over. A null validityState stores null, which the getter then replaces with
                // Default.
                if (Validity == null || validityState == null || Validity.State != validityState.State)
                {
                    Validity = validityState;
                    changed = true;
                }
            }

            if (!Equals(InternalValue, internalValue))
            {
                InternalValue = internalValue;
                changed = true;
            }

            if(Alternatives != alternatives)
            { 
                // The list is replaced only when its nullness or Count differs; the same count
                // with other items keeps the old list. Going from null to an empty list replaces
                // it without counting as a change.
                if(Alternatives!=null && alternatives!=null && Alternatives.Count != alternatives.Count || (Alternatives == null && alternatives != null) || (Alternatives != null && alternatives == null))
                {
                    if (!(Alternatives == null && alternatives != null) || alternatives.Any())
                    { 
                        changed = true;
                    }

                    Alternatives = alternatives;
                }
            }

            if (TextValue != text)
            {
                TextValue = text;
                // A text change clears changed, so this overload then raises no CellValueChanged,
                // yet it still returns true.
                changed = false;
                hightlightInvokeRequiered = true;
            }

            if (changed)
            {
                RaiseCellValueChanged();
            }

            // The result is true when text, region, validity, internal value or alternatives
            // changed.
            hightlightInvokeRequiered |= changed;

            return hightlightInvokeRequiered;
        }

        /// <summary>
        /// Löscht den ErrorText und meldet die Änderung des Zellwertes.
        /// </summary>
        private void RaiseCellValueChanged()
        {
            ErrorText = string.Empty;
            DataGridViewCellEventArgs e = new DataGridViewCellEventArgs(ColumnIndex, RowIndex);

            RaiseCellValueChanged(e);
        }

        /// <summary>
        /// Setzt den Inhalt der Zelle zurück.
        /// </summary>
        public void Reset()
        {
            ErrorText = string.Empty;

            // Resets to no text, no value, Default validity, an empty region and a new empty list.
            // Whether anything changed is not reported.
            Set(null, null, Recognition.ValidityContainer.Default, Rectangle.Empty, new List<string>());
        }

        public bool Set(string text, object internalValue, Recognition.ValidityContainer validity) => Set(text, internalValue, new List<string>(), validity);

        public bool Set(string text, object internalValue, List<string> alternatives, Recognition.ValidityContainer validity = null)
        {
            var changed = false;
            var hightlightInvockeRequiered = false;

            if (validity != null)
            {
                if (Validity != null && Validity.State == validity.State && validity.Source == Validity.Source)
                {
                    hightlightInvockeRequiered = false;
                }
                // This is a reference comparison: any other container instance is taken over and
                // asks for highlighting, even with equal State and Source.
                if (Validity != validity)
                {
                    Validity = validity;
                    hightlightInvockeRequiered = true;
                }
            }

            if (!Equals(InternalValue, internalValue))
            {       
                // A new internal value drops the region of the previous one.
                Region = Rectangle.Empty;

                InternalValue = internalValue;

                changed = true;
            }

            // set region to Rectangle.Empty is not actually a change that influence the highlight; so we should not explicitly set display-value highlight required!
            hightlightInvockeRequiered = hightlightInvockeRequiered || changed;

            if (TextValue != text)
            {
                TextValue = text;
                changed = true;
                // A text change returns true but stops CellValueChanged from being raised here,
                // even when the internal value or validity changed too.
                hightlightInvockeRequiered = false;
            }

            // Always takes the caller's list instance, null included, without any comparison.
            Alternatives = alternatives;

            if (hightlightInvockeRequiered)
            {
                RaiseCellValueChanged();
            }

            changed |= hightlightInvockeRequiered;

            return changed;
        }

        public bool Set(ICompletionCell otherCell)
        {
            // Copies text, internal value, validity and the alternatives list instance, but not
            // the region.
            return Set(otherCell.TextValue, otherCell.InternalValue, otherCell.Alternatives,otherCell.Validity);
        }

        /// <summary>
        /// Setzt den Inhalt anhand des internen Wertes.
        /// </summary>
        /// <param name="internalValue"></param>
        /// <param name="alternatives"></param>
        /// <param name="validity"></param>
        /// <returns></returns>
        public bool Set(object internalValue, List<string> alternatives, Recognition.ValidityContainer validity = null)
        {
            if (internalValue is Recognition.IValueRow)
            {
                var valueRow = internalValue as Recognition.IValueRow;
                return Set(valueRow.DisplayValue, valueRow, alternatives,validity);
            }

            if (internalValue is decimal)
            {
                // Decimals are shown with two places in the current culture, e.g. 3.456m becomes
                // "3.46", or "3,46" in German.
                return Set(((decimal)internalValue).ToString("0.00"), internalValue, alternatives, validity);
            }

            // null becomes "", and any other value its ToString text.
            return Set(internalValue?.ToString() ?? "", internalValue, alternatives, validity);
        }

        public void SetValue(object value)
        {
            // Goes around Set: nothing is compared, validity and alternatives stay as they are,
            // and this cell raises no CellValueChanged itself. The IValueRow type check of
            // InternalValue still applies.
            InternalValue = value;
            Value = value;
        }

        #endregion Public Methods

        public List<string> Alternatives
        {
            get
            {
                return _alternatives;
            }
            set
            {
                // Accepts null, so readers of Alternatives must allow for a null list.
                _alternatives = value;
            }
        }
#region Explicitly Implemented Interface Members
        int ICompletionCell.ColumnIndex
        {
            get { return ColumnIndex; }
        }

        DataGridViewRow ICompletionCell.OwningRow
        {
            get { return OwningRow; }
        }

        string ICompletionCell.ToolTipText
        {
            get { return ToolTipText; }
            set { ToolTipText = value; }
        }
        #endregion Explicitly Implemented Interface Members
    }
}
