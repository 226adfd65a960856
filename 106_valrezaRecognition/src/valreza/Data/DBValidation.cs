/*
 * Runs queries against a Database and caches the last result set in column-major form. When the
 * same query text is asked again after a completed read, QueryRows returns the cached dictionary.
 * Otherwise it reads every row and keys each column's values by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Data
{
	[Serializable]
	public class DBValidation
	{
		#region Properties

		private Database database;
		private string query;
		private Dictionary<string, string[]> dictQueryResult;

		public Database Database
		{
			get { return database; }
			set { database = value; }
		}

		public string Query
		{
			get { return query; }
			set { query = value; }
		}

		public bool Cached
		{
			get { return cached; }
			set { cached = value; }
		}

		#endregion Properties

		/// <summary>
		/// Erfragt, ob der Query einen Datensatz als Ergebnis hat
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public bool RowExists(string query)
		{
			if (string.IsNullOrEmpty(query)) throw new ArgumentException("query");
			try

			{
				object obj = database.ExecuteScalar(query);
				// Any non-null scalar counts as an existing row, and a failing query reports false
				// rather than throwing.
				if (obj != null) return true;
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public Dictionary<string, string[]> QueryResult
		{
			get
			{
				return dictQueryResult;
			}
			set
			{
				dictQueryResult = value;
			}
		}

		/// <summary>
		/// Führt einen Query gegen eine Datenbank aus und gibt die Ergebnisse als Dictionary zurück
		/// </summary>
		/// <param name="query"></param>
		/// <returns>Ergebnis des Queries oder null</returns>
		public Dictionary<string, string[]> QueryRows(string query)
		{
			if (string.IsNullOrEmpty(query)) throw new ArgumentException("query");
			bool hasRows = false;
			// The cache key is the exact query text, so a differently spelled version of the same
			// query is read again.
			if (query == this.query && cached)
			{
				return dictQueryResult;
			}
			else
			{
				// Clearing the flag and the result before reading means a query that throws leaves
				// no stale cache behind.
				cached = false;
				this.query = query;
				List<string>[] columnAsList = null;
				Dictionary<string, string[]> dict = null;
				dictQueryResult = dict;
				using (IDataReader reader = database.ExecuteReader(query))
				{
					columnAsList = new List<string>[reader.FieldCount];
					dict = new Dictionary<string, string[]>();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						columnAsList[i] = new List<string>();
					}

					while (reader.Read())
					{
						hasRows = true;
						for (int i = 0; i < reader.FieldCount; i++)
						{
							if (reader[i] != null)
							{
								columnAsList[i].Add(reader[i].ToString());
							}
							else
							{
								columnAsList[i].Add("");
							}
						}
					}
					for (int i = 0; i < reader.FieldCount; i++)
					{
						dict.Add(reader.GetName(i), columnAsList[i].ToArray());
					}
					// The result is marked cached even when no rows came back. In that case the
					// stored result stays null, so repeating the query returns null without
					// another read.
					cached = true;
					if (hasRows)
					{
						dictQueryResult = dict;
						return dict;
					}
					return null;
				}
			}
		}

		#region Private Felder

		private bool cached = false;

		#endregion Private Felder

		/// <summary>
		/// Reports Closed, rather than throwing, when there is no database or no connection object.
		/// </summary>
		public ConnectionState State
		{
			get
			{
				if (database != null)
				{
					return database.Connection == null ? ConnectionState.Closed : database.Connection.State;
				}
				return ConnectionState.Closed;
			}
		}
	}
}
