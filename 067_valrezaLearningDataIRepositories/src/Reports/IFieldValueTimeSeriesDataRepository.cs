using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Reports;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Reports
{
    /// <summary>
    /// Contract of FieldValueTimeSeriesDataRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IFieldValueTimeSeriesDataRepository : IRepository, IDisposable
    {
        void WriteFieldValueTimeSeriesData(FieldValueTimeSeriesData data);
        void WriteFieldValueTimeSeriesData(IEnumerable<FieldValueTimeSeriesData> data);
    }
}
