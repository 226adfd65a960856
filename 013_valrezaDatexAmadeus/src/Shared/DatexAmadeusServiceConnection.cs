/*
 * Holds one authenticated session: the constructor logs in synchronously and keeps the token for
 * every later call. GetProjects stores each project number in a shared list, and GetTrades walks
 * that list to collect trades per project. GetTrades calls GetProjects itself when the list is
 * still empty. Exceptions are written to the console and turn into a null result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valreza.DatexAmadeus.Shared
{
    public class DatexAmadeusServiceConnection
    {
        private AmadeusApi AmadeusApi;
        private TokenResponse _tokenResponse;
        private readonly string _amadeusUrl;
        /// <summary>
        /// String forms of project numbers, which GetProjects appends to on each call and GetTrades
        /// iterates; it is never cleared.
        /// </summary>
        private List<string> _projectNumbers = new List<string>();

        /// <summary>
        /// Blocks on Login with Wait, so an exception thrown by Authenticate reaches the caller
        /// wrapped in an AggregateException. If Authenticate returns null instead, _tokenResponse
        /// stays null and later calls fail inside their try blocks.
        /// </summary>
        public DatexAmadeusServiceConnection(string amadeusUrl, int userNumber, string password, int amadeusMandant)
        {
            _amadeusUrl = amadeusUrl;
            Login(amadeusUrl, userNumber, password, amadeusMandant).Wait();
        }

        private async Task Login(string amadeusUrl, int userNumber, string password, int amadeusMandant)
        {
            AmadeusApi = new AmadeusApi();
            var credentialsRequest = AmadeusApi.CreateCredentialsRequest(amadeusMandant, userNumber, password);
            _tokenResponse = await AmadeusApi.Authenticate(amadeusUrl, credentialsRequest);
        }

        public async Task<IEnumerable<InvoiceBasketProjectResponse>> GetProjects()
        {
            try
            {
                var projects = await AmadeusApi.RetrieveProjects(_amadeusUrl, _tokenResponse.Token);
                foreach (var invoiceBasketItemResponse in projects)
                {
                    _projectNumbers.Add(invoiceBasketItemResponse.ProjectNumber.ToString());
                }
                return projects;
            }
            catch (Exception e)
            {
                Console.WriteLine("Probleme beim Abrufen der Projekte");
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// If GetProjects fails and leaves the list empty, the loop visits nothing and the method
        /// returns an empty list rather than null.
        /// </summary>
        public async Task<IEnumerable<InvoiceBasketTradeResponse>> GetTrades()
        {
            if (_projectNumbers.Count==0)
            {
                GetProjects().Wait();
            }
            var gewerkeListe = new List<string>();
            
            try
            {
                var alltrades = new List<InvoiceBasketTradeResponse>();
                int i = 1;
                gewerkeListe.Add("Projektnummer;Projekt;GewerkNummer;Gewerkbeschreibung");
                foreach (var projectNumber in _projectNumbers)
                {
                    // A null result for any project makes the inner foreach throw, so the catch
                    // ends the whole walk with null, even when earlier projects succeeded.
                    var trades = await AmadeusApi.RetrieveTrades(_amadeusUrl, _tokenResponse.Token, projectNumber);
                    foreach (var invoiceBasketItemResponse in trades)
                    {
                        // Trades with project number 0, the default when the field is absent, or
                        // with a blank project search code are left out of the result.
                        if (invoiceBasketItemResponse.ProjectNumber==0|| string.IsNullOrWhiteSpace(invoiceBasketItemResponse.ProjectSearchCode))
                        {
                            continue;
                        }
                        // Removes tabs and line breaks so each trade stays on one line of the
                        // semicolon-separated list. A null TradeDescription is treated as empty.
                        string replacement = System.Text.RegularExpressions.Regex.Replace(invoiceBasketItemResponse.TradeDescription ?? "", @"\t|\n|\r", "");
                        gewerkeListe.Add($"{invoiceBasketItemResponse.ProjectNumber};{invoiceBasketItemResponse.ProjectSearchCode};{invoiceBasketItemResponse.TradeNumber};{replacement}");
                        i=i+1;
                        alltrades.Add(invoiceBasketItemResponse);
                    }
                }
                
                return alltrades;
            }
            catch (Exception e)
            {
                Console.WriteLine("Probleme beim Abrufen der Gewerke");
                Console.WriteLine(e);
            }

            return null;
        }
    }

}
