/*
 * Serializable snapshot gathered for support: the document and its container, address, client,
 * supplier, profile, training data, log entries, product version and build time, licensing status,
 * app settings and a comment. SupportFileLoader rebuilds it from a zipped file's bytes.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Licensing;
using valreza.Workflow.Core;
using Document = valreza.Learning.Domain.ValueObjects.Support.Document;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    [Serializable]
    public class SupportData
    {
        public Document Document { get; set; }
        public DocumentContainer DocumentContainer { get; set; }
        public Address Address { get; set; }
        public TrainingData TrainingData { get; set; }
        public Client Client { get; set; }
        public Supplier Supplier { get; set; }
        public List<LogEntry> LogData { get; set; }
        public Profile Profile { get; set; }
        public Version ProductVersion { get; set; }
        public DateTime? BuildDateTime { get; set; }
        public string Comment { get; set; }
        public LicensingStatus LicensingStatus { get; set; }
        public AppSettings AppSettings { get; set; }
    }
}
