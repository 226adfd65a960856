/*
 * Builds a parameterized paging query. A CTE numbers documents by CreationTime within each
 * workflow, and the outer SELECT keeps one workflow's rows whose numbers fall between two bounds.
 */
using System.Data.SqlClient;
using System.Text;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    public class ReadDocumentDataPartitionally : SqlStmtSELECT
    {
        private readonly string _sqlselectwith;
        private readonly string _wfid;
        private readonly string _startpos;
        private readonly string _endpos;

		/// <summary>
		/// Stores the SQL text and the three values, which are bound only when BuildSqlCommand
		/// runs.
		/// </summary>
		public ReadDocumentDataPartitionally(string wfid, string startpos, string endpos)
		{
            var buffer = new StringBuilder();
            buffer.AppendLine(" WITH OrderedDocList ");
            buffer.AppendLine(" AS ");
            buffer.AppendLine(" ( ");
            // PARTITION BY Workflow restarts numbering at 1 for each workflow, so filtering to one
            // workflow afterwards still yields numbers 1 to n.
            buffer.AppendLine(" SELECT ROW_NUMBER() OVER (PARTITION BY [Workflow] ORDER BY [CreationTime]) as [Rownum], ");
            buffer.AppendLine("  	[Id], " );
			buffer.AppendLine("      [Status], " );
			buffer.AppendLine("      [Lock], " );
			buffer.AppendLine("      [NextStep], " );
			buffer.AppendLine("      [Workflow], " );
			buffer.AppendLine("      [AssignedProfileName], " );
			buffer.AppendLine("      [Prio1], " );
			buffer.AppendLine("      [Prio2], " );
			buffer.AppendLine("      [DocType], " );
			buffer.AppendLine("      [DocCustomType], " );
			buffer.AppendLine("      [CreationTime] " );
			buffer.AppendLine("  FROM [Documents] " );
			buffer.AppendLine("  ) " );
			buffer.AppendLine("  SELECT " );
			buffer.AppendLine("        [Rownum], " );
			buffer.AppendLine("		  [Id], " );
			buffer.AppendLine("		  [Status], " );
			buffer.AppendLine("		  [Lock], " );
			buffer.AppendLine("		  [NextStep], " );
			buffer.AppendLine("		  [AssignedProfileName], " );
			buffer.AppendLine("		  Convert(Varchar(1), Prio1) + '/' + Convert(Varchar(5), Prio2) AS [Prio], " );
			buffer.AppendLine("		  [DocType], " );
			buffer.AppendLine("		  [DocCustomType], " );
			buffer.AppendLine("        '' AS DocumentNumber, " );
			buffer.AppendLine("        '' AS Supplier, " );
			buffer.AppendLine("		  [CreationTime] " );          
            buffer.AppendLine("  FROM OrderedDocList " );
            // BETWEEN includes both bounds, so @startpos 101 and @endpos 200 return up to 100
            // rows.
            buffer.AppendLine("  WHERE Rownum BETWEEN @startpos AND @endpos AND [Workflow] = @workflowid " );
            buffer.AppendLine("  ORDER BY  [CreationTime]   ");


            _sqlselectwith = buffer.ToString();
            _startpos = startpos;
            _endpos = endpos;
            _wfid = wfid;
		}

		/// <summary>
		/// Overrides the base builder and sends the prebuilt text, with null values bound as empty
		/// strings.
		/// </summary>
		public override SqlCommand BuildSqlCommand()
		{
			var cmd = new SqlCommand(_sqlselectwith);
			cmd.Parameters.AddWithValue("@startpos", _startpos ?? "");
			cmd.Parameters.AddWithValue("@endpos", _endpos ?? "");
			cmd.Parameters.AddWithValue("@workflowid", _wfid ?? "");
			return cmd;
		}
	}
}
