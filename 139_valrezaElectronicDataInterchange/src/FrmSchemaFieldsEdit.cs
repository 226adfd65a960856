/*
 * Lets a user edit a mapping's schema fields in a grid, along with the XPath list of a
 * position-data section shown below the grid. The constructor applies layout colours and then
 * binds the category and parser lookup lists and the mapping itself. The schema-field and
 * schema-section binding sources take their data from the mapping source, so the mapping is bound
 * before their DataMember is named again. Description and XPath cells are read-only and are edited
 * through modal string editors opened from their buttons. Those editors write back onto the
 * focused model only when the user presses OK. Rows whose name matches a field mapping's schema
 * field are tinted. Deleting a row, by the Delete key or by the row button, asks for confirmation
 * first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    public partial class FrmSchemaFieldsEdit : Form
    {
        public FrmSchemaFieldsEdit( CaptureThisToEdiMappingModel captureThisToEdiMappingModel )
        {
            InitializeComponent();

            // In the designer, or when DebugTools.IsVisualStudio is true, the constructor stops
            // right after InitializeComponent, so no layout colours are applied and nothing is
            // bound.
            if ( DesignMode || DebugTools.IsVisualStudio )
            {
                return;
            }

            BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
            lblMappingName.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorLightBlue;
            panBottom.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorLightBlue;
            panGrid.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorLightBlue;

            // This replaces the light blue given to panBottom a few lines above. The panel's
            // 5-pixel top padding therefore shows the default background above the light-blue
            // button panel.
            panBottom.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
            panButtons.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorLightBlue;
            panDistanceElement.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorLightBlue;
            
            btnClose.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorOrange;
            btnClose.ForeColor = System.Drawing.Color.White;

            GridViewSchemaFields.Appearance.FocusedRow.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorOrangeLighter3;

            BindModels( captureThisToEdiMappingModel );
        }

        /// <summary>
        /// Each source's binding is suspended while its DataSource is swapped and is resumed
        /// afterwards.
        /// </summary>
        private void BindModels( CaptureThisToEdiMappingModel captureThisToEdiMappingModel )
        {
            bsCategory.SuspendBinding();
            bsCategory.DataSource = LookupDataCreator.CreateCategoryModels();
            bsCategory.ResumeBinding();

            bsParser.SuspendBinding();
            bsParser.DataSource = LookupDataCreator.CreateListOfParsers();
            bsParser.ResumeBinding();

            bsCaptureThisToEdiMappingModel.SuspendBinding();
            bsCaptureThisToEdiMappingModel.DataSource = captureThisToEdiMappingModel;
            bsCaptureThisToEdiMappingModel.ResumeBinding();

            // Mono drops a DataMember that InitializeComponent sets before the parent source is
            // bound; naming it again here chains both sources to the bound mapping.
            bsSchemaFields.DataMember = nameof( CaptureThisToEdiMappingModel.SchemaFields );
            bsSchemaSections.DataMember = nameof( CaptureThisToEdiMappingModel.SchemaSections );
        }

        private void btnClose_Click( object sender, EventArgs e )
        {
            Close();
        }

        /// <summary>
        /// Tints a row green when its Name equals, ignoring case, the schema field name of any
        /// field mapping in the bound mapping. For example, a row named "orderno" is tinted if one
        /// mapping's SchemaFieldModel.Name is "OrderNo". Rows with an invalid handle or a blank
        /// name keep the default appearance, as do all rows when no mapping is bound.
        /// </summary>
        private void GridViewSchemaFields_RowStyle( object sender, RowStyleEventArgs e )
        {
            var view = (DevExpress.XtraGrid.Views.Base.ColumnView)sender;

            if ( !view.IsValidRowHandle( e.RowHandle ) )
            {
                return;
            }

            var schemaFieldName = view.GetRowCellValue( e.RowHandle, "Name" ) as string;

            if ( string.IsNullOrWhiteSpace( schemaFieldName ) )
            {
                return;
            }

            CaptureThisToEdiMappingModel captureThisToEdiMappingModel = bsCaptureThisToEdiMappingModel.DataSource as CaptureThisToEdiMappingModel;

            if ( captureThisToEdiMappingModel == null )
            {
                return;
            }

            // Field mappings without a SchemaFieldModel are skipped, so they never count as a
            // match.
            bool nameIsUsed = captureThisToEdiMappingModel.FieldMappings.Exists( item =>
            {
                if ( item.SchemaFieldModel == null )
                {
                    return false;
                }

                if ( item.SchemaFieldModel.Name.Equals( schemaFieldName, StringComparison.InvariantCultureIgnoreCase ) )
                {
                    return true;
                }

                return false;
            } );

            if ( !nameIsUsed )
            {
                return;
            }

            e.Appearance.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorGreenLighter3;
        }

        /// <summary>
        /// Opens the string-array editor on the XPaths of the focused row. The dialog title joins
        /// the focused column's caption and the field name, for example "XPaths für OrderNo".
        /// </summary>
        private void repositoryItemButtonEdit1_ButtonClick( object sender, ButtonPressedEventArgs e )
        {
            SchemaFieldModel schemaFieldModel = GridViewSchemaFields.GetFocusedRow() as SchemaFieldModel;

            if ( schemaFieldModel == null )
            {
                return;
            }

            using ( FrmSimpleStringArrayEditor frmSimpleStringArrayEditor = new FrmSimpleStringArrayEditor( schemaFieldModel.XPaths ) )
            {
                frmSimpleStringArrayEditor.Text = GridViewSchemaFields.FocusedColumn.Caption + " für " + schemaFieldModel.Name;
                frmSimpleStringArrayEditor.StartPosition = FormStartPosition.CenterScreen;

                DialogResult dialogResult = frmSimpleStringArrayEditor.ShowDialog( this );

                if ( dialogResult != DialogResult.OK )
                {
                    return;
                }

                // This is reached only on OK; a cancelled dialog leaves XPaths unchanged.
                schemaFieldModel.XPaths = frmSimpleStringArrayEditor.StringArray;
                // Ends the in-place button editor, so the cell is drawn from the model again.
                GridViewSchemaFields.CloseEditor();
            }
        }

        /// <summary>
        /// Follows the same flow as the XPath button, but for Description, using the single-string
        /// editor and its ResultText.
        /// </summary>
        private void repositoryItemButtonEditDescription_ButtonPressed( object sender, ButtonPressedEventArgs e )
        {
            SchemaFieldModel schemaFieldModel = GridViewSchemaFields.GetFocusedRow() as SchemaFieldModel;

            if ( schemaFieldModel == null )
            {
                return;
            }

            using ( FrmSimpleStringEditor frmSimpleStringEditor = new FrmSimpleStringEditor( schemaFieldModel.Description ) )
            {
                frmSimpleStringEditor.Text = GridViewSchemaFields.FocusedColumn.Caption + " für " + schemaFieldModel.Name;
                frmSimpleStringEditor.StartPosition = FormStartPosition.CenterScreen;

                DialogResult dialogResult = frmSimpleStringEditor.ShowDialog( this );

                if ( dialogResult != DialogResult.OK )
                {
                    return;
                }

                schemaFieldModel.Description = frmSimpleStringEditor.ResultText;
                GridViewSchemaFields.CloseEditor();
            }
        }

        /// <summary>
        /// Edits the XPaths of the current schema section. If no section is current, a position
        /// section with null XPaths is created first. It is added to the bound list before the
        /// dialog opens, so it stays in the mapping even if the dialog is cancelled.
        /// </summary>
        private void btnPositionDataXPathEdit_Click( object sender, EventArgs e )
        {
            SchemaSectionModel schemaSectionModelPosition = bsSchemaSections.Current as SchemaSectionModel;

            if ( schemaSectionModelPosition == null )
            {
                schemaSectionModelPosition = new SchemaSectionModel
                {
                    Description = "Die xPath-Angaben unter denen die Positionsdaten zu suchen sind",
                    Name = "Positionsdaten-Abschnitt",
                    SectionType = valreza.ElectronicDataInterchange.SchemaMapper.Model.SchemaSectionType.Position,
                    XPaths = null
                };

                bsSchemaSections.Add( schemaSectionModelPosition );
            }

            using ( FrmSimpleStringArrayEditor frmSimpleStringArrayEditor = new FrmSimpleStringArrayEditor( schemaSectionModelPosition.XPaths ) )
            {
                // Unlike the grid buttons, the title here comes from the section's own Description
                // and Name rather than from a grid column caption.
                frmSimpleStringArrayEditor.Text = schemaSectionModelPosition.Description + " für " + schemaSectionModelPosition.Name;
                frmSimpleStringArrayEditor.StartPosition = FormStartPosition.CenterScreen;

                DialogResult dialogResult = frmSimpleStringArrayEditor.ShowDialog( this );

                if ( dialogResult != DialogResult.OK )
                {
                    return;
                }

                schemaSectionModelPosition.XPaths = frmSimpleStringArrayEditor.StringArray;
                GridViewSchemaFields.CloseEditor();
            }
        }

        /// <summary>
        /// Gives each new row the parser whose DisplayName is "Text" as its default. If no parser
        /// has that name, the null-conditional leaves ParserFullName null. The parser list is built
        /// anew by CreateListOfParsers on every new row rather than read from bsParser.
        /// </summary>
        private void GridViewSchemaFields_InitNewRow( object sender, InitNewRowEventArgs e )
        {
            SchemaFieldModel schemaFieldModelNew = GridViewSchemaFields.GetRow( e.RowHandle ) as SchemaFieldModel;

            if ( schemaFieldModelNew == null )
            {
                return;
            }

            schemaFieldModelNew.ParserFullName = LookupDataCreator.CreateListOfParsers().Find( item => item.DisplayName == "Text" )?.ParserFullName;
        }

        private void GridViewSchemaFields_KeyDown( object sender, KeyEventArgs e )
        {
            // Only the Delete key is handled; every other key is left to the grid.
            if ( e.KeyCode != Keys.Delete )
            {
                return;
            }

            DeleteRowCurrentRow();
        }

        /// <summary>
        /// The confirmation dialog makes No its default button, so pressing Enter cancels. Only Yes
        /// removes the focused row through the grid, which deletes it from the bound SchemaFields
        /// list.
        /// </summary>
        private void DeleteRowCurrentRow()
        {
            if ( MessageBox.Show( "Wollen Sie dieses Schemafeld wirklich löschen?", "Löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) != DialogResult.Yes )
            {
                return;
            }

            GridViewSchemaFields.DeleteRow( GridViewSchemaFields.FocusedRowHandle );
        }

        /// <summary>
        /// The row's delete button goes through the same confirmation as the Delete key.
        /// </summary>
        private void repositoryItemButtonEditDelete_ButtonPressed( object sender, ButtonPressedEventArgs e )
        {
            DeleteRowCurrentRow();
        }
    }
}
