/*
 * Imports tab-delimited CSV exports from one folder into SQL Server, one table per entity class,
 * in a fixed order. Main reads each file into objects with ReadData, then WriteEntiyies builds an
 * INSERT from the type's public properties with CreateCommandText and runs it once per row, with
 * AddParameters refilling the values each time. A missing file yields an empty list, so its table
 * gets no rows. The first exception stops all remaining imports and is printed. Rows are inserted
 * one by one with no transaction, so rows written before a failure stay in the table.
 */
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using valreza.Quanetro.CsvData2Sql.Entities;

namespace valreza.Quanetro.CsvData2Sql
{
    internal class Program
    {
        /// <summary>
        /// Doubles every double-quote character and copies all others unchanged, so `say "hi"`
        /// becomes `say ""hi""`; value must not be null, since its Length is read.
        /// </summary>
        public static string EscapeString(string value)
        {
            const char quote = '"';

            var lastChar = quote;
            var source = value;

            // The extra 100 is only spare capacity for added quotes; the builder grows past it if
            // needed.
            var result = new StringBuilder(source.Length + 100);
            foreach (var item in source)
            {
                if (item.Equals(lastChar))
                {
                    result.Append(quote);
                }
                else if (item.Equals(quote))
                {
                    result.Append(quote);
                }

                result.Append(item);
            }

            return result.ToString();
        }


        public static void Main(string[] args)
        {
            try
            {
                // With fewer than two arguments the program prints usage and waits for a key
                // instead of failing on args[1].
                if (args == null || args.Length < 2)
                {
                    Console.WriteLine("Missing arguments: connectionstring, path");
                    Console.WriteLine();
                    Console.Write("Press any key to exit...");
                    Console.ReadKey();
                    return;
                }

                // "debug" may appear at any position, including the first two, and must match
                // exactly.
                if (args.Contains("debug")) System.Diagnostics.Debugger.Launch();

                // Tab is the delimiter and the double quote both quotes and escapes, so "" inside
                // a quoted field reads as one quote. BadDataFound routes malformed fields to the
                // handler below instead of the library's default handling.
                CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    NewLine = Environment.NewLine,
                    Delimiter = "\t",
                    HasHeaderRecord = true,
                    Quote = '\"',
                    BadDataFound = BadDataFound,
                    Escape = '\"'
                };

                // args[0] is the connection string and args[1] the folder that holds the
                // Valreza_*.csv files.
                var connectionstring = args[0];
                var path = args[1];

                // STANDARD AKTIVITÄTEN
                var data = ReadData<StandardAktivitaeten>(config, Path.Combine(path, "Valreza_StandardAktivitaeten.csv"));
                WriteEntiyies(connectionstring, data);

                var HaushaltsnaheDienstleistungen = ReadData<HaushaltsnaheDienstleistungen>(config, Path.Combine(path, "Valreza_HaushaltsnaheDienstleistungen.csv"));
                WriteEntiyies(connectionstring, HaushaltsnaheDienstleistungen);

                var Steuerschluesseldata = ReadData<Steuerschluessel>(config, Path.Combine(path, "Valreza_Steuerschluessel.csv"));
                WriteEntiyies(connectionstring, Steuerschluesseldata);

                var Sachkontdata = ReadData<Sachkonten>(config, Path.Combine(path, "Valreza_Sachkonten.csv"));
                WriteEntiyies(connectionstring, Sachkontdata);

                var Kreditordata = ReadData<Kreditoren>(config, Path.Combine(path, "Valreza_Kreditoren.csv"));
                WriteEntiyies(connectionstring, Kreditordata);

                // Organisation levels are imported from 7 down to 3; each call finishes all its
                // rows before the next file is read.
                var FirmaOrganisationsebene7data = ReadData<FirmaOrganisationsebene7>(config, Path.Combine(path, "Valreza_FirmaOrganisationsebene7.csv"));
                WriteEntiyies(connectionstring, FirmaOrganisationsebene7data);

                var FirmaOrganisationsebene6data = ReadData<FirmaOrganisationsebene6>(config, Path.Combine(path, "Valreza_FirmaOrganisationsebene6.csv"));
                WriteEntiyies(connectionstring, FirmaOrganisationsebene6data);

                var FirmaOrganisationsebene5data = ReadData<FirmaOrganisationsebene5>(config, Path.Combine(path, "Valreza_FirmaOrganisationsebene5.csv"));
                WriteEntiyies(connectionstring, FirmaOrganisationsebene5data);

                var FirmaOrganisationsebene4data = ReadData<FirmaOrganisationsebene4>(config, Path.Combine(path, "Valreza_FirmaOrganisationsebene4.csv"));
                WriteEntiyies(connectionstring, FirmaOrganisationsebene4data);

                var FirmaOrganisationsebene3data = ReadData<FirmaOrganisationsebene3>(config, Path.Combine(path, "Valreza_FirmaOrganisationsebene3.csv"));
                WriteEntiyies(connectionstring, FirmaOrganisationsebene3data);

                var Aktivitaeten = ReadData<Aktivitaeten>(config, Path.Combine(path, "Valreza_Aktivitaeten.csv"));
                WriteEntiyies(connectionstring, Aktivitaeten);

                var Aktivitaetstitel = ReadData<Aktivitaetstitel>(config, Path.Combine(path, "Valreza_Aktivitaetstitel.csv"));
                WriteEntiyies(connectionstring, Aktivitaetstitel);
            }
            catch (Exception ex)
            {
                // The current colour is saved so it can be restored after the red message and grey
                // stack trace.
                var color = Console.ForegroundColor;

                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
                Console.ForegroundColor = ConsoleColor.DarkGray;
                Console.WriteLine(ex.StackTrace);

                Console.ForegroundColor = color;
                Console.WriteLine();
                Console.Write("Press any key to exit...");
                Console.ReadKey();
            }
        }

