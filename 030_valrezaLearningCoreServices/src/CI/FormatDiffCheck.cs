/*
 * Decides whether replacing one field type with another changes how the field is formatted or
 * recognized. The public overload compares the two recognition types first and only fetches
 * formats when they match. It then looks up each field type's attached formats through an
 * IFormatService resolved from the IoC kernel, and the private overload compares the two format
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using Ninject;

namespace valreza.Learning.Core.Services.CI
{
	public class FormatDiffCheck
	{
		/// <summary>
		/// Determines whether [is different format type] [the specified old field type].
		/// </summary>
		/// <param name="oldFieldType">Old type of the field.</param>
		/// <param name="newFieldType">New type of the field.</param>
		public bool IsDifferentFormatType(FieldType oldFieldType, FieldType newFieldType)
		{
			if (System.Diagnostics.Debugger.IsAttached)
			{
				valreza.AF.Common.Tools.DebugTools.BreakIfDebuggerIsAttached();
			}
			var old = oldFieldType;
			var new_ = newFieldType;
			// A differing recognition type is enough to count as a change, so format lookups
			// happen only when the two types match.
			if (old.FieldRecognitionType != new_.FieldRecognitionType)
				return true;

			IFormatService _formatService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFormatService>();
			// Each container carries only a field type id, so the format service is asked for the
			// formats attached to that field type.
			var containerOld = new CiDbContentContainer();
			containerOld.FieldTypeId = old.Id;

			var oldFormats = _formatService.GetAttachedFormats(containerOld, true, true).Select(f => f.RelatedFormat);
			var containerNew = new CiDbContentContainer();
			containerNew.FieldTypeId = new_.Id;
			var newFormats = _formatService.GetAttachedFormats(containerNew, true, true).Select(f => f.RelatedFormat);

			return IsDifferentFormatType(oldFormats, newFormats);
		}

		/// <summary>
		/// Returns true when the new set has fewer formats, or when some old format finds no new
		/// format whose FormatProvider.CompareTo against it returns true. An empty old set gives
		/// false.
		/// </summary>
		private bool IsDifferentFormatType(IEnumerable<Format> oldFormats, IEnumerable<Format> newFormats)
		{
			// The first test is implied by the second, so this comes down to new count < old
			// count. For example, 3 old and 2 new returns true, while 2 old and 3 new goes on to
			// the per-format check.
			if (oldFormats.Count() != newFormats.Count() && newFormats.Count() < oldFormats.Count())
				return true;
			else
				foreach (var oldFormat in oldFormats)
				{
					if (!newFormats.Any(x =>
						x.FormatProvider.CompareTo(oldFormat.FormatProvider)
						))
						return true;
				}
			return false;
		}
	}
}
