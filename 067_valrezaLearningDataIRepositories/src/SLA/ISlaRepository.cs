using System;
using System.Collections.Generic;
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
