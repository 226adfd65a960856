/*
 * Makes sure the standard export, approval and accounting lookup tables exist and hold the fields
 * they need during a version update. The CreateOrUpdate methods fetch all lookup tables through
 * ILookupTableService. When no table has the fixed internal name they insert a new one, then pass
 * the table to a check method and write every fetched table back. CheckExportLookupTable and
 * CheckApprovalLookupTable look up fields by internal name through IFieldService and append each
 * field whose Id the table's Fields or VirtualFields lack. They send one UpdateLookupTable only
 * when something was appended, so a later run finds nothing to add. Whether a new table starts
 * active depends on UpdaterSession's empty-database flag.
 */
#region Usings

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System;
using System.Linq;

#endregion

namespace valreza.VersionUpdater
{
    public partial class StandardBookingSettings : Standard.StandardSettingsBase
    {
        #region Methods

        /// <summary>
        /// Appends every missing field to lookupTable: the fixed fields, the profile's doctype
        /// fields and the DataSourceToExport virtual field. Example: a table holding only
        /// DeliveryCheckStatus and FullText gains OrderCheckStatus, JobNumberCheckStatus,
        /// FullTextPage1 and UserDefined1, plus any other missing fields. postLookupTable becomes
        /// true and UpdateLookupTable runs once at the end. If nothing was missing, no update call
        /// is made.
        /// </summary>
        private void CheckExportLookupTable(
            LookupTable lookupTable,
            IFieldService fieldService,
            ILookupTableService lookupTableService )
        {
            // Doctype fields of the profile are appended after all fixed fields, in the order
            // GetDoctypeFieldsForProfile returns them.
            var doctypeFields = GetDoctypeFieldsForProfile( fieldService );

            // SenderGroup and SubDoctype may be absent; each is skipped when its lookup returns
            // null.
            var sendergroupNoField = fieldService.GetFieldByInternalName( "SenderGroup" );
            var subDoctypeField = fieldService.GetFieldByInternalName( "SubDoctype" );
            var deliveryCheckStatusField = fieldService.GetFieldByInternalName( "DeliveryCheckStatus" );
            var orderCheckStatusField = fieldService.GetFieldByInternalName( "OrderCheckStatus" );
            var jobNumberCheckStatusField = fieldService.GetFieldByInternalName( "JobNumberCheckStatus" );
            var fullTextPage1Field = fieldService.GetFieldByInternalName( "FullTextPage1" );
            var fullTextField = fieldService.GetFieldByInternalName( "FullText" );
            var userDefined1Field = fieldService.GetFieldByInternalName( "UserDefined1" );

            // Goes into VirtualFields, not Fields, and is checked against that collection alone.
            var exportSourceField = fieldService.GetFieldByInternalName( "DataSourceToExport" );

            // Set by any append; only then is the table written back, so an unchanged table causes
            // no update call.
            var postLookupTable = false;

            //backward compatibility for the fixed sendergroup field (introduced later)
            if( sendergroupNoField != null )
            {
                // Presence is decided by Id, so a field added on an earlier run is not added a
                // second time.
                if( lookupTable.Fields.All( x => x.Id != sendergroupNoField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( sendergroupNoField, "" ) );
                    postLookupTable = true;
                }
            }

            //backward compatibility for standard fixed fields (introduced later)
            if( lookupTable.Fields.All( x => x.Id != deliveryCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( deliveryCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != orderCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( orderCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != jobNumberCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( jobNumberCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != fullTextPage1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextPage1Field, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != fullTextField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != userDefined1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( userDefined1Field, "" ) );
                postLookupTable = true;
            }

            //backward compatibility for standard fixed fields from profile (introduced later)
            if( subDoctypeField != null )
            {
                if( lookupTable.Fields.All( x => x.Id != subDoctypeField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( subDoctypeField, "" ) );
                    postLookupTable = true;
                }
            }

            // A doctype field whose Id already matches a fixed field appended above is not added
            // again, because each check sees the fields appended before it.
            foreach( var doctypeField in doctypeFields )
            {
                if( lookupTable.Fields.All( x => x.Id != doctypeField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( doctypeField, "" ) );
                    postLookupTable = true;
                }
            }

            // Only VirtualFields is searched here, so the same field sitting in Fields would not
            // stop this append.
            if( lookupTable.VirtualFields.All( x => x.Id != exportSourceField.Id ) )
            {
                lookupTable.VirtualFields.Add( FieldForLookup.Convert( exportSourceField, "" ) );
                postLookupTable = true;
            }

            // One update covers all appends made above.
            if( postLookupTable )
            {
                lookupTableService.UpdateLookupTable( lookupTable );
            }
        }

        /// <summary>
        /// Returns false after logging if anything throws, including the lookup, insert, field
        /// check or any update; otherwise returns true.
        /// </summary>
        private bool CreateOrUpdateApprovalLookupTable( IServiceFactory serviceFactory, IFieldService fieldService )
        {
            try
            {
                var lookupTableService = serviceFactory.Get<ILookupTableService>();

                var lookupTables = lookupTableService.GetLookupTables();

                // When several tables share this internal name, only the first found is checked.
                var approvalLookupTable = lookupTables.FirstOrDefault( lookupTable => lookupTable.InternalName == "ApprovalWorkflow" );
                if( approvalLookupTable == null )
                {
                    approvalLookupTable = new LookupTable();
                    // A new table starts active only on an empty database. On an existing database
                    // it is created inactive, which makes CheckApprovalLookupTable add the
                    // workflow virtual fields to it.
                    approvalLookupTable.IsActive = UpdaterSession.Instance.IsDatabaseEmpty;
                    approvalLookupTable.InternalName = "ApprovalWorkflow";
                    approvalLookupTable.Name = "Verteilung";
                    // Prio, execution area and display name are set once at creation; an existing
                    // table keeps its own values.
                    approvalLookupTable.Prio = new decimal( 5 );
                    approvalLookupTable.ExecutionAreas.Add( ExecutionArea.Default );
                    approvalLookupTable.DisplayNameTranslationContainer.Init( "Verteilung", false );
                    // Inserted before the field check, which may then send an UpdateLookupTable
                    // for this table.
                    lookupTableService.InsertLookupTable( approvalLookupTable );
                }

                CheckApprovalLookupTable( approvalLookupTable, fieldService, lookupTableService );

                // Writes back every table in the list fetched at the start, whether or not it
                // changed.
                foreach( var lookupTable in lookupTables )
                {
                    lookupTableService.UpdateLookupTable( lookupTable );
                }
            }
            catch( Exception e )
            {
                // Errors are logged and turned into a false result instead of propagating.
                _log.Error( e );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the same fixed fields as CheckExportLookupTable except SenderGroup, plus the
        /// profile's doctype fields. Under the condition below it also adds nine virtual fields:
        /// user, comment and state for each of workflow steps 1 to 3. Like the export check, it
        /// updates the table only when something was appended.
        /// </summary>
        private void CheckApprovalLookupTable(
            LookupTable lookupTable,
            IFieldService fieldService,
            ILookupTableService lookupTableService )
        {
            var doctypeFields = GetDoctypeFieldsForProfile( fieldService );

            // Only SubDoctype is tested for null before its Id is compared.
            var subDoctypeField = fieldService.GetFieldByInternalName( "SubDoctype" );
            var deliveryCheckStatusField = fieldService.GetFieldByInternalName( "DeliveryCheckStatus" );
            var orderCheckStatusField = fieldService.GetFieldByInternalName( "OrderCheckStatus" );
            var jobNumberCheckStatusField = fieldService.GetFieldByInternalName( "JobNumberCheckStatus" );
            var fullTextPage1Field = fieldService.GetFieldByInternalName( "FullTextPage1" );
            var fullTextField = fieldService.GetFieldByInternalName( "FullText" );
            var userDefined1Field = fieldService.GetFieldByInternalName( "UserDefined1" );

            var workflowStep1UserField = fieldService.GetFieldByInternalName( "WorkflowStep1User" );
            var workflowStep2UserField = fieldService.GetFieldByInternalName( "WorkflowStep2User" );
            var workflowStep3UserField = fieldService.GetFieldByInternalName( "WorkflowStep3User" );

            var workflowStep1CommentField = fieldService.GetFieldByInternalName( "WorkflowStep1Comment" );
            var workflowStep2CommentField = fieldService.GetFieldByInternalName( "WorkflowStep2Comment" );
            var workflowStep3CommentField = fieldService.GetFieldByInternalName( "WorkflowStep3Comment" );

            var workflowStep1StateField = fieldService.GetFieldByInternalName( "WorkflowStep1State" );
            var workflowStep2StateField = fieldService.GetFieldByInternalName( "WorkflowStep2State" );
            var workflowStep3StateField = fieldService.GetFieldByInternalName( "WorkflowStep3State" );

            // Collects whether any field or virtual field was appended, so at most one update is
            // sent.
            var postLookupTable = false;

            //backward compatibility for standard fixed fields (introduced later)
            if( lookupTable.Fields.All( x => x.Id != deliveryCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( deliveryCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != orderCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( orderCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != jobNumberCheckStatusField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( jobNumberCheckStatusField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != fullTextPage1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextPage1Field, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != fullTextField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextField, "" ) );
                postLookupTable = true;
            }

            if( lookupTable.Fields.All( x => x.Id != userDefined1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( userDefined1Field, "" ) );
                postLookupTable = true;
            }

            //backward compatibility for standard fixed fields from profile (introduced later)
            if( subDoctypeField != null && lookupTable.Fields.All( x => x.Id != subDoctypeField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( subDoctypeField, "" ) );
                postLookupTable = true;
            }

            // Each doctype field is compared by Id against Fields as they stand, including fields
            // appended just above.
            foreach( var doctypeField in doctypeFields )
            {
                if( lookupTable.Fields.All( x => x.Id != doctypeField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( doctypeField, "" ) );
                    postLookupTable = true;
                }
            }

            // The workflow virtual fields are added only to an inactive table, or on an empty or
            // development database. Example: an active table on a populated non-development
            // database skips this block and keeps its virtual fields as they are. A table just
            // created on a populated database is inactive, so the block runs for it.
            if( !lookupTable.IsActive || UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase )
            {
                // Each of the nine checks is separate, so a table missing only some of these
                // fields gains just those.
                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep1UserField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep1UserField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep2UserField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep2UserField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep3UserField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep3UserField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep1CommentField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep1CommentField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep2CommentField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep2CommentField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep3CommentField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep3CommentField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep1StateField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep1StateField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep2StateField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep2StateField, "" ) );
                    postLookupTable = true;
                }

                if( lookupTable.VirtualFields.All( x => x.Id != workflowStep3StateField.Id ) )
                {
                    lookupTable.VirtualFields.Add( FieldForLookup.Convert( workflowStep3StateField, "" ) );
                    postLookupTable = true;
                }
            }

            // A single update call persists both field and virtual field changes.
            if( postLookupTable )
            {
                lookupTableService.UpdateLookupTable( lookupTable );
            }
        }

        /// <summary>
        /// Follows the same find, insert, check and write-back order as the approval method. It has
        /// no try/catch and no result, so any exception reaches the caller.
        /// </summary>
        private void CreateOrUpdateAccountingLookupTable( IServiceFactory serviceFactory, IFieldService fieldService )
        {
            var lookupTableService = serviceFactory.Get<ILookupTableService>();

            var lookupTables = lookupTableService.GetLookupTables();

            // As with the approval table, only the first table with this internal name is used.
            var accountingLookupTable = lookupTables.FirstOrDefault( lookupTable => lookupTable.InternalName == "Accounting" );
            if( accountingLookupTable == null )
            {
                accountingLookupTable = new LookupTable();
                // Starts active only on an empty database, the same rule as the approval table.
                accountingLookupTable.IsActive = UpdaterSession.Instance.IsDatabaseEmpty;
                accountingLookupTable.InternalName = "Accounting";
                accountingLookupTable.Name = "Kontierung";
                accountingLookupTable.Prio = new decimal( 5 );
                accountingLookupTable.ExecutionAreas.Add( ExecutionArea.Default );
                accountingLookupTable.DisplayNameTranslationContainer.Init( "Kontierung", false );
                // Inserted before CheckAccountinglLookupTable receives it, together with both
                // services.
                lookupTableService.InsertLookupTable( accountingLookupTable );
            }

            CheckAccountinglLookupTable( accountingLookupTable, fieldService, lookupTableService );

            // Every table from the initial fetch is updated, changed or not.
            foreach( var lookupTable in lookupTables )
            {
                lookupTableService.UpdateLookupTable( lookupTable );
            }
        }

        #endregion
    }
}
