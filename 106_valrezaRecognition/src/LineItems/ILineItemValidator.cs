using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition.LineItems
{
	/// <summary>
	/// Interface for process line-items validation
	/// </summary>
	public interface ILineItemValidator
	{
		#region Methods

		/// <summary>
		/// Run the validation process
		/// </summary>
		void Validate(LineItemDataTable table);

		#endregion

		List<LineItemStructureConfiguration> Structures { get; set; }
	}
}
