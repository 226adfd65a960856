/*
 * Project record returned by RetrieveProjects. Its public fields are bound by Newtonsoft just like
 * properties, and GetProjects reads ProjectNumber from each record.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class InvoiceBasketProjectResponse
    {
        public string SearchCode;
        public string Street;
        public string Country;
        public string PostalCode;
        public string City;
        public int CompanyNumber;
        public string CompanyName;
        public DateTime? ProjectStartOn;
        public DateTime? ProjectConstructionWorksBeginOn;
        public bool IsFinished;
        public string ProjectId;
        public int ProjectNumber;
    }
}
