/*
 * Prunes receiver-address recognition results that lie outside the recognized receiver region of a
 * document. The public entry point reads the regions found for the ReceiverRegion field and
 * gathers the receiver-address results. It then uses the private helper to find results whose page
 * and rectangle miss every region, and removes those alternatives or whole results from the
 * container's document.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services
{
	public class ReceiverRegionTools
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(ReceiverRegionTools));

		/// <summary>
		/// A result counts as outside when it has no region, when its page is below 1, or when no
		/// receiver region on its own page intersects it. For example, a result on page 2 is
		/// outside if the only region is on page 1, even if the rectangles overlap.
		/// </summary>
		private static IEnumerable<RecognitionResult> GetOutOfRegionResults(List<RecognitionResult> receiverRegions, List<RecognitionResult> recognitionResults)
		{
			List<RecognitionResult> outOfRegion = new List<RecognitionResult>();
			foreach (RecognitionResult result in recognitionResults)
			{
				if (result.Region.IsEmpty || result.Page < 1)
				{
					outOfRegion.Add(result);
				}
				else
				{
					IEnumerable<RecognitionResult> regionsForPage = receiverRegions.Where((RecognitionResult x) => x.Page == result.Page);
					if (!regionsForPage.Any((RecognitionResult x) => x.Region.IntersectsWith(result.Region)))
					{
						outOfRegion.Add(result);
					}
				}
			}
			return outOfRegion;
		}

		public static void RemoveReceiverResultsOutsideReceiverRegion(RecognitionContainer container)
		{
			try
			{
				IFieldService fieldServices = IoC_Kernel.Kernel.Instance.Get<IFieldService>(new Ninject.Parameters.IParameter[0]);
				Field receiverRegionField = fieldServices.GetFieldByInternalName("ReceiverRegion");
				// With no recognized regions nothing is removed, so documents lacking a receiver
				// region keep all their results.
				List<RecognitionResult> regions = FieldRegionRecognition.GetRecognizedRegions(container, receiverRegionField);
				if (regions.Any<RecognitionResult>())
				{
					List<RecognitionResult> receiverResults = new List<RecognitionResult>();
					// Results are copied into a separate list first, so later removals from the
					// document do not happen while its values are being enumerated.
					foreach (RecognitionResult currentResult in container.RecognitionDocument.Results.Values)
					{
						// A result qualifies by either its field name or its field's internal
						// name.
						if (ReceiverConstantFieldNames.IsReceiverAddressField(currentResult.FieldName) || ReceiverConstantFieldNames.IsReceiverAddressField(currentResult.InternalNameOfField))
						{
							receiverResults.Add(currentResult);
						}
					}
					// For results with alternatives only the alternatives are filtered, and the
					// result itself stays in the document even if every alternative is removed.
					foreach (RecognitionResult result in from x in receiverResults
					where x.AlternativeResults != null && x.AlternativeResults.Count > 0
				select x)
					{
						// The out-of-region items are gathered into a new list before removal, so
						// removing from AlternativeResults does not disturb the loop.
						IEnumerable<RecognitionResult> outOfRegion = ReceiverRegionTools.GetOutOfRegionResults(regions, result.AlternativeResults);
						foreach (RecognitionResult item in outOfRegion)
						{
							result.AlternativeResults.Remove(item);
						}
					}
					IEnumerable<RecognitionResult> outOfRegions = ReceiverRegionTools.GetOutOfRegionResults(regions, (from x in receiverResults
					where x.AlternativeResults == null || x.AlternativeResults.Count == 0
				select x).ToList<RecognitionResult>());
					foreach (RecognitionResult result2 in outOfRegions)
					{
						// Removal is by FieldName, so an out-of-region result without alternatives
						// disappears from the document entirely.
						container.RecognitionDocument.Results.Remove(result2.FieldName);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged and swallowed, so removals made before the exception
				// remain in place.
				Log.Error(ex);
			}
		}
	}
}
