/*
 * Handles mouse input for the viewer control: it shows coordinates and OCR text under the pointer,
 * passes pointer positions to the region manager, and lets the user drag line-item grid borders.
 * viewer_MouseDown records where the press happened, sets _mousePressed and stores the grid row or
 * column whose border was hit in gridEdit. viewer_MouseMove reads that shared state on each move
 * to resize the picked row or column and its following neighbour, redrawing their cells as
 * zebra-coloured regions. Positions come from GetMousePositionInTwips, while grid work uses raw
 * document coordinates from the viewer. Exceptions are caught and logged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer.ExternalViewer;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.OcrRecognition;
using valreza.SplitThis.Configuration;
using valreza.Translation;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;

namespace valreza.ImageViewer
{
	public sealed partial class ValrezaViewer : ControlBase, IShortCutControl, IValrezaViewer
	{
		private void viewer_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				// With no page loaded (Page 0 or below) the move is ignored entirely.
				if ((Page <= 0))
					return;

				// Completion text is redrawn only while no button is held, so it is not redrawn
				// during a drag.
				if (ViewerSettings2.CompletionMode && !_mousePressed)
				{
					if (completionItems != null && completionItems.Count > 0)
					{
						DrawText();
					}
				}

				ShowOcrText(e);
				Rectangle tmpRect = GetMousePositionInTwips(e);
				// The region manager receives the converted position plus the pressed flag, so it
				// can tell hovering apart from dragging.
				_regionManager.ProcessMouseMove(tmpRect.Location, _mousePressed);

				if (drawGrid)
				{
					// Grid geometry is compared in the viewer's document coordinates, not in the
					// twips value computed above.
					Point pos = new Point(viewer.GetMouseLeftInDocument(), viewer.GetMouseTopInDocument());

					if (!_mousePressed)
					{
						if (grid != null)
						{
							// IsOnBorder returns the row or column object under the point, or
							// null, and its runtime type picks the resize cursor; tmpCursor keeps
							// that cursor so it can be restored while dragging.
							object tmp = grid.IsOnBorder(pos);
							if (tmp == null)
							{
								this.Cursor = System.Windows.Forms.Cursors.Default;
								tmpCursor = System.Windows.Forms.Cursors.Default;
							}
							else if (tmp.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridRow))
							{
								this.Cursor = System.Windows.Forms.Cursors.SizeNS;
								tmpCursor = System.Windows.Forms.Cursors.SizeNS;
							}
							else if (tmp.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridColumn))
							{
								this.Cursor = System.Windows.Forms.Cursors.SizeWE;
								tmpCursor = System.Windows.Forms.Cursors.SizeWE;
							}
							else
							{
								this.Cursor = System.Windows.Forms.Cursors.Default;
								tmpCursor = System.Windows.Forms.Cursors.Default;
							}
						}
						else
						{
							this.Cursor = System.Windows.Forms.Cursors.Default;
							tmpCursor = System.Windows.Forms.Cursors.Default;
						}
					}

					//resize
					if (_mousePressed && gridEdit != null)
					{
						// While dragging, the cursor chosen on hover is put back on each move.
						this.Cursor = tmpCursor;
						if (gridEdit.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridColumn))
						{
							foreach (valreza.CaptureThis.Common.Recognition.LineItems.GridColumn tmpColumn in grid.Columns)
							{
								valreza.CaptureThis.Common.Recognition.LineItems.GridColumn gridColumn = (gridEdit as valreza.CaptureThis.Common.Recognition.LineItems.GridColumn);
								Color zebraColor;

								if (gridColumn.Index == tmpColumn.Index)
								{
									// The edited column never gets narrower than gridTolerance,
									// and its right edge stops gridTolerance short of the column
									// two places on, so the neighbour keeps room. Example:
									// tolerance 10, Columns[Index + 2].X = 300, X = 100, pointer
									// at 350 gives width 300 - 10 - 100 = 190. For the
									// second-to-last column the limit is the grid region's right
									// edge; for the last column no branch matches and the width
									// stays as it was.
									if (pos.X < tmpColumn.X + gridTolerance)
										tmpColumn.Width = gridTolerance;
									else if (grid.Columns.Count - 2 > tmpColumn.Index)
									{
										if (pos.X < grid.Columns[tmpColumn.Index + 2].X - gridTolerance)
											tmpColumn.Width = pos.X - tmpColumn.X;
										else
											tmpColumn.Width = grid.Columns[tmpColumn.Index + 2].X - gridTolerance - tmpColumn.X;
									}
									else if (grid.Columns.Count - 2 == tmpColumn.Index)
									{
										if (pos.X < grid.Region.X + grid.Region.Width - gridTolerance)
											tmpColumn.Width = pos.X - tmpColumn.X;
										else
											tmpColumn.Width = grid.Region.X + grid.Region.Width - gridTolerance - tmpColumn.X;
									}

									// Each cell's region is removed and added again at its new
									// size. Colour alternates by the parity of column index plus
									// row index: (1,0) sums to 1 and is Gray, (1,1) sums to 2 and
									// is LightGray.
									foreach (var cell in tmpColumn)
									{
										if ((cell.ParentColumn.Index + cell.ParentRow.Index) % 2 == 1)
											zebraColor = Color.Gray;
										else
											zebraColor = Color.LightGray;
										viewer.RemoveRegionByName(cell.RegionName);

										// For PDF files, pixel coordinates are divided by the
										// viewer resolution to give inches. For example, X = 300
										// at 150 dpi becomes 2 inches.
										if (_isPdfFile)
										{
											float left = (float)cell.Region.X / viewer.HorizontalResolution;
											float top = (float)cell.Region.Y / viewer.VerticalResolution;
											float width = (float)cell.Region.Width / viewer.HorizontalResolution;
											float height = (float)cell.Region.Height / viewer.VerticalResolution;
											viewer.AddRegionInches(cell.RegionName, left, top, width, height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
										}
										else
											viewer.AddRegion(cell.RegionName, cell.Region.Left, cell.Region.Top, cell.Region.Width, cell.Region.Height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
									}

									// Clearing and refreshing after each column is redrawn makes
									// the new regions visible straight away.
									viewer.ClearRect();
									viewer.Refresh();
								}
								else if (gridColumn.Index + 1 == tmpColumn.Index)
								{
									// The following column starts where the edited column now ends
									// and stretches to the next column's X, or to the grid's right
									// edge if it is last, so the total grid width is unchanged.
									// This depends on the foreach reaching the edited column
									// first, which means grid.Columns is enumerated in index
									// order.
									tmpColumn.X = grid.Columns[tmpColumn.Index - 1].X + grid.Columns[tmpColumn.Index - 1].Width;

									if (grid.Columns.Count - 1 == tmpColumn.Index)
										tmpColumn.Width = grid.Region.X + grid.Region.Width - tmpColumn.X;
									else
										tmpColumn.Width = grid.Columns[tmpColumn.Index + 1].X - tmpColumn.X;

									foreach (var cell in tmpColumn)
									{
										if ((cell.ParentColumn.Index + cell.ParentRow.Index) % 2 == 1)
											zebraColor = Color.Gray;
										else
											zebraColor = Color.LightGray;
										viewer.RemoveRegionByName(cell.RegionName);

										if (_isPdfFile)
										{
											float left = (float)cell.Region.X / viewer.HorizontalResolution;
											float top = (float)cell.Region.Y / viewer.VerticalResolution;
											float width = (float)cell.Region.Width / viewer.HorizontalResolution;
											float height = (float)cell.Region.Height / viewer.VerticalResolution;
											viewer.AddRegionInches(cell.RegionName, left, top, width, height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
										}
										else
											viewer.AddRegion(cell.RegionName, cell.Region.Left, cell.Region.Top, cell.Region.Width, cell.Region.Height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
									}

									viewer.ClearRect();
									viewer.Refresh();
								}
							}
						}
						else if (gridEdit.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridRow))
						{
							// Rows follow the same resize rules as columns, using Y and Height in
							// place of X and Width.
							foreach (valreza.CaptureThis.Common.Recognition.LineItems.GridRow tmpRow in grid.Rows)
							{
								valreza.CaptureThis.Common.Recognition.LineItems.GridRow gridRow = (gridEdit as valreza.CaptureThis.Common.Recognition.LineItems.GridRow);
								Color zebraColor;

								if (gridRow.Index == tmpRow.Index)
								{
									// Height has a minimum of gridTolerance, and the bottom edge
									// stops gridTolerance above the row two places on, or above
									// the grid's bottom edge for the second-to-last row.
									if (pos.Y < tmpRow.Y + gridTolerance)
										tmpRow.Height = gridTolerance;
									else if (grid.Rows.Count - 2 > tmpRow.Index)
									{
										if (pos.Y < grid.Rows[tmpRow.Index + 2].Y - gridTolerance)
											tmpRow.Height = pos.Y - tmpRow.Y;
										else
											tmpRow.Height = grid.Rows[tmpRow.Index + 2].Y - tmpRow.Y - gridTolerance;
									}
									else if (grid.Rows.Count - 2 == tmpRow.Index)
									{
										if (pos.Y < grid.Region.Y + grid.Region.Height - gridTolerance)
											tmpRow.Height = pos.Y - tmpRow.Y;
										else
											tmpRow.Height = grid.Region.Y + grid.Region.Height - gridTolerance - tmpRow.Y;
									}

									foreach (var cell in tmpRow)
									{
										if ((cell.ParentColumn.Index + cell.ParentRow.Index) % 2 == 1)
											zebraColor = Color.Gray;
										else
											zebraColor = Color.LightGray;
										viewer.RemoveRegionByName(cell.RegionName);

										if (_isPdfFile)
										{
											float left = (float)cell.Region.X / viewer.HorizontalResolution;
											float top = (float)cell.Region.Y / viewer.VerticalResolution;
											float width = (float)cell.Region.Width / viewer.HorizontalResolution;
											float height = (float)cell.Region.Height / viewer.VerticalResolution;
											viewer.AddRegionInches(cell.RegionName, left, top, width, height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
										}
										else
											viewer.AddRegion(cell.RegionName, cell.Region.Left, cell.Region.Top, cell.Region.Width, cell.Region.Height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
									}

									viewer.ClearRect();
									viewer.Refresh();
								}
								else if (gridRow.Index + 1 == tmpRow.Index)
								{
									// The following row starts at the edited row's new bottom and
									// absorbs the change, so the grid's total height is kept.
									tmpRow.Y = grid.Rows[tmpRow.Index - 1].Y + grid.Rows[tmpRow.Index - 1].Height;

									if (grid.Rows.Count - 1 == tmpRow.Index)
										tmpRow.Height = grid.Region.Y + grid.Region.Height - tmpRow.Y;
									else
										tmpRow.Height = grid.Rows[tmpRow.Index + 1].Y - tmpRow.Y;

									foreach (var cell in tmpRow)
									{
										if ((cell.ParentColumn.Index + cell.ParentRow.Index) % 2 == 1)
											zebraColor = Color.Gray;
										else
											zebraColor = Color.LightGray;
										viewer.RemoveRegionByName(cell.RegionName);

										if (_isPdfFile)
										{
											float left = (float)cell.Region.X / viewer.HorizontalResolution;
											float top = (float)cell.Region.Y / viewer.VerticalResolution;
											float width = (float)cell.Region.Width / viewer.HorizontalResolution;
											float height = (float)cell.Region.Height / viewer.VerticalResolution;
											viewer.AddRegionInches(cell.RegionName, left, top, width, height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
										}
										else
											viewer.AddRegion(cell.RegionName, cell.Region.Left, cell.Region.Top, cell.Region.Width, cell.Region.Height, valreza.ImageViewer.ExternalViewer.ForegroundMixMode.NOTSRCCOPY, zebraColor);
									}

									viewer.ClearRect();
									viewer.Refresh();
								}
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				// Errors are only logged, so a failure in one move event does not stop later ones.
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Holding Control and Shift together turns on the OCR lookup. The coordinates box is
		/// filled when it is visible or those keys are held, and is cleared otherwise. The method
		/// always returns true.
		/// </summary>
		private bool ShowOcrText(MouseEventArgs e)
		{
			bool showControlButtons = (ModifierKeys & Keys.Control) == Keys.Control && (ModifierKeys & Keys.Shift) == Keys.Shift;

			if (Page > 0 && (txtCoords.Visible | showControlButtons))
			{
				Rectangle tmpRect = GetMousePositionInTwips(e);
				txtCoords.Text = String.Format("X={0}/Y={1} (Twips)", tmpRect.X, tmpRect.Y);

				if (showControlButtons)
				{
					// Found text is shown in a tooltip for 1000 ms and appended after the
					// coordinates; empty or whitespace text shows nothing extra.
					string res = GetTextForRectangle(tmpRect);
					if (!string.IsNullOrWhiteSpace(res))
					{
						Form parent = ParentForm;

						if (parent != null)
						{
							// The tooltip position is the screen cursor minus the parent form's
							// location. If either coordinate is not positive, it falls back to the
							// form's origin.
							Point relativePoint = new Point(Cursor.Position.X - parent.Location.X, Cursor.Position.Y - parent.Location.Y);

							if (relativePoint.X <= 0 || !(relativePoint.Y > 0))
							{
								relativePoint = new Point(0, 0);
							}

							_ocrTooltip.Show(res, parent, relativePoint, 1000);
						}

						txtCoords.Text += res;
					}
				}
			}
			else
			{
				txtCoords.Text = "";
			}

			return true;
		}

		/// <summary>
		/// Returns a 1x1 rectangle at the pointer in document coordinates. It is adjusted for PDF
		/// files and is converted to twips only when ConvertTwips is set.
		/// </summary>
		private Rectangle GetMousePositionInTwips(MouseEventArgs e = null)
		{
			int imageLeft = 0;
			int imageTop = 0;
			int width, height;
			if (e != null)
			{
				// With an event, the event's control-relative point is converted. Without one, the
				// screen Cursor.Position is passed to the same conversion.
				viewer.CoordViewerToDocument(e.X, e.Y, ref imageLeft, ref imageTop);
			}
			else
			{
				int Left = viewer.GetMouseLeftInDocument();
				int Top = viewer.GetMouseTopInDocument();

				Point p = Cursor.Position;
				viewer.CoordViewerToDocument(p.X, p.Y, ref imageLeft, ref imageTop);
			}
			width = 1;
			height = 1;

			if (_isPdfFile)
			{
				AdjustRegionForPdf(ref imageLeft, ref imageTop, ref width, ref height);
			}

			Rectangle rect = new Rectangle
			{
				X = imageLeft,
				Y = imageTop,
				Width = width,
				Height = height
			};

			if (ConvertTwips)
			{
				rect = ConvertToTwips(Page, rect);
			}

			return rect;
		}

		/// <summary>
		/// Only the rectangle's location is used. The result is null when there is no page, no OCR
		/// collection, a page reader of neither known type, no item at the point, or an exception.
		/// </summary>
		private string GetTextForRectangle(Rectangle rect)
		{
			string text = null;
			try
			{
				if (Page > 0)
				{
					var ocrPageCollection = GetIOcrPageCollection();
					if (ocrPageCollection != null)
					{
						var ocrPage = ocrPageCollection.GetPage(Page);
						valreza.AF.Common.PageOcr.IOcrItem item = null;

						// The two reader types are handled separately, though both are asked for
						// the item at a scaled point.
						if (ocrPage is valreza.AF.Common.PageOcr.SinglePageResultReader)
						{
							var page = ocrPage as valreza.AF.Common.PageOcr.SinglePageResultReader;
							item = page.GetItemAtScaledPoint(rect.Location);
						}
						else if (ocrPage is SinglePageResultReaderQuick)
						{
							var page = ocrPage as SinglePageResultReaderQuick;
							item = page.GetItemAtScaledPoint(rect.Location);
						}

						if (item != null)
						{
							text = item.Text;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			return text;
		}

		/// <summary>
		/// Stores the press in three forms: the viewer-relative point, the screen point and the
		/// document point used for grid hit tests. viewer_MouseMove reads these later.
		/// </summary>
		private void viewer_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				if ((Page <= 0))
					return;

				_downPointOnViewer = new Point(e.X, e.Y);

				_downPoint = Cursor.Position;

				// Setting this flag switches viewer_MouseMove from hover behaviour to drag
				// behaviour.
				_mousePressed = true;

				int Left = viewer.GetMouseLeftInDocument();
				int Top = viewer.GetMouseTopInDocument();
				_gridDownPoint = new Point(Left, Top);

				Rectangle tmpRect = GetMousePositionInTwips(e);
				_regionManager.ProcessMouseDown(e.Button, tmpRect.Location);

				if (drawGrid)
				{
					// Grid borders can be picked only while the zoom option is unchecked.
					if (grid != null && !chkZoomOption.Checked)
					{
						if (e.Button == MouseButtons.Left)
						{
							// Only the left button picks a border; with other buttons gridEdit
							// keeps whatever value it already had.
							gridEdit = grid.IsOnBorder(_gridDownPoint);
						}
						if (grid != null && gridEdit == null)
						{
							this.Cursor = System.Windows.Forms.Cursors.Default;
						}
						else if (grid != null && gridEdit.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridRow))
						{
							this.Cursor = System.Windows.Forms.Cursors.SizeNS;
						}
						else if (grid != null && gridEdit.GetType() == typeof(valreza.CaptureThis.Common.Recognition.LineItems.GridColumn))
						{
							this.Cursor = System.Windows.Forms.Cursors.SizeWE;
						}
						else
						{
							this.Cursor = System.Windows.Forms.Cursors.Default;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike viewer_MouseMove, errors here are also passed to HandleException after
				// logging.
				_log.Error(ex);
				HandleException(ex, false);
			}
		}
	}
}
