using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain;
using valreza.Data;
using System.Data.Common;
using valreza.AF.Data;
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
        LineItemFormatContainer GetFormatData(int fpId);
    }
}
