/*
 * Renders a DataTable as an HTML table with a header row of column captions and one row per data
 * row, HTML-encodes every header and cell, and ends with a line break.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
  public class DataTableToHtml
  {
    public string PrintDataTable(DataTable dt)
    {

      var sb = new StringBuilder();

      AppendDataTable(dt, sb);

      var html = sb.ToString();

      return html;

    }
    public void AppendDataTable(DataTable dt, StringBuilder sb)
    {
      sb.AppendLine("<table>");
      sb.Append("<tr>");
      foreach (DataColumn dc in dt.Columns)
      {
        var colText = dc.Caption;
        // A blank caption falls back to the column name.
        if (string.IsNullOrWhiteSpace(colText))
        {
          colText = dc.ColumnName;
        }
        sb.Append("<th>" + WebUtility.HtmlEncode(colText) + "</th>");
      }
      sb.AppendLine("</tr>");
      foreach (DataRow dr in dt.Rows)
      {
        sb.Append("<tr>");
        foreach (DataColumn dc in dt.Columns)
        {
          var colText =  dr[dc];
          // Dates use the UI culture's default format with a midnight time part removed, so a
          // date-only value shows just its date. Other values go through ToStringByDefaultFormat.
          if (colText is DateTime)
          {
            var time = (DateTime)colText;
            colText = time.ToString(Thread.CurrentThread.CurrentUICulture).Replace("00:00:00", "").Trim();
          }
          else
          {
            colText =  colText.ToStringByDefaultFormat();
          }
          
          sb.Append(string.Format("<td>{0}</td>", WebUtility.HtmlEncode(Convert.ToString(colText))));
        }
        sb.AppendLine("</tr>");
      }
      sb.AppendLine("</table>");
      sb.AppendLine("<br />");
    }

  }
}
