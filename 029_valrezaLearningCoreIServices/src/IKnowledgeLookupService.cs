/*
 * Declares checks that test text, such as OCR item text, against known zip codes, countries,
 * cities, companies, names, streets, tax and bank identifiers, titles and departments, each
 * returning a KnowledgeLookupResult. It also offers getters for keyword and value lists, a regex
 * search by field type internal name, street keyword tests and a settable UseMasterData property.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
  public interface IKnowledgeLookupService : IService
  {
    KnowledgeLookupResult IsKnownZipCode(string zipCode);
    KnowledgeLookupResult IsKnownCountry(string countryCode);
    /// <summary>
    /// This is the only IsKnown check with a second argument, a list of possible countries, and its
    /// List&lt;string&gt; type matches what GetCountryByZipCode returns.
    /// </summary>
    KnowledgeLookupResult IsKnownCity(string city, List<string> possibleCountries);
    KnowledgeLookupResult IsKnownCompany(string company);
    KnowledgeLookupResult IsKnownSalutation(string salutation);
    KnowledgeLookupResult IsKnownFirstname(string firstname);
    KnowledgeLookupResult IsKnownSurname(string surname);
    KnowledgeLookupResult IsKnownStreet(string street);
    KnowledgeLookupResult IsKnownVatId(string vatId);
    KnowledgeLookupResult IsKnownTaxNo(string taxNo);
    KnowledgeLookupResult IsKnownIban(string iban);
    KnowledgeLookupResult IsKnownBankAccount(string bankAccount);
    KnowledgeLookupResult IsKnownBankCode(string bankCode);
    KnowledgeLookupResult IsKnownTitle(string ocrItemText);
    KnowledgeLookupResult IsKnownDepartment(string ocrItemText);

    /// <summary>
    /// Both zip code lookups return lists, so one zip code may yield several cities or countries.
    /// </summary>
    List<string> GetCityByZipCode(string ocrItemText);
    List<string> GetCountryByZipCode(string value);
    List<string> GetSalutations();
    List<string> GetTitles();
    KnowledgeLookupResult IsKnownUnidentifiedContent(string ocrItemText);
    List<string> GetUnidentifiedContent();
    List<string> FindRegExMatch(string text, string internalFieldTypeName);
    KnowledgeLookupResult IsKnownCountryName(string value);
    /// <summary>
    /// Marked Obsolete with a message, so any call produces a compiler warning.
    /// </summary>
    [Obsolete("Do not use")]
    List<string> GetStreetKeywordList();
    List<string> GetDepartments();
    List<string> GetCompanyKeywordList();
    KnowledgeLookupResult IsKnownDescription(string value);
    List<string> GetCitiesKeywordList();
    bool UseMasterData { get; set; }
    bool StartWithStreetBuzzword(string input);
    bool EndWithStreetBuzzword(string input);
  }
}
