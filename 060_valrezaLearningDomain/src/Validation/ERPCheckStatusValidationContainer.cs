/*
 * Holds the nine string status fields of one named ERP check and treats them as a single unit.
 * Each field is named "FactualCheck" + check name + suffix. GetStateFields lists the fields in a
 * fixed order, and StateChanged, Reset, UpdateDefaultValidityByStatus and GetWorst all walk that
 * list. StateChanged is worked out from the fields on every read, and setting it pushes the value
 * down to each field. DeepCopy, Equals and GetHashCode cover the name and all nine fields.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation
{
	/// <summary>
	/// Container class holding all <see cref="ValidationInputField{T}"/>s for checking erp fields, retrieving erp checks etc.
	/// Uses string fields so far only.
	/// </summary>
	public class ERPCheckStatusValidationContainer : IEquatable<ERPCheckStatusValidationContainer>
	{
		#region Private Attributes

		/// <summary>
		/// Overwritten on every read of StateChanged, so it only holds the last computed or
		/// assigned value.
		/// </summary>
		private bool _stateChanged;

		#endregion

		#region Public Properties

		/// <summary>
		/// Name of the value list to check, i.e. "OrderRowCheck".
		/// </summary>
		public string Name { get; set; }

		#endregion Public Properties

		public override string ToString()
		{
			// Reading StateChanged here scans all fields and rewrites _stateChanged as a side
			// effect.
			return $"{nameof(Name)}: {Name}, {nameof(StateChanged)}: {StateChanged}";
		}

		public ERPCheckStatusValidationContainer(string name)
		{
			// Only these seven names are accepted, compared case-sensitively; any other value,
			// null included, throws NotSupportedException carrying the name.
			if (name != "ArticleRowCheck" && name != "OrderCheck" && name != "OrderRowCheck" && name != "DeliveryCheck" &&
				name != "DeliveryRowCheck" && name != "JobNumberCheck" && name != "JobNumberRowCheck")
				throw new NotSupportedException(name);

			Name = name;
			// For "OrderRowCheck" this field is named
			// "FactualCheckOrderRowCheckNumberOnDocumentStatus"; the other eight follow the same
			// pattern.
			NumberOnDocumentStatus = new ValidationInputField<string>(
				"FactualCheck" + name + "NumberOnDocumentStatus");
			NumberInReferenceSystemUniqueStatus = new ValidationInputField<string>(
				"FactualCheck" + name + "NumberInReferenceSystemUniqueStatus");
			RowmatchStatus = new ValidationInputField<string>("FactualCheck" + name + "RowmatchStatus");
			SenderStatus = new ValidationInputField<string>("FactualCheck" + name + "SenderStatus");
			ServicePeriodStatus = new ValidationInputField<string>("FactualCheck" + name + "ServicePeriodStatus");
			QuantityStatus = new ValidationInputField<string>("FactualCheck" + name + "QuantityStatus");
			UnitPriceAmountStatus = new ValidationInputField<string>("FactualCheck" + name + "UnitPriceAmountStatus");
			AmountStatus = new ValidationInputField<string>("FactualCheck" + name + "AmountStatus");
			LockedStatus = new ValidationInputField<string>("FactualCheck" + name + "LockedStatus");
		}

		#region Public Capture Fields

		/// <summary>
		/// The setters are private, so only the constructor and DeepCopy replace field instances.
		/// </summary>
		public ValidationInputField<string> NumberOnDocumentStatus { get; private set; }

		public ValidationInputField<string> NumberInReferenceSystemUniqueStatus { get; private set; }

		public ValidationInputField<string> RowmatchStatus { get; private set; }

		public ValidationInputField<string> SenderStatus { get; private set; }

		public ValidationInputField<string> ServicePeriodStatus { get; private set; }

		public ValidationInputField<string> QuantityStatus { get; private set; }

		public ValidationInputField<string> UnitPriceAmountStatus { get; private set; }

		public ValidationInputField<string> AmountStatus { get; private set; }

		public ValidationInputField<string> LockedStatus { get; private set; }

		#endregion

		/// <summary>
		/// Indicates if any of the [*Status]-fields have been changed in the validation.
		/// </summary>
		public bool StateChanged
		{
			get
			{
				// Cleared before the scan so a read returns false once no field is marked changed;
				// the loop stops at the first changed field.
				_stateChanged = false;
				var values = GetStateFields();
				foreach (var validationInputField in values)
				{
					if (validationInputField.StateChanged)
					{
						_stateChanged = true;
						break;
					}
				}

				return _stateChanged;
			}
			set
			{
				// The comparison reads StateChanged, which first brings the cached flag in line
				// with the fields.
				if (StateChanged != value)
				{
					// Only reached when the value differs from the current aggregate, and then
					// written to every field, so true marks all nine fields and false clears all
					// nine.
					_stateChanged = value;
					var values = GetStateFields();
					foreach (var validationInputField in values)
						validationInputField.StateChanged = _stateChanged;
				}
			}
		}

		public ERPCheckStatusValidationContainer DeepCopy()
		{
			// The constructor checks Name again, so copying a container whose public Name was
			// later set to an unsupported value throws. The fields it creates are then replaced by
			// copies.
			var res = new ERPCheckStatusValidationContainer(Name);
			res.NumberOnDocumentStatus = NumberOnDocumentStatus.DeepCopy();
			res.NumberInReferenceSystemUniqueStatus = NumberInReferenceSystemUniqueStatus.DeepCopy();
			res.RowmatchStatus = RowmatchStatus.DeepCopy();
			res.SenderStatus = SenderStatus.DeepCopy();
			res.ServicePeriodStatus = ServicePeriodStatus.DeepCopy();
			res.QuantityStatus = QuantityStatus.DeepCopy();
			res.UnitPriceAmountStatus = UnitPriceAmountStatus.DeepCopy();
			res.AmountStatus = AmountStatus.DeepCopy();
			res.LockedStatus = LockedStatus.DeepCopy();
			// Because the setter only writes on a difference, this aligns the copied fields' flags
			// with this container's aggregate only when the copy reports otherwise.
			res.StateChanged = StateChanged;

			return res;
		}

		public bool Equals(ERPCheckStatusValidationContainer other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// StateChanged is derived from the fields. The static object.Equals calls handle null
			// fields and defer to the field type's own Equals.
			return Name == other.Name
				   && StateChanged.Equals(other.StateChanged) &&
				   Equals(NumberOnDocumentStatus, other.NumberOnDocumentStatus) &&
				   Equals(NumberInReferenceSystemUniqueStatus, other.NumberInReferenceSystemUniqueStatus) &&
				   Equals(RowmatchStatus, other.RowmatchStatus) &&
				   Equals(SenderStatus, other.SenderStatus) && Equals(ServicePeriodStatus, other.ServicePeriodStatus) &&
				   Equals(QuantityStatus, other.QuantityStatus) &&
				   Equals(UnitPriceAmountStatus, other.UnitPriceAmountStatus) && Equals(AmountStatus, other.AmountStatus)
				   && Equals(LockedStatus, other.LockedStatus);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Exact type match, so an instance of a derived type never equals a base instance.
			if (obj.GetType() != GetType())
				return false;
			return Equals((ERPCheckStatusValidationContainer)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Uses the usual multiply-by-397-and-XOR combination, wrapping on overflow inside
				// unchecked. StateChanged is left out, which keeps equal objects hashing alike.
				int hashCode = Name != null ? Name.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ (NumberOnDocumentStatus != null ? NumberOnDocumentStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^
						   (NumberInReferenceSystemUniqueStatus != null
							   ? NumberInReferenceSystemUniqueStatus.GetHashCode()
							   : 0);
				hashCode = (hashCode * 397) ^ (RowmatchStatus != null ? RowmatchStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (SenderStatus != null ? SenderStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (ServicePeriodStatus != null ? ServicePeriodStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (QuantityStatus != null ? QuantityStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (UnitPriceAmountStatus != null ? UnitPriceAmountStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (AmountStatus != null ? AmountStatus.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (LockedStatus != null ? LockedStatus.GetHashCode() : 0);
				return hashCode;
			}
		}

		/// <summary>
		/// Returns all fields called [*Status].
		/// </summary>
		/// <returns></returns>
		public List<ValidationInputField<string>> GetStateFields()
		{
			// A new list is built on each call, so changing it does not affect the container. Its
			// order is the scan order for every caller.
			List<ValidationInputField<string>> values = new List<ValidationInputField<string>>();
			values.Add(NumberOnDocumentStatus);
			values.Add(NumberInReferenceSystemUniqueStatus);
			values.Add(RowmatchStatus);
			values.Add(SenderStatus);
			values.Add(ServicePeriodStatus);
			values.Add(QuantityStatus);
			values.Add(UnitPriceAmountStatus);
			values.Add(AmountStatus);
			values.Add(LockedStatus);

			return values;
		}

		/// <summary>
		/// Return all [ISimpleValidationInputField]s
		/// </summary>
		/// <returns></returns>
		public List<ISimpleValidationInputField> GetCells()
		{
			// The same nine fields in the same order as GetStateFields, typed for callers that
			// need the non-generic interface.
			List<ISimpleValidationInputField> values = new List<ISimpleValidationInputField>();
			values.Add(NumberOnDocumentStatus);
			values.Add(NumberInReferenceSystemUniqueStatus);
			values.Add(RowmatchStatus);
			values.Add(SenderStatus);
			values.Add(ServicePeriodStatus);
			values.Add(QuantityStatus);
			values.Add(UnitPriceAmountStatus);
			values.Add(AmountStatus);
			values.Add(LockedStatus);

			return values;
		}

		/// <summary>
		/// Update all caption fields in [status] and [state]
		/// </summary>
		/// <summary>
		/// Clears every status field, so the check can run again from the start.
		/// </summary>
		public void Reset()
		{
			foreach (var field in GetStateFields())
				field.Clear();
		}

		/// <summary>
		/// Only fields still at ValidityContainer.Default change. "OK" becomes SafeByDatabase,
		/// "NOK" becomes WrongByDatabase, and null or whitespace becomes UnsafeByDatabase; any
		/// other value, such as "NOKR", stays Default. Matching is case-sensitive.
		/// </summary>
		public void UpdateDefaultValidityByStatus()
		{
			List<ValidationInputField<string>> values = GetStateFields();
			foreach (ValidationInputField<string> field in values)
			{
				if (field.Validity == ValidityContainer.Default)
				{
					if (field.Value == "OK")
					{
						field.Validity = ValidityContainer.SafeByDatabase;
					}
					else if (field.Value == "NOK")
					{
						field.Validity = ValidityContainer.WrongByDatabase;
					}
					else if (string.IsNullOrWhiteSpace(field.Value))
					{
						field.Validity = ValidityContainer.UnsafeByDatabase;
					}
				}
			}
		}

		/// <summary>
		/// Returns the "worst" of all *Status fields in the correct order. Possible outcoming values are "NOK","NOKR","NotProcessed"
		/// "Unknown","" or "OK".
		/// </summary>
		/// <returns>Worst of all Score fields or <see cref="InternalNameSimpleCheckStatusMapper.UNDEFINED"/> if no field contains a legal value.</returns>
		public string GetWorst(bool ignoreEmptyState = false)
		{
			// Collects distinct values. When ignoreEmptyState is false, null and "" are each kept
			// as entries. Example: values "OK", "", "NOK", "OK" give ["OK","", "NOK"], or
			// ["OK","NOK"] when empty states are ignored. Ranking is left to
			// InternalNameSimpleCheckStatusMapper.GetWorst.
			List<string> allStatesFound = new List<string>();
			List<ValidationInputField<string>> stateFields = GetStateFields();
			foreach (ValidationInputField<string> validationInputField in stateFields)
			{
				string state = validationInputField.Value;
				if (ignoreEmptyState)
				{
					if (string.IsNullOrWhiteSpace(state))
					{
						continue;
					}
				}

				if (!allStatesFound.Contains(state))
				{
					allStatesFound.Add(state);
				}
			}
			string worst = InternalNameSimpleCheckStatusMapper.GetWorst(allStatesFound);
			return worst;
		}
	}

	public static class ERPCheckStatusValidationContainerExtensions
	{
		/// <summary>
		/// The empty state is the unknown one: without includeUnknown the worst is taken over the fields that have a state.
		/// </summary>
		public static string GetWorst(this ERPCheckStatusValidationContainer container, bool includeUnknown)
		{
			// includeUnknown true maps to ignoreEmptyState false, so empty values take part in the
			// ranking.
			return container.GetWorst(ignoreEmptyState: !includeUnknown);
		}
	}
}
