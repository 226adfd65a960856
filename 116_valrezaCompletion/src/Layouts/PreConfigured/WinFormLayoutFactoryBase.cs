/*
 * Shared base for factories that build a configured layout tree in code. Derived factories must
 * override one of the Create overloads, because the two-argument version forwards to the
 * one-argument version, which throws by default. The helpers attach highlight data collected
 * recursively over an item's subtree, position and size amount fields, and choose the line item
 * table name for a document type.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Completion.Layouts.PreConfigured;

using AF.Common;
using AF.Common.Logging;
using AF.Common.Tools;
using CaptureThis.Common.Constants;
using CaptureThis.Common.Tools;
using Learning.Core.IServices;
using Ninject;
using System;
using System.Windows.Forms;
using Translation.Service;

public abstract class WinFormLayoutFactoryBase : ILayoutFactory
{
   protected ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
   private static readonly ILog _log = LogManager.GetLogger(typeof(WinFormLayoutFactoryBase));

   public virtual ConfiguredLayoutContainer Create(Profile profile, Doctype doctype) => Create(profile);

   /// <summary>
   /// Throws with the concrete class name when neither overload is overridden.
   /// </summary>
   public virtual ConfiguredLayoutContainer Create(Profile profile) => throw new NotImplementedException(GetType().Name);

   protected void AddAllChildsForHighlighting(LayoutItem layoutItem, params HighlightJumpActionBase[] jumpActions)
   {
      // An existing container is extended rather than replaced, so repeated calls on the same item
      // accumulate data sources and jump actions.
      HighlightConfigContainer highlightConfigContainer = layoutItem.HighlightConfigContainer ?? new HighlightConfigContainer();
      FillWithChildDataSources(highlightConfigContainer.DataSources, layoutItem);

      if (jumpActions.Length > 0)
      {
         highlightConfigContainer.HighlightJumpActionList.AddRange(jumpActions);
      }
      else
      {
         // Aktuell kann die Highlight-Liste auch leer sein, es wird jedoch ein Log-Eintrag erzeugt!
         _log.WarnFormat("No Jumpaction specified for {0}", layoutItem);
         // When no action is passed, NeverJump is added so that this branch still leaves one entry
         // in the jump list.
         highlightConfigContainer.HighlightJumpActionList.Add(new NeverJump());
      }

      layoutItem.HighlightConfigContainer = highlightConfigContainer;
   }

   /// <summary>
   /// Depth-first walk that adds each non-empty data source name once, in order of first
   /// appearance; it modifies the list passed in.
   /// </summary>
   protected void FillWithChildDataSources(List<String> dataSources, LayoutItem layoutItem)
   {
      if (!string.IsNullOrEmpty(layoutItem.DataSourceName) && !dataSources.Contains(layoutItem.DataSourceName))
         dataSources.Add(layoutItem.DataSourceName);

      foreach (var child in layoutItem.Childs)
      {
         FillWithChildDataSources(dataSources, child);
      }
   }

   /// <summary>
   /// Example: column 2 shifts the item 32 to the right. Every call sets width 216 and height 36, a
   /// FieldSize of 111 and a hidden right panel, and the jump index defaults to 400.
   /// </summary>
   protected LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem, int column, int row, int jumpIndex = 400)
   {
      var offset = 16;
      if (column != 0)
      {
         layoutItem.SetLocation(layoutItem.Location.X + (offset * column), layoutItem.Location.Y);
      }

      layoutItem
         .SetControlSize(new ControlSize(200 + offset, false, 36))
         .AddConfiguration(LayoutConfigurationConstants.FieldSize, 95 + offset)
         .AddConfiguration(LayoutConfigurationConstants.ShowRightPanel, false)
         .SetupJumpIndex(jumpIndex);

      return layoutItem;
   }

   protected LayoutItem CreateByDataSource(string type, string dataSource)
   {
      return new LayoutItem(type, dataSource)
      {
         DataSourceName = dataSource
      };
   }

   /// <summary>
   /// Fallbacks: a null document type returns "Document Line Items", as do no active tables or
   /// several tables with none non-virtual; any exception is logged and returns "Invoice Line
   /// Items".
   /// </summary>
   protected String GetTableNameForPositions(Doctype doctype)
   {
      try
      {
         if (doctype == null)
         {
            _log.Warn("Kein Dokumenttyp für GetTableNameForPositions() gesetzt");
            return "Document Line Items";
         }

         var lineItemTable = new List<LineItemTable>();
         var _lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
         foreach (var tableId in doctype.ActiveTableIds)
         {
            var table = _lineItemService.GetTable(tableId);
            lineItemTable.Add(table);
         }

         // A single table is returned even when it is virtual; with several tables, the first
         // non-virtual one wins.
         if (lineItemTable.Count == 1)
         {
            return lineItemTable.Single().TableName;
         }

         var tableName = lineItemTable.FirstOrDefault(x => x.IsVirtual == false)?.TableName;
         if (string.IsNullOrWhiteSpace(tableName))
         {
            tableName = "Document Line Items";
            _log.Warn("Keine Tabelle für Dokumenttyp gefunden " + doctype.DisplayName + "/" + doctype.InternalName);
         }

         return tableName;
      }
      catch (Exception ex)
      {
         _log.Error(ex);
         DebugCTTools.BreakIfDebuggerIsAttached("GetTableNameForPositions() failed");
         return "Invoice Line Items";
      }
   }
}
