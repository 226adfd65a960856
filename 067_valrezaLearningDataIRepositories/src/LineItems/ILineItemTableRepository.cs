using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of LineItemTableRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILineItemTableRepository : IRepository, IDisposable
    {
        void InsertDataTable(LineItemTable lineItemTable);
        void DeleteDataTable(LineItemTable lineItemTable);
        void UpdateDataTable(LineItemTable lineItemTable);
        LineItemTable GetById(int lineItemTableId);
        LineItemTable GetLineItemTable(string tableName);
        List<LineItemTable> GetTables();
    }
}
