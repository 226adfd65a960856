/*
 * Stores Format entities in a BaseFormats table using raw SQL on the unit of work's connection,
 * and reads them back. It covers insert, update, delete by id, bulk delete of unreferenced rows,
 * and reads. Each statement is written once and passed through Database.AdjustSqlCommandForOracle
 * before it runs. Parameters are created against the same connection so they match its provider.
 * Insert and Update share one parameter builder and stamp the entity before writing, while both
 * reads share one row mapper. Each public method logs any exception and rethrows it unchanged.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.Data.Common;
using valreza.Data;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.CI;
using System.Data;


namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    public class BaseFormatRepository : RepositoryBase, IBaseFormatRepository
    {
        #region fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(BaseFormatRepository));

        public BaseFormatRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion fields

        #region public methods


        public void Insert(Format format)
        {
            if (format == null) throw new ArgumentNullException("format");
			// The trailing SELECT scope_identity() returns the new row's Id as a scalar, which the
			// non-output branch below reads.
			string SQL = @"INSERT INTO BaseFormats
				(Name, InternalName, FormatProviderData, LastChangeOn, Revision) 
				VALUES (@namex, @internalnamex, @datax, @lastchangeon, @revisionx);SELECT scope_identity();";
            
            // Runs before the parameters are read, so any change it makes to InternalName is the
            // value written.
            format.RefreshInternalName(true);
            SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);			
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {
                    // The timestamp is set on the caller's entity itself, so the entity keeps it
                    // even if the insert then fails.
                    format.LastChangeOn = DateTime.Now;
                    IEnumerable<DbParameter> errorParameters = GetFormatInsertOrUpdateParameters(format);  
                    foreach (var param in errorParameters)
                    {
                        cmd.Parameters.Add(param);
                    }						
					// A non-null output parameter means the new Id comes back through it after a
					// non-query. A null one falls back to the scalar result of the trailing
					// SELECT.
					DbParameter output = Database.GetOracleOutputParameter(DBConnection.Connection);
					int newFormatId;
					if(output!=null)
					{	
						cmd.Parameters.Add(output);
						cmd.ExecuteNonQueryWithRetry();
						newFormatId = Convert.ToInt32(output.Value);
					}						
					else
					{
						newFormatId=Convert.ToInt32(cmd.ExecuteScalarWithRetry());					
					}
					// Id is assigned only after the command succeeds; on an exception the entity
					// keeps its earlier Id.
					format.Id =newFormatId;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc);
                throw;                
            }

        }
        /// <summary>
        /// Parameter names must match the placeholders in both the Insert and Update SQL, since
        /// both use this list.
        /// </summary>
        private IEnumerable<DbParameter> GetFormatInsertOrUpdateParameters(Format format)
        {
            var lst = new List<DbParameter>();
            
            // Null and empty names are both written as database NULL, so an empty string reads
            // back as null through CreateFormatFromReader.
            object val = !string.IsNullOrEmpty(format.Name) ? (object)format.Name : DBNull.Value;
            DbParameter p = Database.GetDbParameter("namex",(object)val, DBConnection.Connection);
            lst.Add(p);

            val = !string.IsNullOrEmpty(format.InternalName) ? (object)format.InternalName : DBNull.Value;
            p = Database.GetDbParameter("internalnamex", (object)val, DBConnection.Connection);
            lst.Add(p);
            
            p = Database.GetDbParameter("lastchangeon", (object)format.LastChangeOn,DBConnection.Connection);
            lst.Add(p);
            
            p = Database.GetDbParameter("revisionx", (object)format.Revision,DBConnection.Connection );
            lst.Add(p);

            // The provider is stored as bytes; CreateFormatFromReader turns them back into an
            // object with ToObject.
            p = Database.GetDbParameter("datax",(object)format.FormatProvider.ToByteArray(),DBConnection.Connection );
            lst.Add(p);
           
            return lst;
        }        
		
		public void Delete(Format format)
        {
            if (format == null) throw new ArgumentNullException("format");
			// Only Id is used, so other property values on the passed entity do not affect which
			// row is removed. The affected-row count is ignored, so an unknown Id raises nothing.
			string SQL = @"DELETE FROM BaseFormats WHERE Id=@idx;";
			SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);		
            try
			{
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("idx",(object)format.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);
					cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exp)
            {                
                Log.Error(exp);
                throw;
            }
            
            
        }

        public void DeleteUnusedFormats()
        {
            // Removes every format whose Id appears in neither FormatsAttached nor
            // FieldtypeFormats.
            string SQL = @"DELETE FROM BaseFormats WHERE Id NOT IN (SELECT DISTINCT FormatId FROM FormatsAttached) AND Id NOT IN (SELECT DISTINCT FormatId FROM [FieldtypeFormats])";
            SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {                    
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp);
                throw;
            }          
        }
		
		public void Update(Format format)
        {			
            if (format == null) throw new ArgumentNullException("format");
            // A non-positive Id marks an entity that was never inserted; failing here avoids an
            // update that would match no row.
            if (format.Id <= 0) throw new InvalidOperationException("Insert format first");   
            format.RefreshInternalName(true);         
			
			string SQL = @"UPDATE BaseFormats SET 
				Name=@namex, InternalName=@internalnamex, FormatProviderData=@datax, LastChangeOn=@lastchangeon, Revision=@revisionx  
				WHERE Id=@idx;";
            SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);

			try
			{
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {
                    format.LastChangeOn = DateTime.Now;
                    // Revision is bumped on the entity before writing, e.g. 3 becomes 4 in both
                    // the object and the row. On failure the object keeps the bumped value and the
                    // new timestamp.
                    format.Revision++;
                    IEnumerable<DbParameter> errorParameters = GetFormatInsertOrUpdateParameters(format); 
                    
                    foreach (var param in errorParameters)
                    {
                        cmd.Parameters.Add(param);
                    }
					
					// Id is bound separately because the shared builder only supplies the five
					// column values.
					DbParameter p = Database.GetDbParameter("idx",(object)format.Id, DBConnection.Connection);					
					cmd.Parameters.Add(p);
					
					cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exp)
            {                
                Log.Error(exp);
                throw;
            }
        }

        public Format GetFormat(int formatId)
        {
            // Ids of zero or below are rejected before any query runs.
            if (formatId <= 0)  throw new ArgumentNullException("formatId");
			
			// WITH (NOLOCK) reads without taking shared locks, so the row returned may reflect
			// uncommitted changes.
			string SQL = @"SELECT Id, Name, InternalName, FormatProviderData, LastChangeOn, Revision  
				FROM BaseFormats WITH (NOLOCK)  WHERE Id=@idx";
            SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);
			
			try
            {
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {
					DbParameter p = Database.GetDbParameter("idx",(object)formatId, DBConnection.Connection);
                    cmd.Parameters.Add(p);
					
					using (var reader = cmd.ExecuteReaderWithRetry())
					{
						if (reader != null)
						{							
							// Only the first row is mapped; Id is expected to be unique.
							if ((reader.Read()))
							{								
								return CreateFormatFromReader(reader); 
							}                            
						}
					}                    
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp);
                throw;
            }
            // Reached when the reader is null or no row has this Id.
            return null;
        }


        public List<Format> GetFormats()
        {
            var lst = new List<Format>();

            // Loads the whole table with no filter or ordering.
            string SQL = @"SELECT Id, Name, InternalName, FormatProviderData, LastChangeOn, Revision  
				FROM BaseFormats WITH (NOLOCK);";
            SQL = Database.AdjustSqlCommandForOracle(SQL, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(SQL, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // A null reader yields an empty list rather than an exception.
                        while (reader!=null && reader.Read())
                        {                         
                            var f = CreateFormatFromReader(reader);
                            // Rows that the mapper turns into null are skipped.
                            if (f != null)
                            {
                                lst.Add(f);
                            }
                        }
                    }
                }
                return lst;
            }
            catch (Exception exp)
            {
                Log.Error(exp);
                throw;
            }           
        }

        /// <summary>
        /// Missing values get fixed defaults: Id becomes -1, LastChangeOn DateTime.MaxValue and
        /// Revision 0, while text and provider become null.
        /// </summary>
        Format CreateFormatFromReader(IDataReader reader)
        {
            // A null or closed reader yields null, which GetFormats skips and GetFormat returns.
            if (reader != null && !reader.IsClosed)
            {
                var format = new Format();				
				object val = reader["Id"];
                format.Id = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : -1;
                val = reader["Name"];
                format.Name = ((val != null && val != DBNull.Value) ? Convert.ToString(val) : null);
                val = reader["InternalName"];
                format.InternalName = ((val != null && val != DBNull.Value) ? Convert.ToString(val) : null);
				val=reader["FormatProviderData"];
                // The stored bytes must deserialize to an IFormatProvider; any other type makes
                // the cast throw.
                format.FormatProvider = (val != null && val != DBNull.Value) ? (valreza.Learning.Domain.ValueObjects.CI.IFormatProvider)val.ToObject() : null;    
                // Runs after InternalName is loaded with false instead of true, so whatever it
                // does can replace the stored value; Insert and Update call it with true.
                format.RefreshInternalName(false);
                val = reader["LastChangeOn"];
                format.LastChangeOn = (val != null && val != DBNull.Value) ? Convert.ToDateTime(val) : DateTime.MaxValue;
                val = reader["Revision"];
                format.Revision = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : 0;				
                return format;
            }
            return null;
        } 

        #endregion public methods
    }
}
