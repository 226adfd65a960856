/*
 * Reads and writes rows of the Tables table as LineItemTable objects, and keeps the
 * Tables_LineItemTypes link rows in step with each table's Types list. Insert and update first
 * write the Tables row with the same shared parameter set and then add or remove link rows. Every
 * read goes through one mapper that turns a reader row into an entity. SQL is run through an
 * Oracle adjustment helper before execution, and generated ids come either from an Oracle output
 * parameter or from the scalar result of SELECT scope_identity().
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace valreza.Learning.Data.Repositories.LineItems
{
  /// <summary>
  /// Each command is built on the DBConnection that comes from the unit of work passed to the
  /// constructor, so the statements run on that shared connection.
  /// </summary>
  public class LineItemTableRepository : RepositoryBase, ILineItemTableRepository
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemTableRepository));

    public LineItemTableRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
    {}

    /// <summary>
    /// Inserts the Tables row, writes the new id back into lineItemTable.Id, and then adds one link
    /// row for each entry in Types.
    /// </summary>
    public void InsertDataTable(LineItemTable lineItemTable)
    {
      if(lineItemTable == null) throw new ArgumentNullException("lineItemTable");
      // The closing SELECT scope_identity() returns the generated id as the scalar result when no
      // Oracle output parameter is used.
      string sql = "INSERT INTO Tables(Tablename,FFSkriptName,InternalName,LastChangeOn,IsVirtual,TranslationText,DoNotShowInTraining)" + "VALUES (@name,@FFSkriptName,@InternalName,@lastChangeOn,@isVirtual,@TranslationText,@doNotShowInTraining);" + "SELECT scope_identity();";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        object newId = null;
        DbParameter oracleOutputParameter = null;
        var newLineItemTableId = 0;
        using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          this.CreateInsertUpdateParams(lineItemTable, cmd);
          // When this yields a parameter, the id is read from it after execution; when it yields
          // null, the id is read from the scalar result.
          oracleOutputParameter = Database.GetOracleOutputParameter(DBConnection.Connection);

          if(oracleOutputParameter != null)
          {
            cmd.Parameters.Add(oracleOutputParameter);
            cmd.ExecuteNonQueryWithRetry();
            newLineItemTableId = Convert.ToInt32(oracleOutputParameter.Value);
          }
          else
          {
            newLineItemTableId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
          }
          // The id must be set before the loop below, because the link rows are written with
          // lineItemTable.Id.
          lineItemTable.Id = newLineItemTableId;
        }

        // assign line item type
        foreach(int addId in lineItemTable.Types.Select(x => x.Id))
        {
          // Each id is added as it appears, so a repeated id in Types leads to a second insert of
          // the same pair.
          this.AddLineItemTypeToTable(lineItemTable.Id, addId);
        }
      }
      catch(Exception ex)
      {
        // The exception is logged and rethrown; this method does not remove a Tables row that was
        // already inserted before a later link insert failed.
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Deletes only the Tables row with the given Id; link rows in Tables_LineItemTypes are not
    /// touched here.
    /// </summary>
    public void DeleteDataTable(LineItemTable lineItemTable)
    {
      if(lineItemTable == null) throw new ArgumentNullException("lineItemTable");
      // A missing or non-positive Id is rejected before any SQL is built or run.
      if(lineItemTable.Id <= 0) throw new ArgumentNullException("id");

      string sql = "DELETE FROM Tables WHERE Id=@id;";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter pID = Database.GetDbParameter("id", lineItemTable.Id, DBConnection.Connection);
          cmd.Parameters.Add(pID);
          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch(Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Updates the Tables row and then changes the stored type links into the set given by Types.
    /// </summary>
    public void UpdateDataTable(LineItemTable lineItemTable)
    {
      if(lineItemTable == null) throw new ArgumentNullException("lineItemTable");
      if(lineItemTable.Id <= 0) throw new ArgumentNullException("id");

      string sql = "UPDATE Tables SET Tablename=@name, FFSkriptName=@FFSkriptName, InternalName=@InternalName, IsVirtual=@isVirtual, TranslationText=@TranslationText, DoNotShowInTraining=@doNotShowInTraining, LastChangeOn=@lastChangeOn WHERE Id=@id;";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        IDataParameter parameter = null;
        object returnValueCmd = null;

        using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          // The id parameter is added before the shared parameters because the WHERE clause needs
          // it and the shared method does not add it.
          parameter = Database.GetDbParameter("id", lineItemTable.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          this.CreateInsertUpdateParams(lineItemTable, cmd);
          cmd.ExecuteNonQueryWithRetry();
        }

        // update assigned line item type
        var assignedLineItemTypeIds = this.GetAssigndLineItemTypeIdsForTable(lineItemTable.Id);
        // The ids currently stored in the database are compared with the ids in Types, so only the
        // differences are written.
        AssignLineItemTypesToTable(lineItemTable.Id, assignedLineItemTypeIds, lineItemTable.Types.Select(x => x.Id).ToList());
      }
      catch(Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Adds the parameters that insert and update both use; the SQL text of each caller must use
    /// these same parameter names.
    /// </summary>
    private void CreateInsertUpdateParams(LineItemTable lineItemTable, IDbCommand cmd)
    {
      // An empty or null TableName is stored as a database NULL, while the other string values are
      // passed unchanged.
      object value = !string.IsNullOrEmpty(lineItemTable.TableName) ? (object)lineItemTable.TableName : DBNull.Value;
      var parameter = Database.GetDbParameter("name", value, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      parameter = Database.GetDbParameter("FFSkriptName", lineItemTable.FFSkriptName, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      parameter = Database.GetDbParameter("isVirtual", lineItemTable.IsVirtual, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      parameter = Database.GetDbParameter("doNotShowInTraining", lineItemTable.DoNotShowInTraining, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      parameter = Database.GetDbParameter("InternalName", lineItemTable.InternalName, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      parameter = Database.GetDbParameter("TranslationText", lineItemTable.DisplayNameTranslationCSV, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
      // LastChangeOn is always set from the current local time, so any value set on the entity is
      // not written.
      parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
      cmd.Parameters.Add(parameter);
    }

    /// <summary>
    /// Works out a set difference; for example, old [1,2,3] and new [2,4] give removals 1 and 3 and
    /// an addition of 4, while 2 is left as it is.
    /// </summary>
    private void AssignLineItemTypesToTable(int tableId, IList<int> oldTypes, IList<int> newTypes)
    {
      // Except yields distinct values, so repeated ids in either list lead to at most one delete
      // or insert per id.
      var removeIds = oldTypes.Except(newTypes);
      var addIds = newTypes.Except(oldTypes);

      // All deletions run before any insertions.
      foreach(int removeId in removeIds)
      {
        this.DeleteAssignedLineItemTypesToTable(tableId, removeId);
      }
      foreach(int addId in addIds)
      {
        this.AddLineItemTypeToTable(tableId, addId);
      }
    }

    /// <summary>
    /// Returns the LineItemTypeId of every link row for the table; the list is empty when the table
    /// has no links.
    /// </summary>
    private IList<int> GetAssigndLineItemTypeIdsForTable(int tableId)
    {
      IList<int> result = new List<int>();
      string sql = Database.AdjustSqlCommandForOracle("SELECT LineItemTypeId FROM Tables_LineItemTypes WHERE TableId=@tableId;", DBConnection.Connection);
      using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
      {
        IDataParameter param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
        cmd.Parameters.Add(param);

        using(IDataReader reader = cmd.ExecuteReaderWithRetry())
        {
          while(reader.Read())
          {
            // The value is parsed from its string form, so a column value that is not an integer
            // throws here.
            int id = int.Parse(reader["LineItemTypeId"].ToString());
            result.Add(id);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Inserts one link row; the generated id is fetched in the same way as in InsertDataTable but
    /// is not returned to the caller.
    /// </summary>
    private void AddLineItemTypeToTable(int tableId, int lineItemTypeId)
    {
      string sql = "INSERT INTO Tables_LineItemTypes (TableId, LineItemTypeId) VALUES (@tableId, @lineItemTypeId); SELECT scope_identity();";
      int newId;
      IDataParameter param = null;
      object returnValueCmd = null;

      using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
      {
        param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
        cmd.Parameters.Add(param);
        param = Database.GetDbParameter("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
        cmd.Parameters.Add(param);

        // The same choice as in the table insert: an Oracle output parameter if one is returned,
        // otherwise the scalar result.
        param = Database.GetOracleOutputParameter(DBConnection.Connection);
        if(param != null)
        {
          cmd.Parameters.Add(param);
          cmd.ExecuteNonQueryWithRetry();
          newId = Convert.ToInt32(param.Value);
        }
        else
        {
          newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
        }
      }
    }

    /// <summary>
    /// Removes the link row or rows for the given table and type pair; logs and rethrows any
    /// failure.
    /// </summary>
    private void DeleteAssignedLineItemTypesToTable(int tableId, int lineItemTypeId)
    {
      string sql = "DELETE FROM Tables_LineItemTypes WHERE TableId=@tableId AND LineItemTypeId=@lineItemTypeId;";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
          cmd.Parameters.Add(param);
          param = Database.GetDbParameter("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch(Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Returns the table with the given id, or null when no row matches.
    /// </summary>
    public LineItemTable GetById(int lineItemTableId)
    {
      string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Tables WHERE Id=@lineItemTableId;", DBConnection.Connection);
      using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
      {
        IDataParameter param = Database.GetDbParameter("lineItemTableId", lineItemTableId, DBConnection.Connection);
        cmd.Parameters.Add(param);

        using(IDataReader reader = cmd.ExecuteReaderWithRetry())
        {
          // The reader is disposed when this returns, so the entity is built completely before
          // leaving the using block.
          return GetLineItemTable(reader);
        }
      }
    }

    /// <summary>
    /// Looks up a table by its name; if several rows share the name, only the first row the reader
    /// returns is used.
    /// </summary>
    public LineItemTable GetLineItemTable(string tableName)
    {
      string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Tables WHERE Tablename=@name;", DBConnection.Connection);
      using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
      {
        IDataParameter param = Database.GetDbParameter("name", tableName, DBConnection.Connection);
        cmd.Parameters.Add(param);

        using(IDataReader reader = cmd.ExecuteReaderWithRetry())
        {
          return GetLineItemTable(reader);
        }
      }
    }

    /// <summary>
    /// Returns every row of Tables, with type links not loaded; the list is empty when the table
    /// holds no rows.
    /// </summary>
    public List<LineItemTable> GetTables()
    {
      string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Tables;", DBConnection.Connection);
      using(IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
      {
        using(IDataReader reader = cmd.ExecuteReaderWithRetry())
        {
          return GetLineItemTables(reader);
        }
      }
    }

    private List<LineItemTable> GetLineItemTables(IDataReader reader)
    {
      var result = new List<LineItemTable>();

      while(reader.Read())
      {
        LineItemTable instance = CreateLineItemTableFromReader(reader);
        result.Add(instance);
      }

      return result;
    }

    /// <summary>
    /// Maps only the first row; the loop body returns at once, so it works as a single conditional
    /// read.
    /// </summary>
    private LineItemTable GetLineItemTable(IDataReader reader)
    {
      while(reader.Read())
      {
        LineItemTable lineItemTableInstance = CreateLineItemTableFromReader(reader);
        return lineItemTableInstance;
      }
      // Reached only when the reader has no rows.
      return null;
    }

    /// <summary>
    /// Builds an entity from the current reader row without loading its Types; the caller must
    /// already have advanced the reader with Read.
    /// </summary>
    private LineItemTable CreateLineItemTableFromReader(IDataReader readerIn)
    {
      IDataReaderExtender reader = new IDataReaderExtender(readerIn, true);

      LineItemTable lineItemTable = new LineItemTable();
      lineItemTable.Id = int.Parse(reader["Id"].ToString());
      lineItemTable.TableName = reader["Tablename"].ToString();
      // An unreadable IsVirtual value falls back to false, and so does DoNotShowInTraining below.
      lineItemTable.IsVirtual = BooleanConverter.ToBoolean(reader["IsVirtual"].ToString(), false);
      lineItemTable.DisplayNameTranslationCSV = reader["TranslationText"].ToString();
      // Falls back to DateTime.MinValue when the stored value cannot be converted.
      lineItemTable.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
      // A null value from the reader becomes an empty string, and InternalName is handled the same
      // way.
      lineItemTable.FFSkriptName = reader["FFSkriptName"]?.ToString() ?? "";
      lineItemTable.DoNotShowInTraining = BooleanConverter.ToBoolean(reader["DoNotShowInTraining"].ToString(), false);
      lineItemTable.InternalName = reader["InternalName"]?.ToString() ?? "";

      return lineItemTable;
    }
  }
}
