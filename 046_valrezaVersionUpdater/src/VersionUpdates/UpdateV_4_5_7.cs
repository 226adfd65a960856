/*
 * Brings the database to version 4.5.7 and adds the line item types Start and End. It loads all
 * types, appends any missing one to that in-memory list, and saves every entry through
 * InsertOrUpdate. It then attaches Start and End to the table named Invoice Line Items if that
 * table exists. Id checks keep a type from being added to the table twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;

using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 7)]
	[VersionDescription("Tabellen Start & Tabellenende hinzufügen")]
	public class UpdateV_4_5_7 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_7));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_7);

				var lineItemTypeService = serviceFactory.Get<ILineItemTypeService>();
				var fieldService = serviceFactory.Get<IFieldService>();
				var lineItemService = serviceFactory.Get<ILineItemService>();

				// This list is mutated in place by Add. The loop and the lookups below all work on
				// the same instance.
				var lineItemTypes = lineItemTypeService.GetLineItemTypes();

				// Suppose the list already holds Start but not End. The first call leaves it
				// unchanged and returns false; the second appends End and returns true.
				Add("Start", "Tabellenstart", lineItemTypes);
				Add("End", "Tabellenende", lineItemTypes);

				// Every entry is saved, the existing ones as well as the newly appended ones.
				foreach(var lineItemType in lineItemTypes)
				{
					  lineItemTypeService.InsertOrUpdate(lineItemType);
				}
				
				var defaultTable = lineItemService.GetTableByInternalName("Invoice Line Items");

				// If no table has that internal name, this part is skipped and the step still
				// reports success.
				if (defaultTable != null)
				{
					  var tableStartType = lineItemTypes.FirstOrDefault(x => x.InternalName == "Start");

					  if (tableStartType != null)
					  {
						 // Comparing by Id keeps Start from appearing twice when the table already
						 // holds it.
						 if (!defaultTable.Types.Any(x => x.Id == tableStartType.Id))
							defaultTable.Types.Add(tableStartType);
					  }

					  var tableEndType = lineItemTypes.FirstOrDefault(x => x.InternalName == "End");

					  if (tableEndType != null)
					  {
						 if (!defaultTable.Types.Any(x => x.Id == tableEndType.Id))
							defaultTable.Types.Add(tableEndType);
					  }

					  // The table is saved once, after both checks, whether or not anything was
					  // added.
					  lineItemService.Update(defaultTable);
				}
				
				return new StandardVersionUpdateResult { Success = true };
		  }

		  /// <summary>
		  /// Appends a LineItemType with Id 0 only when no entry in the list has the given internal
		  /// name. It returns true if it appended and false if the name was already present.
		  /// </summary>
		  private static bool Add(string internalName, string name, List<LineItemType> allLineItemTypes)
		  {
				var result = false;
				if (allLineItemTypes.Any(x => x.InternalName == internalName) == false)
				{
					  allLineItemTypes.Add(new LineItemType
					  {
						  Id = 0,
						  InternalName = internalName,
						  Name = name,
					  });

					  result = true;
				}

				return result;
		  }

		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
