using System;
using System.Collections.Generic;
using System.Globalization;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.SLA;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.SLA
{
    /// <summary>
    /// Contract of SlaRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ISlaRepository : IRepository, IDisposable
    {
        Dictionary<DateTime, BankHoliday> GetBankHolidays(string districtOrCountry);
        Dictionary<DayOfWeek, BusinessDay> GetBusinessDays();
    }
}
