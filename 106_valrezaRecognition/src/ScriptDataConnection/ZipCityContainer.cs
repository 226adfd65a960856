/*
 * Loads zip and city tables per lcid from tab-separated files and answers zip-to-city and
 * city-to-zip lookups. ZipCityManager.Initialize first converts raw import files into ".cities"
 * files ordered by zip. It then reads every ".cities" file whose lcid is active into a
 * ZipCityContainer held in a static dictionary. GetInstance merges the containers for a set of
 * lcids into a cached ZipCityConnectionTest with sorted, distinct city and soundex arrays. All
 * manager state is static and guarded by one lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Tools;
using System.ComponentModel;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.ScriptDataConnection
{
  [Serializable()]
  public class ZipCityContainer
  {
    /// <summary>
    /// zipCodes has one entry per combination. cities holds upper-cased names and is searched by
    /// FindZipCodes to decide whether to scan at all.
    /// </summary>
    string[] zipCodes;
    string[] cities;
    /// <summary>
    /// An array copy of the list taken at construction; later changes to the list or to the
    /// Combinations property do not reach it.
    /// </summary>
    ZipCityCombination[] combinations2;  
    List<ZipCityCombination> combinations;





    /// <summary>
    /// The arrays passed in are sorted in place, but combinations is not reordered. A zip index
    /// therefore lines up with its combination only when the rows already arrive ordered by zip, as
    /// they do in the ".cities" files written by InitializeNewFiles.
    /// </summary>
    public ZipCityContainer(string[] zipCodes, List<ZipCityCombination> combinations, string[] cities)
    {
      this.zipCodes = zipCodes;
      this.combinations = combinations;
      this.cities = cities;
      combinations2 = combinations.ToArray();

      Array.Sort(this.zipCodes);
      Array.Sort(this.cities);
    }
    public string[] ZipCodes
    {
      get => zipCodes;
      set => zipCodes = value;
    }
    public string[] Cities
    {
      get => cities;
      set => cities = value;
    }
    public ZipCityCombination[] Combinations2
    {
      get => combinations2;
      set => combinations2 = value;
    }
    public List<ZipCityCombination> Combinations
    {
      get => combinations;
      set => combinations = value;
    }
    /// <summary>
    /// Returns the lcid of the row with this zip and an exact, case-sensitive city match. It
    /// returns 0 when no row matches or any exception occurs. BinarySearch can land on any row
    /// among equal zips, so the method tests that row first and then walks down and up through
    /// neighbours with the same zip.
    /// </summary>
    public int GetLcid(string zipCode, string city)
    {
      try
      {
        // BinarySearch returns a negative value when zipCode is not found; only non-negative
        // indices go on to the neighbour scan.
        int i = Array.BinarySearch(zipCodes, zipCode);
        if(i >= 0)
        {
          if(combinations[i].City == city)
          {
            return combinations[i].Lcid;
          }
          else
          {
            int c = i - 1;
            while(c >= 0 && zipCodes[c] == zipCode)
            {
              if(combinations[c].City == city)
              {
                return combinations[c].Lcid;
              }
              c--;
              if(c < 0)
              {
                break;
              }
            }
            c = i + 1;
            while(zipCodes[c] == zipCode)
            {
              if(combinations[c].City == city)
              {
                return combinations[c].Lcid;
              }
              c++;
              if(c >= zipCodes.Length)
              {
                break;
              }
            }
            return 0;
          }
          
        }
        return 0;
      }
      catch
      {
        return 0;
      }
    }
    /// <summary>
    /// Returns the zip of every row for the city, or null when the city is not in the sorted
    /// upper-case list or an exception occurs. Both the search and the match compare against
    /// upper-cased names, so only an upper-case argument finds anything.
    /// </summary>
    public List<string> FindZipCodes(string city)
    {
      try
      {
        int i = Array.BinarySearch(cities, city);
        if (i >= 0)
        {
          List<string> result = new List<string>();
          // Collects the zip of every pair whose upper-cased city equals the argument.
          foreach (var z in combinations)
          {
            if (z.City?.ToUpper() == city)
            {
              result.Add(z.Zip);
            }
          }
          return result;
        }
        return null;
      }
      catch
      {
        return null;
      }
    }
    /// <summary>
    /// Returns the found row's city first, then cities of equal-zip rows at lower indices, then
    /// those at higher ones, so the order follows where the search landed. Null means the zip is
    /// absent or an exception occurred.
    /// </summary>
    public List<string> FindCities(string zipCode)
    {
      try
      {
        int i = Array.BinarySearch(zipCodes, zipCode);
        if (i >= 0)
        {
          List<string> result = new List<string>();
          result.Add(combinations[i].City);
          int t = i - 1;
          while (t > -1 && zipCodes[t] == zipCode)
          {
            result.Add(combinations[t].City);
            t--;
          }
          t = i + 1;
          while (t < zipCodes.Length && zipCodes[t] == zipCode)
          {
            result.Add(combinations[t].City);
            t++;
          }
          return result;
        }
        return null;
      }
      catch(Exception)
      {
        return null;
      }
    }
  }
  /// <summary>
  /// One row of a zip table. ToString writes country, zip, upper-cased city, lookEx, soundex and
  /// lcid separated by tabs. Initialize reads the columns back in that order, with soundex at index
  /// 4 and lcid at index 5.
  /// </summary>
  [Serializable()]
  public struct ZipCityCombination
  {
    string city;
    string zip;
    string country;
    string soundex;
    string lookEx;
    int lcid;
    public override string ToString()
    {
      return country + "\t" + zip + "\t" + city.ToUpper() + "\t" + lookEx + "\t" + soundex + "\t" + lcid.ToString();
    }
    /// <summary>
    /// lcid arrives as text and is parsed, so a non-numeric value throws.
    /// </summary>
    public ZipCityCombination(string country, string zip, string city, string lookEx, string lcid, string soundex)
    {
      this.country = country;
      this.zip = zip;
      this.city = city;
      this.lcid = int.Parse(lcid);
      this.lookEx = lookEx;
      this.soundex = soundex;
    }
    public ZipCityCombination(string a, string b, string c, string lookEx, string lcid)
    {
      this.country = a;
      this.zip = b;
      this.city = c;
      this.lcid = int.Parse(lcid);
      this.lookEx = lookEx;
      this.soundex = "";
    }
    /// <summary>
    /// lookEx and soundex are derived from city, which here is the field already set from c.
    /// </summary>
    public ZipCityCombination(string a, string b, string c, string lcid)
    {
      this.country = a;
      this.zip = b;
      this.city = c;
      this.lcid = int.Parse(lcid);
      this.lookEx = city.ToLookEx();
      this.soundex = city.ToSoundex(0);
    }
    public string City
    {
      get => this.city;
      set => city = value;
    }
    public string Zip
    {
      get => zip;
      set => zip = value;
    }
    public string Country
    {
      get => country;
      set => country = value;
    }
    public string Soundex
    {
      get => soundex;
      set => soundex = value;
    }
    public string LookEx
    {
      get => lookEx;
      set => lookEx = value;
    }
    public int Lcid
    {
      get => lcid;
      set => lcid = value;
    }
  }
  public static class ZipCityManager
  {
    static Dictionary<int, ZipCityContainer> containers = new Dictionary<int, ZipCityContainer>();
    static Dictionary<string, ZipCityConnectionTest> connections = new Dictionary<string, ZipCityConnectionTest>();
    static bool initialized = false;
    static object thisLock = new object();
    /// <summary>
    /// initialized becomes true only once the PostCodes directory exists and its file list has been
    /// read. A missing directory or a thrown exception leaves it false, so the next call tries
    /// again. The import runs before the try, so its exceptions reach the caller. Only files named
    /// as a number whose lcid is active are loaded, keyed by that number.
    /// </summary>
    public static void Initialize(string scriptPath)
    {
      lock (thisLock)
      {
        string directory = scriptPath + "\\database\\PostCodes";
        if (!initialized)
        {
          InitializeNewFiles(scriptPath);
          try
          {
            char c = '\t';
            if (Directory.Exists(directory))
            {
              string[] files = Directory.GetFiles(directory, "*.cities");
              if (files != null)
              {
                foreach (string f in files)
                {
                  List<string> zips = new List<string>();
                  List<ZipCityCombination> lst = new List<ZipCityCombination>();
                  int lcid = 0;

                  if (int.TryParse(Path.GetFileNameWithoutExtension(f), out lcid))
                  {
                    if (Conditions.Lcids.IsActive(lcid))
                    {
                      List<string> cities = new List<string>();
                      using (StreamReader sr = new StreamReader(f))
                      {
                        string a;
                        while ((a = sr.ReadLine()) != null)
                        {
                          // Each line needs at least six tab-separated columns; a shorter line
                          // throws, and the catch clears every loaded container.
                          string[] s = a.Split(c);
                          var z = new ZipCityCombination(s[0], s[1], s[2], s[3], s[5], s[4]);
                          lst.Add(z);
                          zips.Add(s[1]);
                          cities.Add(s[2].ToUpper());
                        }
                      }
                      // The zip array keeps one entry per row, so it shares indices with
                      // combinations.
                      ZipCityContainer container = new ZipCityContainer(zips.ToArray(), lst, cities.ToArray());
                      // Two file names that parse to the same number, such as 1035 and 01035, make
                      // Add throw and likewise clear everything.
                      containers.Add(lcid, container);
                    }
                  }
                }
                initialized = true;
              }
            }
          }
          catch(Exception)
          {
            containers.Clear();
          }
          finally
          {
            GarbageCollectorHelper.Collect(false);
          }
        }
      }
    }

    /// <summary>
    /// Converts each numerically named ".txt" file in PostCodes\Import, except Readme, into
    /// PostCodes\&lt;number&gt;.cities, overwriting any existing file of that name. Only country,
    /// zip and city are read from each line. The lcid comes from the file name, and lookEx and
    /// soundex are computed from the city. Rows equal in every field are dropped, and the rest are
    /// ordered by zip.
    /// </summary>
    public static void InitializeNewFiles(string scriptPath)
    {
      lock (thisLock)
      {
        string directory = scriptPath + "\\database\\PostCodes\\Import";
        string newDirectory = scriptPath + "\\database\\PostCodes\\";
        
        if (Directory.Exists(directory))
        {
          string[] files = Directory.GetFiles(directory, "*.txt");
          if (files != null)
          {
            foreach (string f in files)
            {
              int lcid = 0;
              var filename = Path.GetFileNameWithoutExtension(f);
              if (filename != "Readme")
              {
                if (int.TryParse(filename, out lcid))
                {
                  List<ZipCityCombination> lst = new List<ZipCityCombination>();
                  using (StreamReader sr = new StreamReader(f))
                  {
                    string a;
                    while ((a = sr.ReadLine()) != null)
                    {
                      string[] s = a.Split('\t');
                      var z = new ZipCityCombination(s[0], s[1], s[2], Path.GetFileNameWithoutExtension(f));
                      lst.Add(z);
                    }
                  }
                  // The query is deferred and runs while the output is written, reading from the
                  // list already in memory.
                  var r = lst.Distinct().OrderBy(x => x.Zip);

                  var i2 = new FileInfo(f);
                  // The source is renamed to ".rdy" before writing, so it is not imported again
                  // even if writing fails; a leftover ".rdy" of the same name is replaced.
                  if (File.Exists(f + ".rdy"))
                  {
                    File.Delete(f + ".rdy");
                  }
                  i2.MoveTo(f + ".rdy");

                  using (StreamWriter sw = new StreamWriter(newDirectory + lcid.ToString() + ".cities"))
                  {
                    foreach (ZipCityCombination z in r)
                    {
                      sw.WriteLine(z.ToString());
                    }
                    sw.Flush();
                  }


                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Returns null before a successful Initialize or for an empty list. Inactive and repeated
    /// lcids drop out of the key, while lcids without a container stay in the key but add nothing.
    /// When every lcid is inactive, the key is empty and the result has empty arrays. Each result
    /// is cached per key and returned as is on later calls.
    /// </summary>
    public static ZipCityConnectionTest GetInstance(List<int> lcids)
    {
      lock (thisLock)
      {
        if (initialized)
        {
          if (lcids.Count > 0)
          {
            // Only supported lcids, sorted and without duplicates, build the cache key,
            // e.g. "1035|1036|1037|1038".
            List<int> checkLcids = new List<int>();
            foreach(int l in lcids)
            {
              if (Conditions.Lcids.IsActive(l) && !checkLcids.Contains(l)) checkLcids.Add(l);
            }
            checkLcids.Sort();
            lcids = checkLcids;
            string filekey = "";
            for(int i = 0; i < lcids.Count; i++)
            {
              filekey += lcids[i].ToString();
              if (i + 1 < lcids.Count)  filekey += "|";
            }
            if (connections.ContainsKey(filekey))
            {
                return connections[filekey];
            }
            ZipCityConnectionTest result = new ZipCityConnectionTest();
            List<string> cities = new List<string>();
            List<string> soundexes = new List<string>();
            Dictionary<int, ZipCityContainer> dict = new Dictionary<int, ZipCityContainer>();
            foreach (int lcid in lcids)
            {
              if (containers.ContainsKey(lcid))
              {
                var c = containers[lcid];
                if (c != null)
                {
                  dict.Add(lcid, c);
                  foreach(var l in c.Combinations)
                  {
                    cities.Add(l.City);
                    soundexes.Add(l.Soundex);
                  }


                }
                c = null;
              }
            }
            // Nulls and single-character values are left out, and duplicates across lcids collapse
            // into one entry before sorting.
            result.Cities = cities.Where(c => c != null && c.Length > 1).Distinct().ToArray();
            result.Soundexes = soundexes.Where(c => c != null && c.Length > 1).Distinct().ToArray();
            Array.Sort(result.Cities);
            Array.Sort(result.Soundexes);

            result.Container = dict;
            connections.Add(filekey, result);
            cities = null;
            soundexes = null;
            dict = null;
            
            return result;
          }
        }
        return null;
      }
    }
  }
}
