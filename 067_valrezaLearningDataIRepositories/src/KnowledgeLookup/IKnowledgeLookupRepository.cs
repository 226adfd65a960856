/*
 * Defines the lookups that check a value against known reference data. Each IsKnown method takes
 * one candidate value and answers true or false, covering zip codes, countries, cities, names,
 * companies, bank and tax data, and organization value lists addressed by list and column ids. The
 * remaining methods return candidate lists instead of a yes or no, such as cities or countries for
 * a zip code.
 */
using valreza.AF.Data.Repositories;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories.KnowledgeLookup
{
    /// <summary>
    /// Contract of KnowledgeLookupNormalizedValueRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IKnowledgeLookupRepository : IRepository, IDisposable
    {
        bool IsKnownZipCode(string value);
        bool IsKnownOrganizationvalreZaValue(string value, int valueListId, int valueListColumnId);
        bool IsKnownOrganizationvalreZaValueBySoundEx(string value, int valueListId, int valueListColumnId);
        bool IsKnownCountryCode(string value);
        bool IsKnownCountryName(string value);
        /// <summary>
        /// Besides the city name, this check takes the list of countries the city may belong to.
        /// </summary>
        bool IsKnownCity(string value, List<string> possibleCountries);
        bool IsKnownCompany(string company);
        bool IsKnownSalutation(string salutation);
        bool IsKnownFirstname(string value);
        bool IsKnownSurname(string value);
        bool IsKnownStreet(string street);
        bool IsKnownVatId(string vatId);
        bool IsKnownTaxNo(string taxNo);
        bool IsKnownIban(string iban);
        bool IsKnownBankAccount(string bankAccount);
        bool IsKnownBankCode(string bankCode);
        bool IsKnownDescription(string value);
        bool IsKnownTitle(string value);
        bool IsKnownDepartment(string value);
        List<string> GetCityByZipCode(string value);
        List<string> GetCountryByZipCode(string value);
        /// <summary>
        /// Argument order is result column index, then value list id, then search column index,
        /// then the searched value.
        /// </summary>
        List<string> GetValueByCopmanyOrganizationsLevelSearchValue(int valueListColumnIndexResult, int valueListId, int valueListColumnIndexSearch, string value);
        bool IsKnownUnidentifiedContent(string value);
    }
}
