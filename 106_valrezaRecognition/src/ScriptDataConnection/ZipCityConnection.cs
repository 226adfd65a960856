/*
 * Loads per-locale lists of postal codes and cities from files under the script's
 * database\PostCodes folder and answers lookups on them. Initialize first converts any new
 * tab-separated .txt files in the Import subfolder into sorted .cities files. It then reads each
 * .cities file whose name is an active LCID into one ZipCityContainer per LCID. It also merges the
 * upper-cased cities and the fifth-column values of all files into two sorted, distinct arrays.
 * IsCity, Validate and ValueExist binary-search those arrays, while FindCities, FindZipCodes and
 * GetLcid ask every container in turn. A container taken from a connection named Suppliers may
 * join them under key 9999.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using valreza.AF.Common.Attributes;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Core.DataConnection;
using valreza.Recognition.Conditions;
using valreza.Recognition.Recognition.ScriptDataConnection;


namespace valreza.Recognition.ScriptDataConnection
{
    #region ZipCityConnection
  
    [Serializable]
    public class ZipCityConnection : ScriptDataConnectionBase
    {
        #region members

        private string[] cities;
        private string[] soundexes;
        /// <summary>
        /// Keyed by the LCID parsed from each .cities file name, plus key 9999 for the supplier
        /// container; entries are only ever added.
        /// </summary>
        private Dictionary<int, ZipCityContainer> container = new Dictionary<int, ZipCityContainer>();

        #endregion

        #region methods

        public ZipCityConnection()
        {
            // Trace output is written only on developer machines in interactive sessions, and the
            // same guard is used throughout the class.
            if (DebugTools.IsDeveloperPC())
            {
				if (Environment.UserInteractive)
				{
                    Console.WriteLine("Create ZipCityConnection");
                }
            }
        }

        public override string ToString()
        {
            return "Zip/City Connection";
        }

        public bool IsCity(string city)
        {
            // Returns false without searching when the arrays were never loaded or are empty, or
            // when the city is blank.
            if ((this.cities != null) && (this.cities.Length > 0) && (string.IsNullOrWhiteSpace(city) == false))
            {
                // The search uses the same default comparer as the Array.Sort in Initialize. The
                // stored cities are upper-case and the input is not converted, so "BERLIN" can
                // match but "Berlin" cannot.
                int search = Array.BinarySearch(this.cities, city);
                if (search > -1)
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Prüft auf neue TXT-Dateien und bereitet diese auf.
		/// </summary>
		public void InitializeNewFiles()
		{
			string filePath = this.ScriptPath + "\\database\\PostCodes\\Import";
			if (Directory.Exists(filePath))
			{
				if (DebugTools.IsDeveloperPC())
				{
					if (Environment.UserInteractive)
					{
						Console.WriteLine("ZipCityConnection.InitializeNewFiles");
					}
				}

				// Only .txt files are picked up; files already renamed to .txt.rdy are no longer
				// matched, so each import file is processed once.
				string[] fileNames = Directory.GetFiles(filePath, "*.txt");
				if (fileNames.Length > 0)
				{
					string exportPath = this.ScriptPath + "\\database\\PostCodes\\";

					foreach (string filename in fileNames)
					{
						if (DebugTools.IsDeveloperPC())
						{
							if (Environment.UserInteractive)
							{
								Console.WriteLine("ZipCityConnection.InitializeNewFiles.Read " + filename);
							}
						}

						int lcid = 0;
						string name = System.IO.Path.GetFileNameWithoutExtension(filename);
						// The file name must be an integer LCID, so "1031.txt" gives lcid 1031.
						// Readme and other non-numeric names are skipped and left in place.
						if (name != "Readme" && Int32.TryParse(name, out lcid))
						{
							List<ZipCityCombination> items = new List<ZipCityCombination>();
							using (StreamReader sr = new StreamReader(filename))
							{
								string line;
								while ((line = sr.ReadLine()) != null)
								{
									// Lines with fewer than three tab-separated fields are
									// dropped; the file name is passed on as the fourth
									// constructor argument.
									string[] split = line.Split('\t');
									if (split.Length < 3)
									{
										continue;
									}

									ZipCityCombination item = new ZipCityCombination(split[0], split[1], split[2], System.IO.Path.GetFileNameWithoutExtension(filename));
									items.Add(item);
								}
							}

							// ordern nach PLZ und doppelte entfernen
							IOrderedEnumerable<ZipCityCombination> sorted = items.Distinct().OrderBy(x => x.Zip);

							// Markeiren, dass sie verarbeitet wird.
							FileInfo fi = new FileInfo(filename);
							// The source is renamed to .rdy before the output is written, so a
							// failed write does not cause a reimport; a leftover .rdy with the
							// same name is replaced.
							if (File.Exists(filename + ".rdy"))
							{
								File.Delete(filename + ".rdy");
							}
							fi.MoveTo(filename + ".rdy");

							// neue Datei schreiben.
							using (StreamWriter sw = new StreamWriter(exportPath + lcid.ToString() + ".cities"))
							{
								// The ordered query is lazy and runs only here, but it reads the
								// in-memory list, so renaming the source file beforehand is
								// harmless. The output replaces any existing <lcid>.cities file.
								foreach (var item in sorted)
								{
									// Initialize later skips any line written here that has fewer
									// than six tab-separated fields.
									sw.WriteLine(item.ToString());
								}
								sw.Flush();
							}
						}
					}
				}
			}
		}

		public string[] Cities
        {
            get { return this.cities; }
            set { this.cities = value; }
        }

        public string[] Soundexes
        {
            get { return this.soundexes; }
            set { this.soundexes = value; }
        }

        public override IDataOutput Validate(IDataInput DataInput)
        {
            // Rejects both null and any implementation of IDataInput that is not the concrete
            // DataInput type.
            if (DataInput as DataInput == null) throw new ArgumentNullException("DataInput");
            if (DataInput.ColumnDefinition == null) throw new ArgumentException(valreza_Recognition.DataFileValidationInputColumnException);

            foreach (DataValidationColumnDefinition def in DataInput.ColumnDefinition)
            {
                // Upper-cases the caller's query texts in place to match the upper-cased city
                // array.
                def.QueryText = def.QueryText.ToUpper();
            }

            // Only a single column definition is looked up; any other count, or a column other
            // than Soundex or City, yields an unsuccessful output.
            if (DataInput.ColumnDefinition.Length == 1)
            {
                if (DataInput.ColumnDefinition[0].ColumnName == "Soundex")
                {
                    // Requires Initialize to have filled the arrays, because Array.BinarySearch
                    // throws on a null array.
                    if (Array.BinarySearch(this.soundexes, DataInput.ColumnDefinition[0].QueryText) > -1)
                    {
                        return new DataOutput(true);
                    }
                }
                else if (DataInput.ColumnDefinition[0].ColumnName == "City")
                {
                    if (Array.BinarySearch(this.cities, DataInput.ColumnDefinition[0].QueryText) > -1)
                    {
                        return new DataOutput(true);
                    }
                }
            }

            return new DataOutput(false);
        }

        public override bool ValueExist(string Value, string Column, string table)
        {
            // Unlike Validate, the value is searched exactly as given, so it must already match
            // the stored case, which is upper-case for cities.
            if (Column == "Soundex")
            {
                if (Array.BinarySearch(this.soundexes, Value) > -1)
                {
                    return true;
                }
            }
            else if (Column == "City")
            {
                if (Array.BinarySearch(this.cities, Value) > -1)
                {
                    return true;
                }
            }
            return false;
        }

        public List<string> FindCities(string zipCode)
        {
            List<string> output = new List<string>();
            // Results from all containers are concatenated in dictionary order, and duplicates
            // across containers are kept.
            foreach (ZipCityContainer val in this.container.Values)
            {
                List<string> findCities = val.FindCities(zipCode);
                if (findCities != null)
                {
                    output.AddRange(findCities);
                }
            }

            return output;
        }

        /// <summary>
        /// Findet eine Auflistung der möglichen PLZ zu einer Stadt
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<string> FindZipCodes(string city)
        {
            List<string> output = new List<string>();
            // Upper-cased to match how cities were loaded; a null city throws here.
            city = city.ToUpper();
            foreach (ZipCityContainer val in this.container.Values)
            {
                List<string> codes = val.FindZipCodes(city);
                if (codes != null)
                {
                    output.AddRange(codes);
                }
            }

            return output;
        }

        public int GetLcid(string zipCode, string city)
        {
            int lcid = 0;
            // The first container that reports a non-zero LCID wins; 0 means no container knows
            // the pair.
            foreach (ZipCityContainer val in this.container.Values)
            {
                if (val != null)
                {
                    lcid = val.GetLcid(zipCode, city);
                    if (lcid != 0)
                    {
                        return lcid;
                    }
                }
            }

            return lcid;
        }

        /// <summary>
        /// Initialisiert PLZ DICT
        /// </summary>
        public override void Initialize()
        {
            string xmlPath = this.ScriptPath + "\\database\\PostCodes";

			// neue Dateien prüfen und aufbereiten.
			this.InitializeNewFiles();

            try
            {
                char delimitor = '\t';

                // A missing PostCodes folder makes GetFiles throw, and the catch then leaves
                // Initialized false.
                string[] files = Directory.GetFiles(xmlPath, "*.cities");
                if (files.Length > 0)
                {
                    List<string> cities = new List<string>();
                    List<string> soundexes = new List<string>();
                    foreach (string file in files)
                    {
                        List<string> latitudes = new List<string>();
                        List<ZipCityCombination> thiscities = new List<ZipCityCombination>();
                        
                        int lcid = 0;
                        if (Int32.TryParse(Path.GetFileNameWithoutExtension(file), out lcid))
                        {
                            // Only files whose LCID Lcids reports as active are loaded; the others
                            // are ignored.
                            if (Lcids.IsActive(lcid))
                            {
								// Alle Städte des Landes sammeln
								List<string> allCities = new List<string>();

								using (StreamReader sr = new StreamReader(file))
                                {
									string line;
									while ((line = sr.ReadLine()) != null)
									{
                                        // 1    BE-3700@    Tongeren    Flemal-Not  Flémal-Notre-Dame    3960
                                        // TAB  Postcode    Ort_Gent    Folgeort    Folgeord_Frz        LAT
                                        string[] split = line.Split(delimitor);
                                        // Lines with fewer than six fields are skipped. The fifth
                                        // field goes only into the Soundexes array and is not
                                        // passed to the combination.
                                        if (split.Length < 6)
                                        {
                                            continue;
                                        }
                                        thiscities.Add(new ZipCityCombination(split[0],split[1],split[2],split[3], split[5]));
										// The latitudes list receives the second field of each
										// line, and the container is built from it.
										latitudes.Add(split[1]);
										// cities collects names across every file for the global
										// array, while allCities holds only this file's names for
										// its container.
										cities.Add(split[2].ToUpper());
										soundexes.Add(split[4]);

										allCities.Add(split[2].ToUpper());
									}
								}

								// One container per file, added under its LCID.
								ZipCityContainer container = new ZipCityContainer(latitudes.ToArray(), thiscities, allCities.ToArray());
								this.container.Add(lcid, container);
							}
                        }
                    }

                    // Drops null and one-character entries and removes duplicates. The arrays must
                    // be sorted, as the next lines do, because every lookup relies on binary
                    // search.
                    this.cities = cities.Where(c => c != null && c.Length > 1).Distinct().ToArray();
                    this.soundexes = soundexes.Where(c => c != null && c.Length > 1).Distinct().ToArray();

                    Array.Sort(this.cities);
                    Array.Sort(this.soundexes);
                }
                else
                {
                    // With no .cities files the arrays are empty rather than null, so lookups
                    // return false instead of throwing.
                    this.cities = Array.Empty<string>();
                    this.soundexes = Array.Empty<string>();
                }

                if (this.Dataconnections != null)
                {
                    foreach (object o in this.Dataconnections)
                    {
                        // A connection is taken only if it is named Suppliers, is a
                        // TopSupplierDataValidation, and holds a container with at least one city.
                        if ((o is IScriptDataConnection) && ((o as IScriptDataConnection).Name == "Suppliers"))
                        {
                            TopSupplierDataValidation tsdv = o as TopSupplierDataValidation;
                            if (tsdv != null)
                            {
                                if ((tsdv.zipCityContainer != null) && (tsdv.zipCityContainer.Cities != null) && (tsdv.zipCityContainer.Cities.Length > 0))
                                {
                                    this.container.Add(9999, tsdv.zipCityContainer); // arbitaryCode
                                }
                            }
                        }
                    }
                }

                // Reached only if nothing above threw. On any exception Initialized becomes false,
                // and any containers already added stay in place.
                this.Initialized = true;
            }
            catch (Exception)
            {
                this.Initialized = false;
            }
			finally
			{
				// A collection is requested after every load attempt, whether it succeeded or
				// failed.
				GarbageCollectorHelper.Collect(false);
			}
        }

        #endregion
    }      

    
    #endregion
}
