/*
 * Address entity that adds cloning, equality, display strings and a maintenance pass over
 * dbo.Addresses to AddressBase. AddressInfoUpdater reads every row and works out which of Iban,
 * AccountNo and BankCode can be filled in from the others through GetBankInfo. It collects one
 * EntryInDatabase per column to fill, then writes each one back with its own UPDATE. Each SQL
 * method opens the passed connection and closes it in finally, so callers must pass a closed
 * connection. The read closes it before the updates reopen it once per entry.
 * ReadAddressInfoFromSql is a separate read that flattens the same three columns into strings.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Test;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Domain.Entities.Addresses
{
    [Serializable]
    public class Address : AddressBase, ICloneable
    {
        public object Clone()
        {
            var result = new Address()
            {
                Name = Name,
                City = City,
                Street = Street,
                TaxNo = TaxNo,
                VatId = VatId,
                Zip = Zip,
                PhoneNo = PhoneNo,
                FaxNo = FaxNo,
                EMail = EMail,
                HouseNo = HouseNo,
                Id = Id,
                Accountno = Accountno,
                Accountno2 = Accountno2,
                Accountno3 = Accountno3,
                Accountno4 = Accountno4,
                Accountno5 = Accountno5,
                BankCode = BankCode,
                BankCode2 = BankCode2,
                BankCode3 = BankCode3,
                BankCode4 = BankCode4,
                BankCode5 = BankCode5,
                Iban = Iban,
                Iban2 = Iban2,
                Iban3 = Iban3,
                Iban4 = Iban4,
                Iban5 = Iban5,
                Country = Country,
                PostBox = PostBox,
                Geo = Geo,
                BIC = BIC,
                BIC2 = BIC2,
                BIC3 = BIC3,
                BIC4 = BIC4,
                BIC5 = BIC5
            };
            return result;
        }

        /// <summary>
        /// Any object that is not an Address, including null, is unequal; otherwise the result
        /// comes from CompareTo.
        /// </summary>
        public override bool Equals(object obj)
        {
            Address info = obj as Address;
            return info != null && CompareTo(info);
        }

        /// <summary>
        /// Only AddressBase.CompareTo decides; no further checks are made at this level, so the
        /// trailing return true is reached only when the base comparison passes.
        /// </summary>
        public bool CompareTo(Address other)
        {
            if (!base.CompareTo(other)) return false;

            return true;
        }

        /// <summary>
        /// Runs the two passes in order: all rows are read and the connection is closed before any
        /// update runs. A null list means the read failed, and then nothing is written.
        /// </summary>
        public void AddressInfoUpdater(SqlConnection connection)
        {
            var list = ReadBankInfoFromSql(connection);
            if (list != null)
            {
                foreach (var entryInDatabase in list)
                {
                    UpdateAddressInfoInSql(entryInDatabase, connection);
                }
            }
        }

        /// <summary>
        /// Returns the list of values to write, or null when anything inside the read loop throws;
        /// the exception is only written to the console.
        /// </summary>
        private List<EntryInDatabase> ReadBankInfoFromSql(SqlConnection connection)
        {
            connection.Open();
            using (
                var command =
                    new SqlCommand("SELECT Id, Iban, AccountNo, BankCode FROM dbo.Addresses", connection)
                )
            {
                using (var dataReader = command.ExecuteReaderWithRetry())
                {
                    try
                    {
                        var list = new List<EntryInDatabase>();
                        GetBankInfo getBankInfo = new GetBankInfo();
                        while (dataReader.Read())
                        {
                            // A NULL column reads as an empty string here, because
                            // DBNull.ToString() returns "", so NULL and empty text take the same
                            // branch.
                            if (string.IsNullOrEmpty(dataReader["Iban"].ToString()))
                            {
                                // With no IBAN, one is derived only when both AccountNo and
                                // BankCode are present; if GenerateIban returns null, the row adds
                                // nothing.
                                if (!string.IsNullOrEmpty(dataReader["AccountNo"].ToString()) && !string.IsNullOrEmpty(dataReader["BankCode"].ToString()))
                                {
                                    var bankcode = dataReader["BankCode"].ToString();
                                    var kontonumer = dataReader["AccountNo"].ToString().ToCharArray();
                                    var iban = getBankInfo.GenerateIban(bankcode, kontonumer);
                                    if (iban != null)
                                    {
                                        list.Add(new EntryInDatabase(dataReader["Id"].ToString(), iban, "Iban"));
                                    }
                                }
                            }
                            else
                            {
                                // With an IBAN present, AccountNo and BankCode are filled
                                // independently, so one row can add zero, one or two entries. For
                                // example, a row with an IBAN but neither other column yields an
                                // AccountNo entry and a BankCode entry with the same Id.
                                var iban = dataReader["Iban"].ToString().ToCharArray();
                                if (string.IsNullOrEmpty(dataReader["AccountNo"].ToString()))
                                {
                                    var kontonumer = getBankInfo.GenerateAccountNumberFromIBAN(iban);
                                    if (kontonumer != null)
                                    {
                                        list.Add(new EntryInDatabase(dataReader["Id"].ToString(), kontonumer, "AccountNo"));
                                    }
                                }
                                if (string.IsNullOrEmpty(dataReader["BankCode"].ToString()))
                                {
                                    var bankcode = getBankInfo.GenerateBankCodeFromIBAN(iban);
                                    if (bankcode != null)
                                    {
                                        list.Add(new EntryInDatabase(dataReader["Id"].ToString(), bankcode, "BankCode"));
                                    }
                                }
                            }
                        }
                        // The finally block runs before this return completes, so the reader and
                        // connection are already closed when the caller gets the list.
                        return list;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                    finally
                    {
                        dataReader.Close();
                        connection.Close();
                    }
                    // Reached only after the catch block, since the try block otherwise returns.
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes one value into the column named by the entry. The column name cannot be a SQL
        /// parameter, so it is bracket-quoted by QuoteIdentifier and placed in the text, while the
        /// value and Id go in as parameters.
        /// </summary>
        private void UpdateAddressInfoInSql(EntryInDatabase entryInDatabase, SqlConnection connection)
        {
            connection.Open();
            try
            {
                var column = new SqlCommandBuilder().QuoteIdentifier(entryInDatabase.Column);
                using (
                    var command =
                        new SqlCommand("UPDATE dbo.Addresses SET " + column + " = @Value WHERE Id =@Id;",
                            connection)
                    )
                {
                    var valueParam = new SqlParameter("@Value", entryInDatabase.Value);
                    var idParam = new SqlParameter("@Id", entryInDatabase.Id);
                    command.Parameters.Add(valueParam);
                    command.Parameters.Add(idParam);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// A null connection throws before anything opens. For each row, three strings are added in
        /// Iban, BankCode, AccountNo order. Each is Id, value and column name joined with no
        /// separator: Id 7 with an empty Iban gives "7Iban", and Id 7 with BankCode 100 gives
        /// "7100BankCode".
        /// </summary>
        public List<string> ReadAddressInfoFromSql(SqlConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            connection.Open();
            try
            {
                using (
                    var command = new SqlCommand("SELECT Id, Iban, AccountNo, BankCode FROM dbo.Addresses", connection)
                    )
                {
                    using (var dataReader = command.ExecuteReaderWithRetry())
                    {

                        var list = new List<string>();
                        while (dataReader.Read())
                        {
                            var id = dataReader["Id"]?.ToString() ?? "";
                            list.Add(id + dataReader["Iban"]?.ToString() + "Iban");
                            list.Add(id + dataReader["BankCode"]?.ToString() + "BankCode");
                            list.Add(id + dataReader["AccountNo"]?.ToString() + "AccountNo");
                        }


                        return list;
                    }
                }
            }
            finally
            {
                connection.Close();
            }
        }

        public override string ToString()
        {
            // Name and Street joined by one space, e.g. "Smith Main St 1".
            return string.Format("{0} {1}",
                Name, Street);
        }

        public string ToLongAddressString()
        {
            // Joined as "Name, Street, Zip City", e.g. "Smith, Main St 1, 12345 Springfield"; null
            // parts become empty text in the concatenation.
            return
                Name + ", " +
                Street + ", " +
                Zip + " " +
                City;
        }
    }
}
