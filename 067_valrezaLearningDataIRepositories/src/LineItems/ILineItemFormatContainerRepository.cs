/*
 * Declares the data access for line-item format containers: writing whole containers and reading
 * one back by an integer key, alongside the IRepository and IDisposable contracts.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of LineItemFormatContainerRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILineItemFormatContainerRepository : IRepository, IDisposable
    {
        void InsertLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer);
        void UpdateLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer);
        void DeleteLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer);
        /// <summary>
        /// Reads by the given fpId, an integer, while the write methods take the whole container.
        /// </summary>
        LineItemFormatContainer GetFormatData(int fpId);
    }
}
