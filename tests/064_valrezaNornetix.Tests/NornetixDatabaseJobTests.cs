/*
 * Runs two database-backed jobs against a connection string that points at a closed local port, so
 * each one fails at its first SQL access. The tests pin down which exception surfaces: the
 * post-processing lets the SqlException through, while the order-number validator wraps it in an
 * OperationCanceledException.
 */
using System;
using System.Data.SqlClient;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.UnitOfWork;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Data;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Nornetix.Validations;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Nornetix.Tests
{
    // Jobs that read SQL Server: no server here, so they run up to the connection (a closed port on this machine).
    public class NornetixDatabaseJobTests
    {
        /// <summary>
        /// Binds a log fake and a connection factory set up with a three-second connect timeout,
        /// which keeps each failing test short.
        /// </summary>
        private static void BindClosedDatabase()
        {
            ServiceFake<ILogService>.Bind();
            // As the program's repository module binds them.
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(new DBConnectionFactory()
                .Setup("Data Source=127.0.0.1,1;Initial Catalog=Capture;User ID=sa;Password=x;Connect Timeout=3"));
            // Bound to the type rather than an instance, so the kernel builds a new factory on
            // each request.
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().To<UnitOfWorkFactory>();
        }

        [Fact]
        public void PostProcessingFirstCreatesTheNornetixTables()
        {
            BindClosedDatabase();
            // The recognition (106) creates the post-processing by the type name that the profile stores.
            var postProcessing = new AssemblyService().GetInterfaceObject<IPostProcessing>("valreza.Nornetix.Recognition.PostProcessingNornetix, valreza.Nornetix.Export");
            // ThrowsAny accepts SqlException or a subclass, whatever the driver raises on the
            // refused connection.
            Assert.ThrowsAny<SqlException>(() => postProcessing.Process(new RecognitionDocument(), new Profile()));
        }

        [Fact]
        public void TheOrderNumberIsLookedUpInTheOrderValueList()
        {
            BindClosedDatabase();
            Kernel.Instance.Rebind<IValueListService>().To<ValueListService>();
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            var poNumber = new Field { Id = 1, Name = Constants.PONumberFieldName, InternalName = "OrderNo" };
            // The field fake answers GetField and GetFieldByInternalName only for the order-number
            // field's name or id 1, and returns null for every other call.
            ServiceFake<IFieldService>.Bind((m, a) => (m == "GetField" || m == "GetFieldByInternalName") && (Equals(a[0], poNumber.Name) || Equals(a[0], 1)) ? poNumber : null);
            var document = new DocumentContainer();
            // Gives the validator an order number to look up in the order value list.
            document.GetOrCreateDocumentField(poNumber.InternalName, poNumber.Name).Set("4500012345");
            var script = new CustomerScript();
            // The cast picks the Initialize overload that takes a CompletionControlContainer, here
            // null.
            script.Initialize(document, (CompletionControlContainer)null, null);
            var validator = new PoValidator();
            validator.Intialize(script, null);

            // The validator reports the failed lookup as a cancelled operation whose inner
            // exception is the SqlException.
            var e = Assert.Throws<OperationCanceledException>(() => validator.ValidatePoWithSupplierAndAmount());
            Assert.IsType<SqlException>(e.InnerException);
        }
    }
}
