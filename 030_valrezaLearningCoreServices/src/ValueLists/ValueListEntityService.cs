/*
 * Converts between value-list rows and typed entities. GetAll loads the list's data rows and wraps
 * each in a TEntity; Update writes the entities' rows back as the list's RowsForDb before saving
 * the list through the value-list service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListEntities;

namespace valreza.Learning.Core.Services.ValueLists
{
	public class ValueListEntityService : IValueListEntityService
	{
		private readonly IValueListService _valueListService;

		private readonly IValueListServiceTemp _valueListServiceTemp;

		public ValueListEntityService(IValueListService valueListService, IValueListServiceTemp valueListServiceTemp)
		{
			_valueListService = valueListService ?? throw new ArgumentNullException(nameof (valueListService));
			_valueListServiceTemp = valueListServiceTemp ?? throw new ArgumentNullException(nameof (valueListServiceTemp));
		}

		public IEnumerable<TEntity> GetAll<TEntity>(IValueList valueList) where TEntity : ValueListEntityBase
		{
			var list = _valueListServiceTemp.LoadRows(valueList, CaptureThis.Common.Recognition.ValueLists.ValueListRow.ValueListRowGroupLoadType.Data);
			// ToList runs the construction immediately, so constructor errors surface here rather
			// than during later enumeration.
			var list2 = list.Select(row => this.Create<TEntity>(valueList, row)).ToList();
			return list2;
		}

		private TEntity Create<TEntity>(IValueList valueList, CaptureThis.Common.Recognition.ValueLists.ValueListRow row) where TEntity : ValueListEntityBase
		{
			var entityType = typeof (TEntity);
			// TEntity needs a public constructor taking the value list and the row; otherwise
			// Activator throws at runtime.
			return (TEntity) Activator.CreateInstance(entityType, valueList, row);
		}

		public void Update(IValueList valueList, IEnumerable<ValueListEntityBase> entities)
		{
			valueList.RowsForDb = entities.Select(entity => entity.ValueListRow).ToList();
			_valueListService.Update(valueList);
		}
	}
}