        private static void BadDataFound(CsvHelper.BadDataFoundArgs args)
        {
            // Only the raw field text is printed, with no row or column information.
            Console.WriteLine(args.Field);
        }

        private static void WriteEntiyies<T>(string connectionstring, IEnumerable<T> entities)
        {
            Console.WriteLine(typeof(T).Name);

            // Materialises the sequence once so that counting and the loop do not enumerate it
            // twice.
            var ents = entities as T[] ?? entities.ToArray();
            int count = 0;
            // With zero rows the loop never runs, so the division below never sees a zero total.
            decimal total = ents.Count();
            var command = CreateCommandText(typeof(T));


            using (var conn = new SqlConnection(connectionstring))
            {
                conn.Open();
                // One command is reused for every row; only its parameters change.
                var cmd = new SqlCommand(command, conn);

                cmd.CommandType = CommandType.Text;

                Console.CursorLeft = 0;
                Console.Write("0%");

                foreach (T ent in ents)
                {
                    count = count + 1;

                    AddParameters(cmd, ent);
                    cmd.ExecuteNonQuery();

                    // Example: with 40 rows, row 2 gives 100/40*2 = 5, so "5%" is written over the
                    // same line; with 3 rows, row 1 gives 33, which is skipped because it is not a
                    // multiple of 5.
                    decimal percent = Math.Round((new decimal(100) / total) * count, 0);
                    if (percent > decimal.Zero && percent % 5 == decimal.Zero)
                    {
                        Console.CursorLeft = 0;
                        Console.Write(string.Format("{0}%", percent));
                    }
                }

                conn.Close();

                Console.CursorLeft = 0;
                Console.WriteLine(typeof(T).Name + ", done");
            }
        }

        private static void AddParameters(SqlCommand cmd, object entity)
        {
            // Without clearing, the reused command would collect a second set of parameters with
            // the same names on each row.
            cmd.Parameters.Clear();

            // Parameters are bound by name, so their order need not match the column order in the
            // INSERT.
            var properties = entity.GetType().GetProperties();
            foreach (var prop in properties)
            {
                var value = GetPropertyValue(entity, prop.Name);
                // Missing values are stored as empty strings, not as database NULL.
                if (value == null)
                    value = string.Empty;

                // Every property is a string, so each parameter is sent as text.
                cmd.Parameters.AddWithValue("@" + prop.Name, value);
            }
        }

        public static object GetPropertyValue(object entity, string propertyName)
        {
            // Returns null when no public property has that name; names from GetProperties always
            // resolve.
            var property = entity.GetType().GetProperty(propertyName);
            if (property != null)
                return property.GetValue(entity, null);

            return null;
        }

        /// <summary>
        /// Builds an INSERT with one bracketed column and one parameter per public property. The
        /// table name is valreza_ followed by the class name, so renaming a class or property needs
        /// the same change in the database.
        /// </summary>
        private static string CreateCommandText(Type entity)
        {
            // Example: Aktivitaetstitel yields INSERT INTO valreza_Aktivitaetstitel
            // ([Beschriftung],[Anzahl]) VALUES (@Beschriftung, @Anzahl). Columns and parameters
            // are filled in the same loop, so each pair lines up.
            var fields = new List<string>();
            var columns = new List<string>();
            PropertyInfo[] properties = entity.GetProperties();
            foreach (var prop in properties)
            {
                columns.Add($"[{prop.Name}]");
                fields.Add($"@{prop.Name}");
            }

            var insert = new StringBuilder();

            insert.AppendLine($"INSERT INTO valreza_{entity.Name} (");
            insert.AppendLine(string.Join(",", columns));
            insert.AppendLine(")");
            insert.AppendLine("VALUES (");
            insert.AppendLine(string.Join(", ", fields));
            insert.AppendLine(")");

            return insert.ToString();
        }

        private static IList<T> ReadData<T>(CsvConfiguration config, string path)
        {
            try
            {
                IList<T> result = new List<T>();

                // A missing file is not an error; WriteEntiyies then prints the type name and
                // "done" without inserting anything.
                if (!File.Exists(path))
                    return result;

                // The file is decoded as Windows code page 1252, so umlauts in headers such as
                // Straße match the property names.
                using (var reader = new StreamReader(path, Encoding.GetEncoding(1252)))
                using (var csv = new CsvHelper.CsvReader(reader, config, false))
                {
                    // The first Read plus ReadHeader load the header row, so GetRecord maps each
                    // column to the property of the same name.
                    csv.Read();
                    csv.ReadHeader();

                    while (csv.Read())
                    {
                        var record = csv.GetRecord<T>();
                        result.Add(record);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception is printed here and rethrown, so Main's handler reports it a
                // second time.
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
