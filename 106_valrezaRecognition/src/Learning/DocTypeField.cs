namespace valreza.Recognition.Learning
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Collections.Generic;

	using valreza.Learning.Domain;
	using valreza.Learning.Keyword;

	using AF.Common.Extensions;
	using AF.Common.PageOcr;

	/// <summary>
	/// A docType definition which can be found on the reader.
	/// </summary>
	public class DocTypeField
	{
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DocTypeField" /> class.
        /// </summary>
        public DocTypeField()
        {
            // All properties forward to this internal field. Construction always supplies one
            // unless a null is passed in.
            this.actualField = new DoctypeFieldInternal();
        }

        public DocTypeField(DoctypeFieldInternal field)
        {
            this.actualField = field;
        }

        #endregion

        #region props

		/// <summary>
		/// Gets or sets the docType value.
		/// </summary>
		public string DocTypeValue
		{
			get { return this.actualField.DocTypeValue; }
			set { this.actualField.DocTypeValue = value; }
		}

		/// <summary>
		/// Gets or sets the docType name.
		/// </summary>
		public string DocTypeName
		{
			// The name is stored as the internal DocTypeId.
			get { return this.actualField.DocTypeId; }
			set { this.actualField.DocTypeId = value; }
		}

		/// <summary>
		/// Gets or sets the region.
		/// </summary>
		public Rectangle Region
		{
			get { return this.actualField.Region; }
			set { this.actualField.Region = value; }
		}

		/// <summary>
		/// Gets or sets the database id.
		/// </summary>
		public string Id
		{
			get { return this.actualField.Id; }
			set { this.actualField.Id = value; }
		}

		/// <summary>
		/// Gets or sets the counter.
		/// </summary>
		public int Counter
		{
			get { return this.actualField.Counter; }
			set { this.actualField.Counter = value; }
		}

		/// <summary>
		/// Gets or sets the Startposition.
		/// </summary>
		public int Startposition
		{
			get { return this.actualField.StartPosition; }
			set { this.actualField.StartPosition = value; }
		}
		#endregion

        #region methods

		/// <summary>
		/// Adds a new docType field.
		/// </summary>
		/// <param name="connection">The connection to use.</param>
		public void AddField(IDbConnection connection)
		{
            // Requires a non-zero counter, a name, a value and a region before it writes to the
            // database.
            if (this.actualField == null || this.Counter == 0 || string.IsNullOrEmpty(this.DocTypeName) || string.IsNullOrEmpty(this.DocTypeValue) || this.Region == Rectangle.Empty) throw new InvalidOperationException("The field has not been initialized");
            LearningDBAdapter.CreateNewDocTypeField(this.actualField, connection);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DocTypeField"/> class.
		/// </summary>
		/// <param name="docTypeName">Name of the doc type.</param>
		/// <param name="value">The value.</param>
		/// <param name="region">The region.</param>
		/// <param name="convertTwips">if set to <c>true</c> [convert twips].</param>
		/// <param name="reader">The reader.</param>
		/// <param name="table">The table containing all defined docType fields.</param>
		/// <returns>The docType</returns>
		public static DocTypeField AddDocTypeField(string docTypeName, string value, Rectangle region, bool convertTwips, SinglePageResultReader reader, DataTable table)
		{
			// An empty rectangle is reported as ArgumentNullException.
			if (region == Rectangle.Empty) throw new ArgumentNullException("region");
			if (reader == null) throw new ArgumentNullException("reader");
			// The result of PixelToTwips is assigned back, so the converted region is passed on.
			if (convertTwips)  region = region.PixelToTwips(reader.DpiX, reader.DpiY);

			OcrItem[] items = reader.GetItemsAtRectangleEqualAllowed(region, WordType.LongGroup);
            // Only a null result is rejected. An empty array would fail at items[0].
            if (items == null) throw new ArgumentException("There are no items at the specified region", "region");
            int startPosition = -1;
            // Startposition stays -1 when the value equals the whole row text. It also becomes -1
            // when IndexOf finds no match.
            if (value != items[0].Text)
                startPosition = items[0].Text.IndexOf(value);
            // there has been one case where the item.Text was "Rechnung Nr. 20056449316", but it should be "Rechnung-Nr.:"
            // so in this case we want the whole text
			return new DocTypeField(DoctypeFieldInternal.GetField(docTypeName, value, region, startPosition, table));
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DocTypeField"/> class.
		/// </summary>
		/// <param name="docTypeName">Name of the doc type.</param>
		/// <param name="value">The value.</param>
		/// <param name="region">The region.</param>
		/// <param name="convertTwips">if set to <c>true</c> [convert twips].</param>
		/// <param name="reader">The reader.</param>
		/// <param name="connection">The connection.</param>
		public static void AddDocTypeField(string docTypeName, string value, Rectangle region, bool convertTwips, SinglePageResultReader reader, IDbConnection connection)
		{
			if (region == Rectangle.Empty) throw new ArgumentNullException("region");
			if (reader == null) throw new ArgumentNullException("reader");
			if (convertTwips) region = region.PixelToTwips(reader.DpiX, reader.DpiY);
			OcrItem[] items = reader.GetItemsAtRectangleEqualAllowed(region, WordType.LongGroup);
			if (items == null) throw new ArgumentException("There are no items at the specified region", "region");
			int startPosition = -1;
			if (value != items[0].Text)
				startPosition = items[0].Text.IndexOf(value);
			// there has been one case where the item.Text was "Rechnung Nr. 20056449316", but it should be "Rechnung-Nr.:"
			// so in this case we want the whole text
			DoctypeFieldInternal.AddDocTypeField(docTypeName, value, region, startPosition, connection);
			return;
		}
        
		/// <summary>
		/// Gets the list of all defined docTypes.
		/// </summary>
        /// <param name="connection">The connection to the database.</param>		
		/// <returns>Returns a list of all defined docTypes.</returns>
		public List<string> GetDocTypeList(IDbConnection connection)
		{
			return LearningDBAdapter.GetDocTypes(connection);
		}

		/// <summary>
		/// Fills the internal fields.
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		public void Fill(IDataReader reader)
		{
            if (this.actualField == null) throw new InvalidOperationException("The field has not been initialized");
            if (reader == null) throw new ArgumentNullException("reader");
            this.actualField.Fill(reader);
		}

		/// <summary>
		/// Fills the internal fields.
		/// </summary>
		/// <param name="row">The row to use.</param>
		public void Fill(DataRow row)
		{
            if (this.actualField == null) throw new InvalidOperationException("The field has not been initialized");
            if (row == null) throw new ArgumentNullException("row");
            this.actualField.Fill(row);
		}

        /// <summary>
        /// Creates a new docTypeName.
        /// </summary>
        /// <param name="name">The docType to create.</param>
        /// <param name="connection">The connection to use.</param>
        public void CreateNewDocType(string name, IDbConnection connection)
        {
            LearningDBAdapter.CreateNewDoctype(name, connection);
        }

        /// <summary>
        /// Checks whether the docType exists.
        /// </summary>
        /// <param name="name">The name of the docType</param>
        /// <param name="connection">The connection to use.</param>
        /// <returns>Returns true if it exists, otherwise returns false.</returns>
        public bool DoctypeExists(string name, IDbConnection connection)
        {
            return LearningDBAdapter.DoctypeExists(name, connection);
        }

        /// <summary>
        /// Returns all defined docType fields.
        /// </summary>
        /// <param name="connection">The connection to use.</param>
        /// <returns>A DataTable containing the defined docTypes.</returns>
        public DataTable GetAllDoctypeFields(IDbConnection connection)
        {
            return LearningDBAdapter.GetAllDoctypeFieldsTable(connection);
        }

        /// <summary>
        /// Gets the statistical id of a docType.
        /// </summary>
        /// <param name="name">The name of the docType.</param>
        /// <param name="connection">The connection to use.</param>
        /// <returns>The statistical id of the docType.</returns>
        public int GetDoctypeId(string name, IDbConnection connection)
        {
            return LearningDBAdapter.GetDocTypeId(name, connection);
        }

        /// <summary>
        /// Returns the first docType defintion found on the analyzed MultiPageResultReader.
        /// </summary>
        /// <param name="reader">The MultiPageResultReader containing the document.</param>
        /// <param name="connection">The connection to use.</param>
        /// <returns>Returns the docType definition for the document.</returns>
        public DocTypeField FindDoctype(MultiPageResultReader reader, IDbConnection connection)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            return this.FindDoctype(LearningDBAdapter.GetAllDoctypeFieldsTable(connection), reader);
        }

        /// <summary>
        /// Returns the first docType defintion found on the analyzed MultiPageResultReader.
        /// </summary>
        /// <param name="table">The table containing all defined docType fields.</param>
        /// <param name="reader">The MultiPageResultReader containing the document.</param>
        /// <returns>Returns the docType definition for the document.</returns>
        public DocTypeField FindDoctype(DataTable table, MultiPageResultReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (table == null) throw new ArgumentNullException("table");
            // Pages are 1-based. Each page is checked against every definition in table order, so
            // the first page match wins, then the first row. Returns null when nothing matches.
            for (int i = 1; i <= reader.PageCount; i++)
			{
                foreach (DataRow dataRow in table.Rows)
                {
                    DoctypeFieldInternal field = new DoctypeFieldInternal();
                    field.Fill(dataRow);
                    if (field.IsDocType(reader.GetPage(i)))
                    {
                        return new DocTypeField(field);
                    }
                    field = null;
                }
			}
			return null;
		}

		#endregion

        #region vars

        private DoctypeFieldInternal actualField;

        #endregion
    }
}
