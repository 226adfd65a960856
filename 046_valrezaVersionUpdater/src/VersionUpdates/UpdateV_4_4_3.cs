/*
 * Runs three SQL updates and then re-links trained line item cells to OCR items.
 * MigrateTrainedLineItems works inside one unit of work: for each trained line item it loads the
 * file, fetches the archived multipage OCR in the default profile's OCR type, and collects the OCR
 * items inside every cell's region. ConnectItems merges single-word items per line into phrases,
 * and the widest candidate becomes the cell's OcrItem. Missing files or OCR are logged and
 * skipped, and all updates are committed together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 3, 0, 0)]
    [VersionDescription("Positionsdatenerweiterung")]
	public class UpdateV_4_4_3 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_3));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_1_StatisticsForTable);

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_3_0);
		    // Fields whose Fieldname is "Zusatzfeld" get the internal name "AdditionalField".
		    SqlScriptRunner.RunScriptFile("UPDATE [dbo].[Fields] SET [InternalName] = 'AdditionalField' WHERE [Fieldname] = 'Zusatzfeld'");


		    MigrateTrainedLineItems(serviceFactory);
            
			return new StandardVersionUpdateResult() { Success = true };
		}

	    private void MigrateTrainedLineItems(IServiceFactory serviceFactory)
	    {
            var unitOfWorkHelper = new UnitOfWorkHelper();
			using (var unitOfWork = unitOfWorkHelper.CreateUnitOfWork())
			{
				var lineItServ = serviceFactory.Get<ILineItemService>(unitOfWork);
				var items = lineItServ.GetAllTrainedLineItems();
				if (items != null && items.Count > 0)
				{
					IFileService fileServ = serviceFactory.Get<IFileService>(unitOfWork);
					IOcrFileService ocrServ = serviceFactory.Get<IOcrFileService>(unitOfWork);
					IProfileService profServ = serviceFactory.Get<IProfileService>(unitOfWork);

					var profile = profServ.GetDefaultProfile();
					OcrType type = profile.GetOcrType();
					// None or Unknown on the default profile falls back to ColorGapIDS, so the OCR
					// lookup always has a concrete type.
					if (type == OcrType.None || type == OcrType.Unknown) type = OcrType.ColorGapIDS;
					for (int i = 0; i < items.Count; i++)
					{
						var lineItem = items[i];
						var file = fileServ.GetFile(lineItem.FileId);
						if (file != null)
						{
                            int fileProcess = i + 1;
                            // Progress for the log; for example the 3rd of 8 items gives 3 / 8 *
                            // 100 = 37.50%, and the decimal cast keeps the fraction.
                            decimal fileProzess = ((decimal) fileProcess / items.Count)*100;

                            _log.InfoFormat("Process TrainedLineItem #{0} on {1} ({2}/{3}=>{4:0.00}%)", lineItem.Id, file.ArchiveId, fileProcess, items.Count, fileProzess);
                            var ocr = ocrServ.GetMultipageFromArchive(file.ArchiveId, type);
							if (ocr != null)
							{
								if (lineItem.Data != null)
								{
									foreach (var cell in lineItem.Data.AllCells)
									{
										// Cells without a page above zero or with an empty region
										// keep their current OcrItem.
										if (cell.Page > 0 && cell.Region != Rectangle.Empty)
										{
											var page = ocr.GetPage(cell.Page);
											if (page != null)
											{
												var all = page.GetItemsAtRectangleEqualAllowed(cell.Region);
												if (all != null && all.Any())
												{
													var connected = ConnectItems(all);
													if (connected != null && connected.Any())
													{
														cell.OcrItem = connected.ElementAt(0);
													}
												}
											}
										}
									}
                                    
                                    // Saved once per line item after its cells are processed,
                                    // whether or not any cell got a new OcrItem.
                                    lineItServ.Update(lineItem);
								}
							}
							else
							{
								_log.WarnFormat("Ocr existiert nicht mehr für {0}", file.ArchiveId);
							}
						}
						else
						{
							_log.WarnFormat("File existiert nicht mehr für FileId: {0}", lineItem.FileId);
						}
					}
				}

				// Also reached when there are no trained items, so every path that does not throw
				// commits the unit of work.
				unitOfWork.Commit();
			}
		}

	    /// <summary>
	    /// Merges single-word OCR items line by line into phrase items and returns them together
	    /// with all inputs, widest first.
	    /// </summary>
	    private List<OcrItem> ConnectItems(OcrItem[] items)
	    {
            var worditems = items.Where(c => c.Text.IndexOf(" ") == -1);
	        var newItems = new List<OcrItem>();
            // GroupBy keeps the order of the sorted sequence, so each line's words arrive left to
            // right and are joined with single spaces, for example "12" then "Stk" giving "12
            // Stk".
            var byLine = worditems.OrderBy(x => x.Region.Left).GroupBy(c => c.Line);

	        foreach (var groupitems in byLine)
	        {
	            var newItem = new OcrItem();
	            var firstItem = groupitems.ElementAt(0);
                newItem.Page = firstItem.Page;
                newItem.Region = firstItem.Region;
                newItem.Line = firstItem.Line;
	            foreach (var groupItem in groupitems)
	            {
	                if (!string.IsNullOrEmpty(newItem.Text))
	                {
	                    newItem.Text = newItem.Text + " " + groupItem.Text;
	                }
	                else
	                {
	                    newItem.Text = groupItem.Text;
                    }

                    newItem.Region = newItem.Region.ConnectRectangle(groupItem.Region);
                    newItem.InnerItems.Add(groupItem);
	            }

	            // A merged item whose region equals any input item's region is dropped, so it
	            // never duplicates an existing candidate.
	            if (items.All(c => c.Region != newItem.Region))
	            {
	                newItems.Add(newItem);
	            }
	        }

	        foreach (var item in items)
	        {
                newItems.Add(item);
	        }

	        // Every input is kept, including items containing spaces; OrderByDescending is stable,
	        // so on equal widths merged items stay ahead of the originals.
	        var result = newItems.OrderByDescending(c => c.Region.Width).ToList();

	        return result;
	    }

		public override string Module => "CaptureThis.Core";

	    
	}
}
