using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using System.Data;
using valreza.Data;
using valreza.AF.Common.Extensions;
using System.Data.Common;
using Iesi.Collections;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Forms;
using valreza.CaptureThis.Common.Forms;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories {
    /// <summary>
    /// Repository for forms, form templates and form recognition containers. Every statement is
    /// passed through the Oracle adjustment before it is built, so the SQL text is written once and
    /// shared by both database kinds.
    /// </summary>
    public class FormRepository : RepositoryBase, IFormRepository {

        #region ctor

        public FormRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }
        #endregion

        #region IFormRepository

        #region Insert


        /// <summary>
        /// Creates form in database. This adds a form into the database which can be used by Capturethis.
        /// </summary>
        /// <param name="form">Form. Can't insert null.</param>
        /// <exception cref="ArgumentNullException">Form is null</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void InsertForm(Form form) {
            if (form == null) {
                throw new ArgumentNullException("form");
            }
            // The trailing SELECT returns the new identity in the same batch, so the generated Id
            // comes back without a second round trip.
            string sqlStatement = @"INSERT INTO Forms(Name,Data)VALUES (@name,@formdata);SELECT scope_identity();";

            // The adjustment must run before the command is built, because the command is created
            // from the final statement text.
            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);

            try {
                object name = null;
                DbParameter p = null;

                int lastInsertedId = 0;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {

                    // An empty or null name is stored as database NULL rather than as an empty
                    // string.
                    name = !String.IsNullOrEmpty(form.Name) ? form.Name : Convert.DBNull;
                    p = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(p);
                    // Form.Data must not be null here, because ToByteArray is called on it without
                    // a check.
                    p = Database.GetDbParameter("formdata", form.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);

                    // When the connection yields an output parameter, the new Id is read from it
                    // after a non-query. Otherwise the Id comes from the scalar result of the
                    // trailing SELECT.
                    p = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (p != null) {
                        command.Parameters.Add(p);
                        command.ExecuteNonQueryWithRetry();
                        // The output parameter only holds a value after the command has executed,
                        // so this read must stay after the execute call.
                        lastInsertedId = Convert.ToInt32(p.Value);
                    } else {
                        lastInsertedId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    // The generated Id is written back onto the caller's object, which makes it
                    // usable for later update and delete calls.
                    form.Id = lastInsertedId;

                }
            } catch (Exception ex) {
                throw ex;
            }



        }
        /// <summary>
        /// Updated a form in the database which can be used by Capturethis
        /// </summary>
        /// <param name="form">Form to update. One can update the name, the form data</param>
        /// <exception cref="ArgumentNullException">Form is null or form Id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void UpdateForm(Form form) {
            if (form == null) {
                throw new ArgumentNullException("form");
            }
            // Zero and negative Ids are both rejected, because only a positive Id can name a
            // stored row.
            if (form.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            string sqlStatement = @"UPDATE Forms SET Name=@name,Data=@formdata WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                DbParameter p = null;
                object name = null;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    // The parameters are bound by name, so the order in which they are added does
                    // not have to match the SQL text.
                    p = Database.GetDbParameter("id", form.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    name = !String.IsNullOrEmpty(form.Name) ? form.Name : Convert.DBNull;
                    p = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("formdata", form.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);
                    // An Id with no matching row updates nothing, and no error is raised.
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes a form in the database
        /// </summary>
        /// <param name="form">Form to delete.</param>
        /// <exception cref="ArgumentNullException">Form is null or form Id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void DeleteForm(Form form) {
            if (form == null) {
                throw new ArgumentNullException("form");
            }
            if (form.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            string sqlStatement = @"DELETE FROM Forms WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", form.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    // Deleting an Id that does not exist affects no rows and raises no error.
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds a Form from the current reader row. The Data column is deserialized and cast to
        /// FormData, and a row of another type makes the cast throw.
        /// </summary>
        private Form CreateFormFromReader(IDataReader reader) {
            Form form = new Form();
            form.Id = int.Parse(reader["Id"].ToString());
            // A NULL name reads back as an empty string through ToString, which mirrors the
            // empty-to-NULL mapping on write.
            form.Name = reader["Name"].ToString();
            form.Data = (FormData)reader["Data"].ToObject();
            return form;
        }

        /// <summary>
        /// Reads at most the first row and returns null when the result is empty. Any further rows
        /// are ignored.
        /// </summary>
        private Form GetForm(IDataReader reader) {
            while (reader.Read()) {
                Form form = CreateFormFromReader(reader);
                return form;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list, never null, when there are no rows.
        /// </summary>
        private List<Form> GetForms(IDataReader reader) {
            List<Form> forms = new List<Form>();
            while (reader.Read()) {
                Form form = CreateFormFromReader(reader);
                forms.Add(form);
            }
            return forms;
        }

        /// <summary>
        /// Create form template in the database. Forms are reference
        /// </summary>
        /// <param name="formTemplate">Form template. Cant be null. Pointer to a form and data</param>
        /// <exception cref="ArgumentNullException">Form template is null</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void InsertFormTemplate(FormTemplate formTemplate) {
            if (formTemplate == null) {
                throw new ArgumentNullException("formTemplate");
            }
            // FormId is taken as given, so whether it must point to an existing form depends on
            // the schema.
            string sqlStatement = @"INSERT INTO FormTemplates(Name,FormId,TemplateData)VALUES (@name,@formId,@data);SELECT scope_identity();";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                object name = null;
                DbParameter p = null;
                int lastInsertedId = 0;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {

                    name = !String.IsNullOrEmpty(formTemplate.Name) ? formTemplate.Name : Convert.DBNull;
                    p = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(p);
                    // TemplateData must not be null here, because ToByteArray is called on it
                    // directly.
                    p = Database.GetDbParameter("data", formTemplate.TemplateData.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("formId", formTemplate.FormId, DBConnection.Connection);
                    command.Parameters.Add(p);

                    // The Id retrieval works the same way as in InsertForm: the output parameter
                    // is used when the connection provides one, and the scalar result otherwise.
                    p = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (p != null) {
                        command.Parameters.Add(p);
                        command.ExecuteNonQueryWithRetry();
                        lastInsertedId = Convert.ToInt32(p.Value);
                    } else {
                        lastInsertedId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    formTemplate.Id = lastInsertedId;
                }
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Updates a form template in the database
        /// </summary>
        /// <param name="formTemplate">Form template to update. One can update the name, the template data, the form Id.</param>
        /// <exception cref="ArgumentNullException">Form template is null or form Id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void UpdateFormTemplate(FormTemplate formTemplate) {
            if (formTemplate == null) {
                throw new ArgumentNullException("formTemplate");
            }
            if (formTemplate.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            // Every column is overwritten, so the caller must pass a fully populated template. An
            // empty name clears the stored name to NULL.
            string sqlStatement = @"UPDATE FormTemplates SET Name=@name,TemplateData=@data,FormId=@formId WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                DbParameter p = null;
                object name = null;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    p = Database.GetDbParameter("id", formTemplate.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    name = !String.IsNullOrEmpty(formTemplate.Name) ? formTemplate.Name : Convert.DBNull;
                    p = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("data", formTemplate.TemplateData.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("formId", formTemplate.FormId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes a form template in the database
        /// </summary>
        /// <param name="formTemplate">Form template to delete.</param>
        /// <exception cref="ArgumentNullException">Form template is null or form Id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void DeleteFormTemplate(FormTemplate formTemplate) {
            if (formTemplate == null) {
                throw new ArgumentNullException("formTemplate");
            }
            if (formTemplate.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            string sqlStatement = @"DELETE FROM FormTemplates WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", formTemplate.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds a FormTemplate from the current reader row. FormId is parsed with int.Parse, so
        /// a NULL FormId column throws.
        /// </summary>
        private FormTemplate CreateFormTemplateFromReader(IDataReader reader) {
            FormTemplate form = new FormTemplate();
            form.Id = int.Parse(reader["Id"].ToString());
            form.FormId = int.Parse(reader["FormId"].ToString());
            form.TemplateData = (TemplateData)reader["TemplateData"].ToObject();
            form.Name = reader["Name"].ToString();
            return form;
        }

        /// <summary>
        /// Returns the first row as a template, or null when the reader is empty.
        /// </summary>
        private FormTemplate GetFormTemplate(IDataReader reader) {
            while (reader.Read()) {
                FormTemplate form = CreateFormTemplateFromReader(reader);
                return form;
            }

            return null;
        }

        /// <summary>
        /// Returns an empty list, never null, when there are no rows.
        /// </summary>
        private List<FormTemplate> GetFormTemplates(IDataReader reader) {
            List<FormTemplate> forms = new List<FormTemplate>();
            while (reader.Read()) {
                FormTemplate form = CreateFormTemplateFromReader(reader);
                forms.Add(form);
            }
            return forms;
        }


        /// <summary>
        /// Creates a form recognition container in the database. Form recognition containers handle created recognition data which can be reused
        /// by the external capturing engine.
        /// </summary>
        /// <param name="formRecognitionContainer">Form recognition container to save in the database</param>
        /// <exception cref="ArgumentNullException">Form recognition container is null</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void InsertFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer) {
            if (formRecognitionContainer == null) {
                throw new ArgumentNullException("formRecognitionContainer");
            }
            // SupplierId and FingerprintId are optional links. TemplateId is always written as
            // given.
            string sqlStatement = @"INSERT INTO FormRecognitionContainer(Data,Active,SupplierId,FingerprintId,TemplateId)VALUES (@data,@active,@supplierId,@fpid,@templateId);SELECT scope_identity();";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                DbParameter p = null;
                int lastInsertedId = 0;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    // Data must not be null, because it is serialized without a check.
                    p = Database.GetDbParameter("data", formRecognitionContainer.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);
                    // Active is stored as an integer, so true becomes 1 and false becomes 0.
                    p = Database.GetDbParameter("active", Convert.ToInt32(formRecognitionContainer.Active), DBConnection.Connection);
                    command.Parameters.Add(p);

                    // A SupplierId of zero or less means no supplier, and it is stored as NULL. On
                    // read, NULL maps back to zero, so the value round-trips.
                    if (formRecognitionContainer.SupplierId > 0) {
                        p = Database.GetDbParameter("supplierId", formRecognitionContainer.SupplierId, DBConnection.Connection);
                        command.Parameters.Add(p);
                    } else {
                        p = Database.GetDbParameter("supplierId", System.DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(p);
                    }
                    // A FingerprintId of zero or less is stored as NULL, in the same way as
                    // SupplierId.
                    if (formRecognitionContainer.FingerprintId > 0) {
                        p = Database.GetDbParameter("fpid", formRecognitionContainer.FingerprintId, DBConnection.Connection);
                        command.Parameters.Add(p);
                    } else {
                        p = Database.GetDbParameter("fpid", System.DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(p);
                    }
                    p = Database.GetDbParameter("templateId", formRecognitionContainer.TemplateId, DBConnection.Connection);
                    command.Parameters.Add(p);

                    // The Id retrieval follows the same pattern as the other inserts.
                    p = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (p != null) {
                        command.Parameters.Add(p);
                        command.ExecuteNonQueryWithRetry();
                        lastInsertedId = Convert.ToInt32(p.Value);
                    } else {
                        lastInsertedId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    formRecognitionContainer.Id = lastInsertedId;
                }
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Updates a form recognition container in the database
        /// </summary>
        /// <param name="formRecognitionContainer">Form recognition container to update. One can update the data
        /// that are stored in the database, the supplier and fingerprint being referenced.
        /// </param>
        /// <exception cref="ArgumentNullException">Form recognition container is null or form recognition container id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void UpdateFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer) {
            if (formRecognitionContainer == null) {
                throw new ArgumentNullException("formRecognitionContainer");
            }
            if (formRecognitionContainer.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            // The SQL uses @SupplierId while the parameter is added as supplierId, so the match
            // relies on the provider treating names case-insensitively.
            string sqlStatement = @"UPDATE FormRecognitionContainer SET Data=@data,Active=@active,SupplierId=@SupplierId,FingerprintId=@fpid,TemplateId=@templateId WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                DbParameter p = null;
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    p = Database.GetDbParameter("id", formRecognitionContainer.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("data", formRecognitionContainer.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("active", Convert.ToInt32(formRecognitionContainer.Active), DBConnection.Connection);
                    command.Parameters.Add(p);

                    // The mapping of zero to NULL is the same as on insert, so an update can also
                    // remove the supplier or fingerprint link.
                    if (formRecognitionContainer.SupplierId > 0) {
                        p = Database.GetDbParameter("supplierId", formRecognitionContainer.SupplierId, DBConnection.Connection);
                        command.Parameters.Add(p);
                    } else {
                        p = Database.GetDbParameter("supplierId", System.DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(p);
                    }
                    if (formRecognitionContainer.FingerprintId > 0) {
                        p = Database.GetDbParameter("fpid", formRecognitionContainer.FingerprintId, DBConnection.Connection);
                        command.Parameters.Add(p);
                    } else {
                        p = Database.GetDbParameter("fpid", System.DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(p);
                    }
                    p = Database.GetDbParameter("templateId", formRecognitionContainer.TemplateId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes a form recognition container in the database
        /// </summary>
        /// <param name="formRecognitionContainer">Form recognition container to delete.</param>
        /// <exception cref="ArgumentNullException">Form recognition container is null or form recognition container id is zero</exception>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public void DeleteFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer) {
            if (formRecognitionContainer == null) {
                throw new ArgumentNullException("formRecognitionContainer");
            }
            if (formRecognitionContainer.Id <= 0) {
                throw new ArgumentNullException("id");
            }
            // The delete is by Id only, and no linked rows are removed here.
            string sqlStatement = @"DELETE FROM FormRecognitionContainer WHERE Id=@id;";

            sqlStatement = Database.AdjustSqlCommandForOracle(sqlStatement, DBConnection.Connection);
            try {
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", formRecognitionContainer.Id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Creates a form recognition container domain object from a reader (GetFormRecognitionContainer)
        /// </summary>
        /// <param name="reader">database reader</param>
        /// <returns>DomainObject</returns>
        public FormRecognitionContainer CreateFormRecognitionContainerFromReader(IDataReader reader) {
            // Rebuilds a container from the current row. A NULL FingerprintId or SupplierId
            // becomes 0, which matches the write side, where values of zero or less are stored as
            // NULL.
            FormRecognitionContainer frc = new FormRecognitionContainer();
            frc.Id = int.Parse(reader["Id"].ToString());
            frc.FingerprintId = (reader["FingerprintId"] != null && reader["FingerprintId"].GetType() != typeof(DBNull)) ? int.Parse(reader["FingerprintId"].ToString()) : 0;
            // TemplateId has no NULL check, so a NULL in this column throws.
            frc.TemplateId = int.Parse(reader["TemplateId"].ToString());
            frc.SupplierId = (reader["SupplierId"] != null && reader["SupplierId"].GetType() != typeof(DBNull)) ? int.Parse(reader["SupplierId"].ToString()) : 0;
            frc.Data = (RecognitionFormContent)reader["Data"].ToObject();
            // A NULL Active column reads as false.
            frc.Active = ( reader["Active"] != null && reader["Active"] != DBNull.Value ) ? Convert.ToBoolean(reader["Active"]) : false;
            return frc;
        }

        /// <summary>
        /// Creates a form recognition container domain object from a reader (GetFormRecognitionContainer)
        /// </summary>
        /// <param name="reader">database reader</param>
        /// <returns>DomainObject</returns>
        public FormRecognitionContainer GetFormRecognitionContainer(IDataReader reader) {
            // Returns the first row only, or null when the result is empty.
            while (reader.Read()) {
                FormRecognitionContainer frc = CreateFormRecognitionContainerFromReader(reader);
                return frc;
            }
            return null;
        }

        /// <summary>
        /// Creates multiple form recognition containers as a list of domain objects from a reader (GetFormRecognitionContainer)
        /// </summary>
        /// <param name="reader">database reader</param>
        /// <returns>DomainObject</returns>
        public List<FormRecognitionContainer> GetFormRecognitionContainers(IDataReader reader) {
            // Returns an empty list, never null, when no rows match.
            List<FormRecognitionContainer> formRecognitionContainers = new List<FormRecognitionContainer>();
            while (reader.Read()) {
                FormRecognitionContainer formRecognitionContainer = CreateFormRecognitionContainerFromReader(reader);
                formRecognitionContainers.Add(formRecognitionContainer);
            }
            return formRecognitionContainers;
        }

        #endregion

        #region Get

        /// <summary>
        /// Retrieves a form from the database
        /// </summary>
        /// <param name="id">Unique identifier of the form</param>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public Form GetForm(int id) {
            try {
                // Returns null when no form has this Id.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM Forms WHERE Id=@id;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetForm(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Gets all forms from the database
        /// </summary>
        /// <returns>Forms</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<Form> GetForms() {
            try {
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM Forms;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetForms(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Gets a form template from the database
        /// </summary>
        /// <param name="id">Unique identifier of the form template</param>
        /// <returns>Form template</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public FormTemplate GetFormTemplate(int id) {
            try {
                // Returns null when no template has this Id.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormTemplates WHERE Id=@id;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormTemplate(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Gets all form templates from the database
        /// </summary>
        /// <returns>Form templates</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<FormTemplate> GetFormTemplates() {
            try {
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormTemplates;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormTemplates(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Gets all form templates from the database
        /// </summary>
        /// <returns>Form templates</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<FormTemplate> GetFormTemplatesForForm(int formId) {
            try {
                // An unknown formId yields an empty list.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormTemplates WHERE FormId=@id;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", formId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormTemplates(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Gets a form recognition container from the database
        /// </summary>
        /// <param name="id">Unique identifier of a form recognition container</param>
        /// <returns>form recognition container</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public FormRecognitionContainer GetFormRecognitionContainer(int id) {
            try {
                // Returns null when no container has this Id.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormRecognitionContainer WHERE Id=@id;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", id, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormRecognitionContainer(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Loads all form recognition containers
        /// </summary>
        /// <returns>Form recognition containers</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<FormRecognitionContainer> GetFormRecognitionContainers() {
            try {
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormRecognitionContainer;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormRecognitionContainers(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Loads all form recognition containers for a supplier
        /// </summary>
        /// <param name="supplierId">supplier id</param>
        /// <returns>Form recognition containers</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplier(int supplierId) {
            try {
                // Containers stored without a supplier hold NULL, and a NULL never matches an
                // equality test. Passing 0 therefore does not find the unlinked rows.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormRecognitionContainer WHERE SupplierId=@id;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormRecognitionContainers(reader);
                    }
                }
            } catch {
                throw;
            }
        }

        /// <summary>
        /// Loads all form recognition containers for a supplier
        /// </summary>
        /// <param name="supplierId">supplier id</param>
        /// <param name="fingerprintId">fporint id</param>
        /// <returns>Form recognition containers</returns>
        /// <exception cref="System.Exception">Any excpetion that could be thrown by the database</exception>
        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierAndFingerprint(int supplierId,int fingerprintId) {
            try {
                // Both conditions must match. Rows with a NULL supplier or fingerprint are never
                // returned, even when 0 is passed.
                string sqlStatement = Database.AdjustSqlCommandForOracle(@"SELECT * FROM FormRecognitionContainer WHERE SupplierId=@id and FingerprintId=@fpidx;", DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sqlStatement, DBConnection)) {
                    DbParameter p = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    p = Database.GetDbParameter("fpidx", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(p);
                    using (IDataReader reader = command.ExecuteReaderWithRetry()) {
                        return GetFormRecognitionContainers(reader);
                    }
                }
            } catch {
                throw;
            }
        }
        #endregion

        #endregion
    }
}
