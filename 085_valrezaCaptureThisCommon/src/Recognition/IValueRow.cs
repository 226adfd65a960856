using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Wrapper interface. Eine ARow kann es in anderen Produkten (AF-Versionen) ebenfalls geben, die ChacheRow implementiert dieses Interface.
    /// </summary>
    public interface IValueRow
    {
        #region IValueRow Members

        /// <summary>
        /// Id is a string and ClientId an int, so rows are matched by their string key.
        /// </summary>
        string Id { get; set; }
        int ClientId { get; set; }
        string Key { get; }
        string Text { get; }
        string DisplayValue { get; }
        string ExportValue { get; }
        /// <summary>
        /// Value is untyped. DecimalValue is null when the row has no numeric value.
        /// </summary>
        object Value { get; }
        decimal? DecimalValue { get; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is Dummy.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Dummy; otherwise, <c>false</c>.
        /// </value>
        bool IsDummy { get; set; }
        /// <summary>
        /// Gets the row data Dictionary.
        /// </summary>
        /// <value>
        /// The row data.
        /// </value>
        Dictionary<string, object> RowData { get; }

        string InternalNameOfValueList { get; }

        /// <summary>
        /// Combined strings of the key with text or display value, built for display.
        /// </summary>
        string KeyAndText { get; }
        string KeyAndDisplayValue { get; }
        string FullRowText { get; }

        /// <summary>
        /// RowData
        /// </summary>
        /// <param name="columnNames">column and sub column names</param>
        /// <returns></returns>
        object TryGetRowData(params string[] columnNames);

        /// <summary>
        /// Generic form of TryGetRowData. The column names go from a column down into its sub
        /// columns.
        /// </summary>
        T TryGetRowData<T>(params string[] columnNames);

        #endregion
    }
}
