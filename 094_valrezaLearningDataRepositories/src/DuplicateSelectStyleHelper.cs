/*
 * Builds a duplicate-check query against a configurable table or view and binds its parameters.
 * Each flag in a DuplicateSelectStyle turns on an equality test for one mapped column.
 * GetQueryWhere writes placeholders named column plus "x", or column plus list index plus "x" for
 * document numbers. AddParameters must get the same style and the same numbers list so that names
 * and counts line up. A flag whose mapped column name is blank is skipped by both methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.Data;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;

namespace valreza.Learning.Data.Repositories
{
    internal class DuplicateSelectStyleHelper
    {
        private readonly DuplicateSelectMapping _duplicateSelectMapping;

        public DuplicateSelectMapping DuplicateSelectMapping => _duplicateSelectMapping;

        public DuplicateSelectStyleHelper(DuplicateSelectMapping duplicateSelectMapping)
        {
            // A missing mapping falls back to DuplicateSelectMapping.Default, so
            // _duplicateSelectMapping is never null after construction.
            if (duplicateSelectMapping == null)
                duplicateSelectMapping = DuplicateSelectMapping.Default;

            _duplicateSelectMapping = duplicateSelectMapping;
        }


        public string GetSelectQuery()
        {
            // The table or view name is concatenated as text rather than bound as a parameter, and
            // the statement ends without a WHERE clause. WITH (noLock) is a SQL Server hint to
            // read without taking shared locks.
            return "SELECT * FROM "+_duplicateSelectMapping.TableOrViewName+" WITH (noLock)";
        }

        /// <summary>
        /// Each call mirrors the AddWhere call in GetQueryWhere that has the same flag and column,
        /// so every placeholder written there gets a parameter of the same name.
        /// </summary>
        internal void AddParameters(DuplicateSelectStyle duplicateSelectStyle, IDbCommand cmd, IDbConnection con, decimal amount, DateTime date, List<string> numbers, string supplier, string clientNumber, string barcode)
        {
            AddParameter(duplicateSelectStyle.ClientEqual, _duplicateSelectMapping.ClientNoColumn, clientNumber, cmd, con);
            AddParameter(duplicateSelectStyle.BarcodeEqual, _duplicateSelectMapping.BarcodeColumn, barcode, cmd, con);
            AddParameter(duplicateSelectStyle.SupplierEqual, _duplicateSelectMapping.SenderColumn, supplier, cmd, con);
            AddParameters(duplicateSelectStyle.DocumentNumberEqual, _duplicateSelectMapping.DocumentNoColumn, numbers, cmd, con);
            AddParameter(duplicateSelectStyle.DocumentDateEqual, _duplicateSelectMapping.DocumentDateColumn, date, cmd, con);
            AddParameter(duplicateSelectStyle.AmountEqual, _duplicateSelectMapping.GrossAmountColumn, amount, cmd, con);
        }

        internal string GetQueryWhere(DuplicateSelectStyle duplicateSelectStyle, List<string> numbers)
        {
            string result = string.Empty;

            result = AddWhere(duplicateSelectStyle.ClientEqual, _duplicateSelectMapping.ClientNoColumn, result);
            result = AddWhere(duplicateSelectStyle.BarcodeEqual, _duplicateSelectMapping.BarcodeColumn,  result);
            result = AddWhere(duplicateSelectStyle.SupplierEqual, _duplicateSelectMapping.SenderColumn,  result);
            result = AddWhere(duplicateSelectStyle.DocumentNumberEqual, _duplicateSelectMapping.DocumentNoColumn, result, numbers.Count);
            result = AddWhere(duplicateSelectStyle.DocumentDateEqual, _duplicateSelectMapping.DocumentDateColumn,   result);
            result = AddWhere(duplicateSelectStyle.AmountEqual, _duplicateSelectMapping.GrossAmountColumn,    result);
            if (string.IsNullOrWhiteSpace(result))
            {
                // No selected criterion yields an always-false condition, so no rows match instead
                // of the whole table.
                result = "(1=0)";
            }
            return result;
        }

        private static string AddWhere(bool mustAdd, string columnName, string input)
        {
            if (mustAdd && !string.IsNullOrWhiteSpace(columnName))
            {
                // With columns ClientNo and Barcode both enabled, the result is
                // "ClientNo=@ClientNox AND Barcode=@Barcodex".
                if (!string.IsNullOrWhiteSpace(input)) input += " AND ";
                input += columnName + "=@" + columnName + "x";
            }
            return input;
        }

        private static string AddWhere(bool mustAdd, string columnName, string input, int count)
        {
            if (mustAdd && !string.IsNullOrWhiteSpace(columnName))
            {
                // Document numbers form one OR group; with column DocNo and count 2 this appends
                // "(DocNo=@DocNo0x OR DocNo=@DocNo1x)".
                if (!string.IsNullOrEmpty(input)) input += " AND ("; else input += " (";
                string v = "";
                for (int i = 0; i < count; i++)
                {
                    if (!string.IsNullOrEmpty(v)) v += " OR ";
                    v += columnName + "=@"+ columnName + i + "x";
                }
                input += v + ")";
            }
            return input;
        }

        private static void AddParameter(bool mustAdd, string columnName, object value, IDbCommand cmd, IDbConnection connection)
        {
            if (mustAdd && !string.IsNullOrWhiteSpace(columnName))
            {
                // The name is the column plus "x", matching the placeholder from AddWhere without
                // its "@".
                cmd.Parameters.Add(valreza.Data.Database.GetDbParameter(columnName + "x", value, connection));
            }
        }

        private static void AddParameters(bool mustAdd, string columnName, List<string> values, IDbCommand cmd, IDbConnection connection)
        {
            if (mustAdd && !string.IsNullOrWhiteSpace(columnName))
            {
                // Index i must match the loop index in the counted AddWhere, so the list must keep
                // the same order and length between the two calls.
                for (int i = 0; i < values.Count; i++)
                {
                    string p = values[i];
                    cmd.Parameters.Add(valreza.Data.Database.GetDbParameter(columnName + i + "x", p, connection));
                }
            }
        }
    }
}
