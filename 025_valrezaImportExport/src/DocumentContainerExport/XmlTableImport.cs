/*
 * Reads line-item table definitions and their statistic settings from an XML file whose root
 * element is DataTables, holding one Table element per table. ImportTables stores the chosen file
 * name in an instance field and then parses the tables. ReadStaticConfiguration later reloads the
 * file named in that field, so it returns null unless ImportTables ran first on the same instance.
 * Cell types and reference-sum fields are matched by name against entities from services resolved
 * through the IoC kernel, and names that do not match abort that import with an
 * OperationCanceledException.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.ImportExport.DocumentContainerExport.XMLImport;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace valreza.ImportExport.DocumentContainerExport {
  public class XmlTableImport {
    private static readonly ILog _log = LogManager.GetLogger( typeof( XmlTableImport ) );

    /// <summary>
    /// Set only by ImportTables and read only by ReadStaticConfiguration; calling
    /// ExtractTableTables directly leaves it unchanged.
    /// </summary>
    private string fileName;

    public List<LineItemTable> ImportTables( OpenFileDialog fileDialog ) {
      this.fileName = fileDialog.FileName;

      return ExtractTableTables( fileDialog.FileName );
    }

    /// <summary>
    /// Returns null when the root element is not DataTables or when loading or parsing throws. That
    /// includes an OperationCanceledException for unknown cell types, whose message then appears in
    /// the message box.
    /// </summary>
    public List<LineItemTable> ExtractTableTables( string fielname ) {
      try {
        var doc = XDocument.Load( fielname );

        var data = doc.Element( "DataTables" );
        if( data == null ) {
          return null;
        }

        return Import( data );
      } catch( Exception e ) {
        var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        // The message box text is the translated message followed directly by the exception's
        // message.
        MessageBoxAdapter.Show( translationService.Translate( TranslationKeys.Fehler_Tabellen_import, "Fehler: Import der Tabellen ist fehlgeschlagen!" ) + "Original error: " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly );
      }

      return null;
    }

    /// <summary>
    /// Builds one LineItemTable per Table element, in document order. Child elements with other
    /// names are ignored, and a repeated child overwrites the value set earlier. A conversion
    /// failure, such as "abc" under Id, ends the whole import rather than skipping that table.
    /// </summary>
    private List<LineItemTable> Import( XElement dataElement ) {
      var table = new List<LineItemTable>();

      var lineItems = dataElement.Elements( "Table" );
      foreach( var lineItem in lineItems ) {
        var mytable = new LineItemTable();
        var elements = lineItem.Elements();
        foreach( var element in elements ) {
          if( element != null ) {
            try {
              if( element.Name.LocalName.Equals( "ChangedBy" ) )
                mytable.ChangedBy = element.Value;

              else if( element.Name.LocalName.Equals( "CreatedBy" ) )
                mytable.CreatedBy = element.Value;

              else if( element.Name.LocalName.Equals( "DisplayNameTranslationCSV" ) )
                mytable.DisplayNameTranslationCSV = element.Value;

              else if( element.Name.LocalName.Equals( "DisplayNameTranslationContainer" ) )
                mytable.DisplayNameTranslationContainer = XMLImport.XmlPartialElementImport.TranslationContainer( element );

              else if( element.Name.LocalName.Equals( "ExportName" ) )
                mytable.ExportName = element.Value;

              else if( element.Name.LocalName.Equals( "FFSkriptName" ) )
                mytable.FFSkriptName = element.Value;

              else if( element.Name.LocalName.Equals( "Id" ) )
                mytable.Id = Convert.ToInt32( element.Value );

              else if( element.Name.LocalName.Equals( "InternalName" ) )
                mytable.InternalName = element.Value;

              else if( element.Name.LocalName.Equals( "IsVirtual" ) )
                mytable.IsVirtual = Convert.ToBoolean( element.Value );

              else if( element.Name.LocalName.Equals( "LastChangeOn" ) )
                mytable.LastChangeOn = Convert.ToDateTime( element.Value );

              else if( element.Name.LocalName.Equals( "Revision" ) )
                mytable.Revision = Convert.ToInt32( element.Value );

              else if( element.Name.LocalName.Equals( "TableName" ) )
                mytable.TableName = element.Value;

              else if( element.Name.LocalName.Equals( "Celltypes" ) ) {
                // Every child is looked up before failing, so the message names all missing types.
                // For children "A" and "B" where only B is unknown, the message ends with "B ".
                var error = false;
                string errorMsg = "Folgende Zellentypen müssen zuerst importiert werden: ";

                var list = new List<LineItemType>();
                foreach( var e in element.Elements() ) {
                  var v = GetLineItemType( e );
                  if( v != null )
                    list.Add( v );
                  else {
                    error = true;
                    errorMsg += e.Value + " ";
                  }
                }
                if( error )
                  throw new OperationCanceledException( errorMsg );

                // Types is assigned only after every cell type name has resolved.
                mytable.Types = list;
              }
            } catch( Exception e ) {
              // The exception is logged here and then rethrown unchanged to ExtractTableTables,
              // which handles it.
              _log.Error( e );
              throw;
            }
          }
        }
        table.Add( mytable );
      }
      return table;

    }

    /// <summary>
    /// Fetches the full type list on every call, once per Celltypes child, and compares names
    /// exactly. Returns null when no type has that name.
    /// </summary>
    private LineItemType GetLineItemType( XElement fieldTypeElement ) {
      var lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.ILineItemTypeService>();
      return lineItemTypeService.GetLineItemTypes().FirstOrDefault( x => x.Name == fieldTypeElement.Value );
    }

    /// <summary>
    /// Reloads the file that the last ImportTables call recorded; returns null if there is none,
    /// the root is not DataTables, or any step throws.
    /// </summary>
    public List<TablesStatisticConfiguration> ReadStaticConfiguration() {
      try {
        if( string.IsNullOrEmpty( fileName ) ) {
          return null;
        }
        var doc = XDocument.Load( fileName );

        var data = doc.Element( "DataTables" );
        if( data == null ) {
          return null;
        }

        return ConfigurationList( data );
      } catch( Exception e ) {
        var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        MessageBoxAdapter.Show( translationService.Translate( TranslationKeys.Fehler_StaticConfiguration_import, "Fehler: Import der 'StaticConfiguration' ist fehlgeschlagen!" ) + "Original error: " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly );
      }

      return null;
    }


    /// <summary>
    /// Adds one entry per Table element, in the same order Import uses, so entry i belongs to table
    /// i as long as the file is unchanged between the two calls. A Table without a
    /// StatisticConfiguration element gets a configuration built with -1.
    /// </summary>
    private List<TablesStatisticConfiguration> ConfigurationList( XElement dataElement ) {
      var tableConfigList = new List<TablesStatisticConfiguration>();

      var tableElement = dataElement.Elements( "Table" );
      foreach( XElement table in tableElement ) {
        // Only the first StatisticConfiguration element of a table is read.
        var configElement = table.Elements( "StatisticConfiguration" ).FirstOrDefault();
        tableConfigList.Add( configElement != null ? GetStatisticProperties( configElement ) : new TablesStatisticConfiguration( -1 ) );
      }

      return tableConfigList;
    }


    /// <summary>
    /// Starts from a configuration built with -1 and fills in only the four recognised child
    /// elements. Both reference-sum names are resolved against the field service's fields.
    /// </summary>
    private TablesStatisticConfiguration GetStatisticProperties( XElement statisticElement ) {
      var tableStatisticCfg = new TablesStatisticConfiguration( -1 );
      bool error = false;
      string errorMsg = "Folgende Felder müssen zuerst importiert werden: ";

      var fieldService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IFieldService>();
      var lineItemService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.ILineItemService>();

      foreach( XElement property in statisticElement.Elements() ) {
        if( property.Name.LocalName.Equals( "ReferenceSumColumnName" ) ) {
          var field = fieldService.GetFields().FirstOrDefault( x => x.Name == property.Value );

          if( field != null ) {
            tableStatisticCfg.ReferenceSumColumnId = field.Id;
          }
          else {
            error = true;
            // Missing names are appended with no separator, so unknown "X" and "Y" give a message
            // ending in "XY".
            errorMsg += property.Value;
          }
        }
        else
          if( property.Name.LocalName.Equals( "ReferenceSumFieldName" ) ) {
          var field = fieldService.GetFields().FirstOrDefault( x => x.Name == property.Value );

          if( field != null ) {
            tableStatisticCfg.ReferenceSumFieldId = field.Id;
          }
          else {
            error = true;
            errorMsg += property.Value;
          }
        }
        else
          if( property.Name.LocalName.Equals( "IgnoreForStatistic" ) ) {
          // Convert.ToBoolean accepts "true" or "false" in any case. Other text throws a
          // FormatException, which reaches ReadStaticConfiguration and makes it return null.
          tableStatisticCfg.IgnoreForStatistic = System.Convert.ToBoolean( property.Value );
        }
        else
          if( property.Name.LocalName.Equals( "TableId" ) ) {
          tableStatisticCfg.TableId = System.Convert.ToInt32( property.Value );
        }
      }
      if( error ) {
        // Thrown only after all properties have been read. ReadStaticConfiguration catches it,
        // shows the message, and returns null.
        throw new OperationCanceledException( errorMsg );
      }

      return tableStatisticCfg;
    }


  }
}
