using valreza.AF.Common.Extensions;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace System.Data
{
  public static class IDbCommandExtension
  {
    /// <summary>
    /// Builds a readable SQL string for logging by putting each parameter value in place of its
    /// name; the result is not meant to be executed.
    /// </summary>
    public static string GetCommandTextWithParameters(this IDbCommand cmd)
    {
      string sql = cmd.CommandText;
      var parameters = cmd.GetDbParametersAsList();

      // Replace in SQL text the parameter names with the parameter values
      foreach (var param in parameters.OrderByDescending(x => x.ParameterName.Length))
      {
        // Longest names are replaced first so that "@id" does not overwrite the start of "@id2";
        // with "@id2"=5 and "@id"=1 the text "@id2" becomes "5", not "12".
        string paramName = param.ParameterName ?? "";
        string paramValue;

        // Format the parameter value based on its type
        if (param.Value is string strValue)
        {
          // Strings must be in ''
          paramValue = "'" + strValue.Replace("'", "''") + "'";
        }
        else if (param.Value is decimal d)
        {
          // Decimal separator as dot
          paramValue = d.ToString().Replace(",", ".");
        }
        else if (param.Value is DateTime dt)
        {
          // Dates in ISO-Format
          paramValue = "'" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }
        else if (param.Value == null || param.Value == DBNull.Value)
        {
          // Both null and DBNull print as the SQL keyword, without quotes.
          paramValue = "NULL";
        }
        else
        {
          paramValue = param.Value?.ToString() ?? "";
        }
        // Plain text replacement, so a parameter name that also occurs inside a literal or another
        // identifier is replaced there too.
        sql = sql.Replace(paramName, paramValue);
      }
      return sql;
    }

    /// <summary>
    /// Copies the untyped IDataParameterCollection into a list so LINQ can be used; the cast
    /// assumes every parameter derives from DbParameter.
    /// </summary>
    public static List<DbParameter> GetDbParametersAsList(this IDbCommand cmd)
    {
      var paramList = new List<DbParameter>();
      foreach (DbParameter par in cmd.Parameters)
      {
        paramList.Add(par);
      }
      return paramList;
    }

    /// <summary>
    /// Gibt für die Parameter die Länge des Wertes zurück
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    public static string GetCommandParameterLength(this IDbCommand cmd)
    {
      var sb = new StringBuilder();

      foreach (DbParameter parameter in cmd.Parameters)
      {
        // A null value counts as length 0; for "abc" the line reads "@p='abc' (LEN:3)".
        int length = (parameter.Value?.ToString() ?? "").Length;
        sb.AppendFormat("{0}='{1}' (LEN:{2})", parameter.ParameterName, parameter.Value, length);
        sb.AppendLine();
      }
      return sb.ToString();
    }
  }
}
