namespace valreza.Learning.Domain.Entities.Addresses.Clients
{
    /// <summary>
    /// Id, Value and Column are all strings, so numeric database keys are carried as text.
    /// </summary>
    public class EntryInDatabase
    {
        /// <summary>
        /// used to get the selected entry again and allow returning Id
        /// </summary>
        public EntryInDatabase(string id, string value, string column)
        {
            Id = id;
            Value = value;
            Column = column;
        }

        /// <summary>
        /// id column in the db: Stueck Nr, Lnr
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// the value column: Dokuart, Ltext
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// used for indicating column search will take place in
        /// </summary>
        public string Column { get; set; }
    }
}
