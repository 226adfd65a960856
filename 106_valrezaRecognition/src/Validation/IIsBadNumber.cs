namespace valreza.Recognition.Validation
{
	/// <summary>
	/// Checks whether or not the combination of supplier and invoice number
	/// is valid. 
	/// </summary>
	public interface IIsBadNumber
	{
		/// <summary>
		/// Determines whether the specified SupplierId is a bad number.
		/// </summary>
		/// <param name="supplierId">The supplier identifier.</param>
		/// <param name="invoiceNo">The invoice no.</param>
		/// <returns>
		/// 	<c>true</c> if the specified supplier and invoice number is bad; otherwise, <c>false</c>.
		/// </returns>
		bool IsBadNumber(string supplierId, string invoiceNo);
	}
}
