/*
 * Reads every row of a database table into Sender records and groups records that look like the
 * same company. The parameterless FindDublicates opens the connection and calls LoadAddresses,
 * which builds each Sender with CreateAddress. It then calls the per-record FindDublicates
 * overload for each address and finishes with WriteCsv. The overload and the loop share state: the
 * addresses list, allDublicates (ids already placed in some group) and dubletten (the groups). A
 * run can resume from binary checkpoint files in the current directory. Column and table names
 * must be set before the run, and an empty column name leaves that Sender field unset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Addresses;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;

namespace valreza.Learning.Core.Services.DublettenChecker
{
    public class DublettenChecker
    {
        /// <summary>
        /// Rebuilt by LoadAddresses on every run, so a list assigned through Adresses beforehand is
        /// discarded.
        /// </summary>
        private List<Sender> addresses;
        private DBConnection connection;
        private string accountNoColumn = "AccountNumber";
        private string bankcodeColumn = "BankCodeNumber";
        private string cityColumn = "Ort";
        private string phoneColumn = "Telefon";
        private string faxColumn = "Fax";
        private string supplierIdColumn = "id";
        private string vatidColumn = "SalesTaxIDNo";
        private string zipcodeColumn = "PLZ";
        private string companyColumn = "NameBuero";
        private string streetColumn = "Strasse";
        private string tablename = "Gutachter";
        /// <summary>
        /// Only when true does FindDublicates(Sender) go on to compare phone and fax after the name
        /// and street test fails.
        /// </summary>
        private bool findBranchOfficeSameCity = false;
        /// <summary>
        /// Ids of records already added to a group as matches; the overload skips them both as
        /// suppliers and as candidates, so a record joins at most one group that way.
        /// </summary>
        private List<string> allDublicates;
        private CompanyComparer companyComparer = new CompanyComparer();
        private PhoneFaxComparer phoneComparer = new PhoneFaxComparer();
        private CityComparer cityComparer = new CityComparer();
        private StreetComparer streetComparer = new StreetComparer();
        private ZipCodeComparer zipComparer = new ZipCodeComparer();
        /// <summary>
        /// Groups of ids; the first id is the record that was searched from, and the rest are its
        /// matches.
        /// </summary>
        private List<Dublette> dubletten;

        public string AccountNoColumn
        {
            get { return accountNoColumn; }
            set { accountNoColumn = value; }
        }

        public string BankcodeColumn
        {
            get { return bankcodeColumn; }
            set { bankcodeColumn = value; }
        }

        public string CityColumn
        {
            get { return cityColumn; }
            set { cityColumn = value; }
        }

        public string PhoneColumn
        {
            get { return phoneColumn; }
            set { phoneColumn = value; }
        }

        public string FaxColumn
        {
            get { return faxColumn; }
            set { faxColumn = value; }
        }

        public string SupplierIdColumn
        {
            get { return supplierIdColumn; }
            set { supplierIdColumn = value; }
        }

        public string VatidColumn
        {
            get { return vatidColumn; }
            set { vatidColumn = value; }
        }

        public string ZipcodeColumn
        {
            get { return zipcodeColumn; }
            set { zipcodeColumn = value; }
        }

        public string CompanyColumn
        {
            get { return companyColumn; }
            set { companyColumn = value; }
        }

        public string StreetColumn
        {
            get { return streetColumn; }
            set { streetColumn = value; }
        }

        public string Tablename
        {
            get { return tablename; }
            set { tablename = value; }
        }

        public bool FindBranchOfficeSameCity
        {
            get { return findBranchOfficeSameCity; }
            set { findBranchOfficeSameCity = value; }
        }

        public List<Sender> Adresses
        {
            get { return addresses; }
            set { addresses = value; }
        }

        public DBConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// A null or DBNull value becomes an empty string. City, name and street are upper-cased so
        /// that the equality filter and the comparers see one case. Phone and fax go through
        /// RemoveSpecialChars(true), and zip through RemoveCountryPrefix. A field whose column name
        /// is empty is not read at all.
        /// </summary>
        public Sender CreateAddress(IDataReader reader)
        {
            Sender sender = new Sender();
            if (!String.IsNullOrEmpty(this.accountNoColumn)) sender.AccountNo = reader[accountNoColumn] != null && reader[accountNoColumn].GetType() != typeof(DBNull) ? reader[accountNoColumn].ToString() : "";
            if (!String.IsNullOrEmpty(this.bankcodeColumn)) sender.BankCode = reader[bankcodeColumn] != null && reader[bankcodeColumn].GetType() != typeof(DBNull) ? reader[bankcodeColumn].ToString() : "";
            if (!String.IsNullOrEmpty(this.cityColumn)) sender.City = reader[cityColumn] != null && reader[cityColumn].GetType() != typeof(DBNull) ? reader[cityColumn].ToString().ToUpper() : "";
            if (!String.IsNullOrEmpty(this.phoneColumn)) sender.Phone = reader[phoneColumn] != null && reader[phoneColumn].GetType() != typeof(DBNull) ? reader[phoneColumn].ToString().RemoveSpecialChars(true) : "";
            if (!String.IsNullOrEmpty(this.faxColumn)) sender.Fax = reader[faxColumn] != null && reader[faxColumn].GetType() != typeof(DBNull) ? reader[faxColumn].ToString().RemoveSpecialChars(true) : "";
            if (!String.IsNullOrEmpty(this.supplierIdColumn)) sender.SupplierRefId =  reader[supplierIdColumn] != null && reader[supplierIdColumn].GetType() != typeof(DBNull) ? reader[supplierIdColumn].ToString() : "";
            if (!String.IsNullOrEmpty(this.vatidColumn)) sender.VatId = reader[vatidColumn] != null && reader[vatidColumn].GetType() != typeof(DBNull) ? reader[vatidColumn].ToString() : "";
            if (!String.IsNullOrEmpty(this.zipcodeColumn)) sender.Zip = reader[zipcodeColumn] != null && reader[zipcodeColumn].GetType() != typeof(DBNull) ? reader[zipcodeColumn].ToString().RemoveCountryPrefix() : "";
            if (!String.IsNullOrEmpty(this.companyColumn)) sender.Name = reader[companyColumn] != null && reader[companyColumn].GetType() != typeof(DBNull) ? reader[companyColumn].ToString().ToUpper() : "";
            if (!String.IsNullOrEmpty(this.streetColumn)) sender.Street = reader[streetColumn] != null && reader[streetColumn].GetType() != typeof(DBNull) ? reader[streetColumn].ToString().ToUpper() : "";
            return sender;
        }

        public void FindDublicates()
        {
            // The supplier id is what identifies records in groups and checkpoint files, so a run
            // without it is refused.
            if (String.IsNullOrEmpty(this.supplierIdColumn))
            {
                throw new ArgumentNullException("Die supplier nummer darf nicht leer sein");
            }
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            dubletten = new List<Dublette>();
            this.addresses = new List<Sender>();
            this.allDublicates = new List<string>();
            if (this.connection == null)
            throw new ArgumentException("Die Connection Eigenschaft darf nicht null sein.");

            // Opens the connection only when it has no underlying connection yet; an already open
            // one is reused.
            if (this.connection != null && this.connection.Connection == null)
            {
                this.connection.Open();
            }

            this.LoadAddresses();


            dubletten = new List<Dublette>();
            
            // count is the 1-based position in addresses; dubCount is the position restored from
            // count.bin, or 0 on a fresh run.
            int count = 0;
            int dubCount = 0;
            // These three files are read only when they exist from an earlier run; otherwise the
            // check starts from scratch.
            if (File.Exists(Environment.CurrentDirectory + "\\allDublicates.bin"))
                this.allDublicates = BinarySerializer.Deserialize<List<string>>(Environment.CurrentDirectory + "\\allDublicates.bin");
            // Checkpoints restored here must come from the same table and order, because positions
            // and ids are matched against the freshly loaded list.
            if (File.Exists(Environment.CurrentDirectory + "\\Dubletten.bin"))
                dubletten = BinarySerializer.Deserialize<List<Dublette>>(Environment.CurrentDirectory + "\\Dubletten.bin");
            if (File.Exists(Environment.CurrentDirectory + "\\count.bin"))
                dubCount = int.Parse(BinarySerializer.Deserialize<string>(Environment.CurrentDirectory + "\\count.bin"));

            foreach (var adresse in this.addresses)
            {
                count++;
                // On resume with dubCount 400, positions 1 to 399 are skipped and checking
                // restarts at position 400.
                if (count >= dubCount)
                {
                    Stopwatch stopWatch4 = new Stopwatch();
                    stopWatch4.Start();


                    Dublette dub = this.FindDublicates(adresse);

                    stopWatch4.Stop();
                    Debug.WriteLine(stopWatch4.ElapsedMilliseconds);
                    // A group holding only the supplier's own id means no match was found, so it
                    // is not stored here.
                    if (dub.Dubletten.Count > 1)
                    {
                        dubletten.Add(dub);
                        
                    }

                    // Every 200 addresses, the group list, the matched ids and the current
                    // position are written, so an interrupted run can continue from there.
                    if (count % 200 == 0)
                    {
                        BinarySerializer.Serialize<List<string>>(this.allDublicates, Environment.CurrentDirectory + "\\allDublicates.bin");
                        BinarySerializer.Serialize<List<Dublette>>(dubletten, Environment.CurrentDirectory + "\\Dubletten.bin");
                        BinarySerializer.Serialize<string>(count.ToString(), Environment.CurrentDirectory + "\\count.bin");
                    }
                }

                Debug.WriteLine(count.ToString());
            }
            // Final save after the loop, so the files reflect the complete pass before WriteCsv
            // extends the groups.
            BinarySerializer.Serialize<List<Dublette>>(dubletten, Environment.CurrentDirectory + "\\Dubletten.bin");
            BinarySerializer.Serialize<List<string>>(this.allDublicates, Environment.CurrentDirectory + "\\allDublicates.bin");
            BinarySerializer.Serialize<string>(count.ToString(), Environment.CurrentDirectory + "\\count.bin");
            // WriteCsv adds single-entry groups to dubletten and writes them back to
            // Dubletten.bin.
            WriteCsv();
            stopWatch.Stop();
            Debug.WriteLine(stopWatch.ElapsedMilliseconds);
            this.connection.Close();

        }

        /// <summary>
        /// Adds a one-element group for each address whose id is not yet in any group, saves the
        /// extended list, and writes one tab-separated line per group to handwerkter.csv. Groups
        /// are taken largest first, and groups with more than 10 members are also written to
        /// handwerkter_small.csv.
        /// </summary>
        private void WriteCsv()
        {
            List<string> dubs = new List<string>();
            foreach (var dub in this.dubletten)
            {
                dubs.AddRange(dub.Dubletten);
            }

            List<Dublette> dubl = new List<Dublette>();

            foreach (var adresse in this.addresses)
            {
                // A linear search of dubs for each address, so this loop grows with addresses
                // times grouped ids.
                if (!dubs.Contains(adresse.SupplierRefId))
                {
                    Dublette dub = new Dublette();
                    dub.Dubletten.Add(adresse.SupplierRefId);
                    dubl.Add(dub);
                }
            }
            
            dubletten.AddRange(dubl);
           BinarySerializer.Serialize<List<Dublette>>(dubletten, Environment.CurrentDirectory + "\\Dubletten.bin");
                
                // Both files are created anew, replacing any earlier output in the current
                // directory.
                using (StreamWriter textfile = new StreamWriter(Environment.CurrentDirectory + "\\handwerkter_small.csv"))
                using (StreamWriter file = new StreamWriter(Environment.CurrentDirectory + "\\handwerkter.csv"))
                {
                    foreach (var dub in dubletten.OrderByDescending(c=>c.Dubletten.Count))
                    {
                        List<Sender> subAdres = new List<Sender>();
                        foreach (var dub2 in dub.Dubletten)
                        {
                            var supok = addresses.FirstOrDefault(c => c.SupplierRefId == dub2);
                            subAdres.Add(supok);
                        }

                        // The representative record is the first member of the most frequent
                        // Name+City+Street combination. For members A, B and C where A and C share
                        // all three values, A is written.
                        var groups = subAdres.GroupBy(c => c.Name + c.City + c.Street).OrderByDescending(c=>c.Count());
                        var first = groups.ElementAt(0).ElementAt(0);
                        file.WriteLine(first.Name + "\t" + first.Street + "\t"
                               + first.Zip + "\t"
                               + first.City + "\t" + first.Email + "\t"
                               + first.Website + "\t" + first.Phone + "\t"
                               + first.Fax + "\t"
                               + dub.Dubletten.Count.ToString());
                        file.Flush();
                        // Only groups of 11 or more members reach the small file.
                        if (dub.Dubletten.Count > 10)
                        {
                            textfile.WriteLine(first.Name + "\t" + first.Street + "\t"
                                   + first.Zip + "\t"
                                   + first.City + "\t" + first.Email + "\t"
                                   + first.Website + "\t" + first.Phone + "\t"
                                   + first.Fax + "\t"
                                   + dub.Dubletten.Count.ToString());
                            textfile.Flush();
                        }
                    }
                }
                     

        }
        
        public List<string> AllDublicates
        {
            get { return allDublicates; }
            set { allDublicates = value; }
        }

        /// <summary>
        /// Replaces addresses with one Sender per row of "Select * from " plus tablename, using the
        /// open connection.
        /// </summary>
        public void LoadAddresses()
        {
            addresses = new List<Sender>();
            using (var command = Statics.GetCommand("Select * from " + tablename, connection.Connection))
            {
             
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        Sender sender = CreateAddress(reader);

                        addresses.Add(sender);
                    }
                }
                
            }
        }

        /// <summary>
        /// Returns a group whose first id is the supplier and whose other ids are the records
        /// matched to it. Each match is also added to allDublicates, so later calls neither search
        /// from nor match those records again.
        /// </summary>
        public Dublette FindDublicates(Sender supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");

            Dublette dub = new Dublette();
            dub.Dubletten.Add(supplier.SupplierRefId);
            if(this.allDublicates == null)
                this.allDublicates = new List<string>();

            // A supplier already matched earlier gets just its own one-element group, which the
            // caller then discards.
            if (allDublicates.Contains(supplier.SupplierRefId))
                return dub;

            // Candidates are records sharing at least one non-empty field with the supplier (zip,
            // city, phone, fax, name or street), or whose name is equal by Levenshtein at 95. The
            // supplier itself is included here and removed by reference below.
            var dressps = this.addresses.Where(v => (!string.IsNullOrEmpty(v.Zip) && v.Zip ==  supplier.Zip) ||  (!string.IsNullOrEmpty(v.City) && v.City ==  supplier.City)  || (!string.IsNullOrEmpty(v.Phone) && v.Phone ==  supplier.Phone) || (!string.IsNullOrEmpty(v.Fax) && v.Fax ==  supplier.Fax) || (!string.IsNullOrEmpty(v.Name) && v.Name ==  supplier.Name) || (!string.IsNullOrEmpty(v.Street) && v.Street ==  supplier.Street ) || ( !string.IsNullOrEmpty(v.Name) && v.Name.AreWordsEqualByLevenshtein(supplier.Name, 95, true)));


            foreach (var s in dressps.Where(s => s != supplier && !allDublicates.Contains(s.SupplierRefId)))
            {
                int cityMatching =cityComparer.GetMatchingQuote(supplier.City, s.City);



                int zipMatching = zipComparer.GetMatchingQuote(supplier.Zip, s.Zip);


                int matching = companyComparer.GetMatchingQuote(s.Name, supplier.Name, supplier.City);

                // A company score of 95 or more accepts the candidate whatever its city, zip or
                // street.
                if (matching >= 95)
                {
                    allDublicates.Add(s.SupplierRefId);
                    dub.Dubletten.Add(s.SupplierRefId);
                    continue;
                }

                // Candidates must be close in location: with city at 90 and zip at 79 the
                // candidate is dropped, while city 91 with any zip is kept.
                if (cityMatching <= 90 && zipMatching <= 79)
                    continue;

                matching = companyComparer.GetMatchingQuote(s.Name, supplier.Name, supplier.City);
                // Below 70 the names differ too much for street or phone evidence to count.
                if (matching < 70)
                {
                    continue;
                }

                int streetMatching = streetComparer.GetMatchingQuote(s.Street, supplier.Street);

                // Street and company scores are summed, so 85 and 85 qualify, and so do 100 and
                // 70, but 80 and 85 do not.
                if (streetMatching + matching >= 170)
                {
                    allDublicates.Add(s.SupplierRefId);
                    dub.Dubletten.Add(s.SupplierRefId);
                    continue;
                }

                if (!findBranchOfficeSameCity)
                    continue;

                int phoneMatching = phoneComparer.GetMatchingQuote(s.Phone, supplier.Phone);



                int faxMatching = phoneComparer.GetMatchingQuote(s.Fax, supplier.Fax);


                // A phone or fax score above 90 counts only together with a company score above
                // 90; a candidate that fails this is not added.
                if ((faxMatching > 90 || phoneMatching > 90) && matching > 90)
                {
                    allDublicates.Add(s.SupplierRefId);
                    dub.Dubletten.Add(s.SupplierRefId);
                    continue;
                }
            }

            return dub;
        }

        /// <summary>
        /// After a full run this also holds the one-element groups added by WriteCsv.
        /// </summary>
        public List<Dublette> Dubletten
        {
            get { return dubletten; }
            set { dubletten = value; }
        }
    }
}
