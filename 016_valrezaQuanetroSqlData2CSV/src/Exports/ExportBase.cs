/*
 * Serves as the base for all exports: a subclass constructor sets SqlCommandText and
 * ExportFileName, and Export runs that query on the shared connection. Export streams the result
 * into an ISO-8859-1 file in ExportPath, named ExportFileName plus ".csv". The first line holds
 * the column names, each following line one result row. Text and other non-numeric values are
 * quoted, with any quote marks inside them doubled.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportBase
{
  protected readonly SqlConnection DbConnection;
  protected readonly string ExportPath;

  protected const string Suffix = ".csv";
  /// <summary>
  /// Fields are separated by a tab even though the files get the .csv suffix.
  /// </summary>
  protected const string Delimiter = "\t";
  protected const char TextQualifier = '"';
  protected const char EscapeChar = '"';

  /// <summary>
  /// Sql command text
  /// </summary>
  /// <example>SELECT * FROM dbo.Person</example>
  protected string SqlCommandText = "";

  /// <summary>
  /// Export file name
  /// </summary>
  /// <example>"Person"</example>
  protected string ExportFileName = "";

  public ExportBase(SqlConnection dbConnection, string exportExportPath)
  {
    DbConnection = dbConnection;
    ExportPath = exportExportPath;
  }

  protected string FullFileName => Path.Combine(ExportPath, ExportFileName + Suffix);

  public void Export()
  {
    System.Console.WriteLine($"Exporting file {ExportFileName}...");

    // A missing query throws; ExportService catches the exception and moves on to the next export.
    if (string.IsNullOrWhiteSpace(SqlCommandText))
    {
      throw new System.ArgumentException("The query has to be set", nameof(SqlCommandText));
    }

    using var command = new SqlCommand(SqlCommandText, DbConnection);
    command.CommandType = CommandType.Text;
    // The timeout is in seconds, so each query may run up to five minutes.
    command.CommandTimeout = 300;

    if (!DbConnection.State.Equals(ConnectionState.Open))
    {
      DbConnection.Open();
    }

    var fileEncoding = Encoding.GetEncoding("ISO-8859-1");

    // Any earlier file is deleted first so that CreateNew below does not fail. The new file exists
    // before the query runs, so a query with no rows, or one that throws, leaves an empty file
    // behind.
    if (File.Exists(FullFileName))
    {
      File.Delete(FullFileName);
    }

    using var fileStream = new FileStream(FullFileName, FileMode.CreateNew);
    using var streamWriter = new StreamWriter(fileStream, fileEncoding);
    using var reader = command.ExecuteReader();

    if (!reader.HasRows)
    {
      System.Console.WriteLine($"No rows found.");

      return;
    }

    WriteColumnHeader(reader, streamWriter);
    WriteRows(reader, streamWriter);

    streamWriter.Flush();
  }

  private void WriteColumnHeader(SqlDataReader reader, StreamWriter streamWriter)
  {
    var columnNames = new List<string>();
    for (int i = 0; i < reader.FieldCount; i++)
    {
      // Spaces are dropped from each name, so "Firma Organisationseinheit 3" becomes
      // "FirmaOrganisationseinheit3".
      var columnName = reader.GetName(i).Replace(" ", "");
      columnNames.Add(columnName);
    }


    streamWriter.WriteLine(string.Join(Delimiter, columnNames));
  }

  private void WriteRows(SqlDataReader reader, StreamWriter streamWriter)
  {
    while (reader.Read())
    {
      WriteRow(reader, streamWriter);
    }
  }

  private void WriteRow(SqlDataReader reader, StreamWriter streamWriter)
  {
    var line = new List<string>();
    for (int i = 0; i < reader.FieldCount; i++)
    {
      var value = reader[i];

      // Values of type int, decimal and DateTime are written unquoted with ToString, which uses
      // the current culture's format. NULL becomes an empty field. Everything else, such as
      // strings, longs or booleans, is normalized, escaped and wrapped in quotes.
      switch (value)
      {
        case System.DBNull:
        case null:
          line.Add(string.Empty);
          break;

        case int:
        case decimal:
        case System.DateTime:
          line.Add(value.ToString());
          break;

        default:
          line.Add(TextQualifier + Escape(Normailze(value.ToString())) + TextQualifier);
          break;
      }
    }

    streamWriter.WriteLine(string.Join(Delimiter, line));
  }

  /// <summary>
  /// Normalize typographic quotation marks to plain quotation marks
  /// </summary>
  /// <param name="value"></param>
  /// <returns></returns>
  public static string Normailze(string value)
  {
    var result = value.Replace('„', '"').Replace('“', '"');

    return result;
  }

  /// <summary>
  /// Doubles each quote mark, so a"b becomes a""b, which WriteRow writes as "a""b"; after
  /// Normailze, „x“ ends up as """x""".
  /// </summary>
  public static string Escape(string value)
  {
    var builder = new StringBuilder(value.Length + 100);

    for (int i = 0; i < value.Length; i++)
    {
      char ch = value[i];
      if (ch.Equals('"'))
      {
        builder.Append('"');
      }
      else if (ch.Equals(EscapeChar))
      {
        builder.Append(EscapeChar);
      }

      builder.Append(ch);
    }
    return builder.ToString();
  }
}
