/*
 * Pages through a list of objects a fixed number at a time and keeps a host panel filled with one
 * generated row control per item on the current page. Pages are one-based: GetStartIndexOfPage,
 * GetEndIndexOfPage and GetPageOfItem convert between page numbers and list positions. Most paths
 * end in ChooseItem, which moves _currentPage to the item's page, rebuilds all rows through
 * LoadPanel when the page changed, raises ListSelectionChanged and refreshes the range text and
 * arrow buttons. Insert and remove calls patch single row controls instead of rebuilding. Rows are
 * only built when the host has set ListPanel, and then TypeOfPanelToCreate must be set too.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Controls;
using valreza.AF.Presentation.Layout;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
  	public partial class ListSwitcherControl : UserControl, IUserControl
	{

		#region Fields
		Color _activeBackroundColor;
		Color _inactiveBackgroundColor;
		Color _activeBorderColor;
		Color _inactiveBorderColor;
		/// <summary>
		/// Page size; the ViewingCountPerGroup setter keeps it at 1 or more, since every page
		/// calculation divides or multiplies by it.
		/// </summary>
		int _viewingCountPerGroup = 5;
		/// <summary>
		/// Last item passed to ChooseItem; RemoveItem clears it when that item is removed, and it
		/// is reported as the selection in later ListSelectionChanged events.
		/// </summary>
		object _chosenItem;
		/// <summary>
		/// Starts at 0; Initialize sets it to 1, then briefly back to 0 so ChooseItem treats the
		/// first item as off-page.
		/// </summary>
		int _currentPage;
		/// <summary>
		/// The paged list, shared by reference with the host through Items and with
		/// ListSelectionChanged handlers; AddItem, InsertItemAt and RemoveItem change it in place.
		/// </summary>
		List<object> _objects;
		static int _defaultButtonBorderSize;
		#endregion

		#region Properties

		/// <summary>
		/// Shared by all instances and read only from the constructor, so changing it later leaves
		/// existing controls unchanged.
		/// </summary>
		public static ListSwitcherControlStyle DefaultStyle
		{
			get;
			set;
		}

		#region Public Properties
		[Category("Anzeige")]
		[Description("Die Anzahl der Elemete die angezeigt werden.")]
		[Browsable(true)]
		public int ViewingCountPerGroup
		{
			get
			{
				return _viewingCountPerGroup;
			}
			set
			{
				// Zero or negative page sizes become 1. The panel is not rebuilt here; the new
				// size only applies to later page calculations.
				if (value <= 0)
				{
					_viewingCountPerGroup = 1;
				}
				else
				{
					_viewingCountPerGroup = value;
				}
			}
		}
		[Category("Anzeige")]
		[Description("Rahmenbreite der Buttons")]
		[Browsable(true)]
		public int ButtonBorderSize
		{
			get
			{
				return -1;
			}
			set
			{

			}
		}

		[Category("Anzeige")]
		[Description("FlatStyle der Buttons")]
		[Browsable(true)]
		public FlatStyle ButtonFlatStyle
		{
			get
			{
				return FlatStyle.Standard;
			}
			set
			{

			}
		}

		[Category("Anzeige")]
		[Description("Hintergrundfarbe der Buttons, wenn Sie aktiv sind.")]
		[Browsable(true)]
		public Color ActiveBackroundColor
		{
			get
			{
				return _activeBackroundColor;
			}
			set
			{
				_activeBackroundColor = value;
			}
		}

		[Category("Anzeige")]
		[Description("Hintergrundfarbe der Buttons, wenn Sie inaktiv sind.")]
		[Browsable(true)]
		public Color InactiveBackgroundColor
		{
			get
			{

				return _inactiveBackgroundColor;
			}
			set
			{
				_inactiveBackgroundColor = value;
			}
		}

		[Category("Anzeige")]
		[Description("Rahmenfarbe der Buttons, wenn Sie aktiv sind.")]
		[Browsable(true)]
		public Color ActiveBorderColor
		{
			get
			{
				return _activeBorderColor;
			}
			set
			{
				_activeBorderColor = value;
			}
		}

		[Category("Anzeige")]
		[Description("Rahmenfarbe der Buttons, wenn Sie inaktiv sind.")]
		[Browsable(true)]
		public Color InactiveBorderColor
		{
			get
			{
				return _inactiveBorderColor;
			}
			set
			{
				_inactiveBorderColor = value;
			}
		}

		[Category("Anzeige")]
		[Description("Der angezeigte Name.")]
		[Browsable(true)]
		public string Beschriftung
		{
			get
			{
				return captionLabel.Text;
			}
			set
			{
				captionLabel.Text = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<object> Items
		{
			get
			{
				return _objects;
			}
			set
			{
				// Replacing the list neither resets _currentPage nor rebuilds the rows; Initialize
				// does that. A null list hides the whole control.
				_objects = value;
				Visible = (_objects != null);
			}
		}
		#endregion

		#endregion
		#region Constructors
		public ListSwitcherControl()
		{
			InitializeComponent();

			// Under the designer the constructor stops after building the child controls, so no
			// default style is applied and the caption keeps its designer text.
			if (DesignMode || DebugTools.IsVisualStudio)
			{
				return;
			}

			InitializeByDefaultStyle();
			InitializeButtons();

          Beschriftung = Resource.Pages;
		}

		/// <summary>
		/// Copies each colour the shared style supplies; fields it leaves unset keep their default
		/// Color.Empty until a property setter changes them.
		/// </summary>
		private void InitializeByDefaultStyle()
		{
			if (DefaultStyle != null)
			{
				if (DefaultStyle.DefaultActiveColor.HasValue)
				{
					_activeBackroundColor = DefaultStyle.DefaultActiveColor.Value;
				}

				if (DefaultStyle.DefaultInactiveColor.HasValue)
				{
					_inactiveBackgroundColor = DefaultStyle.DefaultInactiveColor.Value;
				}

				if (DefaultStyle.DefaultActiveBorderColor.HasValue)
				{
					_activeBorderColor = DefaultStyle.DefaultActiveBorderColor.Value;
				}

				if (DefaultStyle.DefaultInactiveBorderColor.HasValue)
				{
					_inactiveBorderColor = DefaultStyle.DefaultInactiveBorderColor.Value;
				}

				if (DefaultStyle.DefaultButtonFlatStyle.HasValue)
				{
					ButtonFlatStyle = DefaultStyle.DefaultButtonFlatStyle.Value;
				}

				if (DefaultStyle.DefaultButtonBorderSize.HasValue)
				{
					ButtonBorderSize = DefaultStyle.DefaultButtonBorderSize.Value;
				}
			}
		}

		/// <summary>
		/// Besides enabling, swaps the back colour and, when the shared container has one, the
		/// arrow image, and takes a disabled button out of the tab order.
		/// </summary>
		void EnableNextButton(bool enabled)
		{
			btnNext.Enabled = enabled;

			if (enabled)
			{
				btnNext.BackColor = _activeBackroundColor;
				if (BitmapRessourceContainer.NextPageImage != null)
				{
					btnNext.Image = BitmapRessourceContainer.NextPageImage;
				}
			}
			else
			{
				btnNext.BackColor = _inactiveBackgroundColor; 	
				if (BitmapRessourceContainer.NextPageImageDisabled != null)
				{
					btnNext.Image = BitmapRessourceContainer.NextPageImageDisabled;
				}
			}

			btnNext.TabStop = enabled;
		}

		/// <summary>
		/// Same pattern as EnableNextButton, for the previous-page button.
		/// </summary>
		void EnablePreviousButton(bool enabled)
		{
			btnPrevious.Enabled = enabled;

			if (enabled)
			{
				btnPrevious.BackColor = _activeBackroundColor;

				if(BitmapRessourceContainer.PrevPageImage != null)
				{
					btnPrevious.Image = BitmapRessourceContainer.PrevPageImage;			
				}
			}
			else
			{
				btnPrevious.BackColor = _inactiveBackgroundColor;

				if (BitmapRessourceContainer.PrevPageImageDisabled != null)
				{
					btnPrevious.Image = BitmapRessourceContainer.PrevPageImageDisabled;
				}
			}

			btnPrevious.TabStop = enabled;
		}

		#endregion
		#region Events
		#region OnListSelectionChanged

		public delegate void ListSelectionChangedEventHandler(object sender, ListSelectionChangedEventArgs e);

		/// <summary>
		/// Raised by ChooseItem, InsertItemAt, RemoveItem and Initialize.
		/// </summary>
		public event ListSelectionChangedEventHandler ListSelectionChanged;

		/// <summary>
		/// allObjects is the control's own list, not a copy, and visibleObjects a fresh list of the
		/// current page. ChooseItem sets SelectedPageChanged when it switched page, the insert and
		/// remove paths set it when changes before the page shifted its contents, and ItemDeleted
		/// is true when an insert or remove touched the current page's rows.
		/// </summary>
		public class ListSelectionChangedEventArgs : EventArgs
		{
			private List<object> _allObjects;
			private List<object> _visibleObjects;
			private object _selectedObject;
			private bool selectedPageChanged;
			private bool itemDeleted;

			public List<object> allObjects
			{
				get
				{
					return _allObjects;
				}
				set
				{
					_allObjects = value;
				}
			}

			public List<object> visibleObjects
			{
				get
				{
					return _visibleObjects;
				}
				set
				{
					_visibleObjects = value;
				}
			}

			public object selectedObject
			{
				get
				{
					return _selectedObject;
				}
				set
				{
					_selectedObject = value;
				}
			}

			public bool SelectedPageChanged
			{
				get
				{
					return selectedPageChanged;
				}
				set
				{
					selectedPageChanged = value;
				}
			}

			public bool ItemDeleted
			{
				get
				{
					return itemDeleted;
				}
				set
				{
					itemDeleted = value;
				}
			}
		}

		/// <summary>
		/// Handler exceptions go to HandleException instead of reaching the insert, remove or click
		/// code that raised the event.
		/// </summary>
		private void OnListSelectionChanged(List<object> allObjects, List<object> visibleObjects, object selectedObject, bool selectedPageChanged, bool itemDeleted)
		{
			try
			{
				ListSelectionChangedEventArgs e = new ListSelectionChangedEventArgs();
				e.allObjects = allObjects;
				e.visibleObjects = visibleObjects;
				e.selectedObject = selectedObject;
				e.SelectedPageChanged = selectedPageChanged;
				e.ItemDeleted = itemDeleted;

				if (ListSelectionChanged != null)
				{
					ListSelectionChanged(this, e);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Resolves IExceptionHandler from the Ninject kernel on every call; derived controls can
		/// override this.
		/// </summary>
		protected virtual void HandleException(Exception ex)
		{
			if (ex == null)
			{
				throw new ArgumentNullException("ex");
			}

			var handler = IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
			handler.HandleException(ex);
		}

		#endregion
		#endregion
		#region Public Methods

		/// <summary>
		/// Walks the current page's index range, skipping positions past the list end
		/// (ElementAtOrDefault gives null there) and null entries. Example: 12 items, 5 per page,
		/// page 3 covers indices 10 to 11, two items.
		/// </summary>
		public List<object> GetVisibleItems()
		{
			List<object> result = new List<object>();
			int endIndexOfPage = GetEndIndexOfPage(_currentPage);
			int startIndexOfPage = GetStartIndexOfPage(_currentPage);

			for (int i = startIndexOfPage; _objects != null && i <= endIndexOfPage; i++)
			{
				object o = _objects.ElementAtOrDefault(i);

				if (o != null)
				{
					result.Add(o);
				}
			}

			return result;
		}

		/// <summary>
		/// Shows the one-based range and total, e.g. 12 items, 5 per page, page 3 gives 11-12/12.
		/// GetEndIndexOfPage returns the count itself when the count is one below a page boundary
		/// (4 items, 5 per page gives 4), so an end one past the count is pulled back: 5 becomes 4,
		/// giving 1-4/4. An empty list shows 0-0/0, a null list an empty box.
		/// </summary>
		void SetInfoText()
		{
			InitializeButtons();
			if (_objects != null)
			{
				int startIndex = GetStartIndexOfPage(_currentPage) + 1;
				int endIndex = GetEndIndexOfPage(_currentPage) + 1;

				if (_objects.Count == 0)
				{
					endIndex = 0;
					startIndex = 0;
				}

				if (endIndex == this._objects.Count + 1)
				{
					endIndex--;
				}

				string info = string.Format("{0}-{1}/{2}", startIndex, endIndex, _objects.Count());
				txtAuswahl.Text = info;
			}
			else
			{
				txtAuswahl.Text = string.Empty;
			}
		}

		/// <summary>
		/// Selects the first item of the next page; SelectItemByIndex ignores the call when that
		/// page does not exist.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			try
			{
				InitializeButtons();
				SelectPage(_currentPage + 1, false);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Selects the last item of the previous page, so going back lands at the bottom of that
		/// page.
		/// </summary>
		private void btnPrevious_Click(object sender, EventArgs e)
		{
			try
			{
				InitializeButtons();
				SelectPage(_currentPage - 1, true);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Previous is enabled from page 2 on; Next only while the current page is below the page
		/// count. With no items the count is 0, so both stay disabled on page 1.
		/// </summary>
		private void InitializeButtons()
		{
			bool canMoveBackward = _currentPage > 1;
			EnablePreviousButton(canMoveBackward);

			int pageCount = GetPageCount();
			bool canMoveForward = _currentPage != pageCount && _currentPage <= pageCount;
			EnableNextButton(canMoveForward);
		}

		/// <summary>
		/// Initialisiert den ListSwitcher
		/// </summary>
		public void Initialize()
		{
			// Picks the first item, or null for an empty list.
			if (_objects != null)
			{
				this._chosenItem = _objects.ElementAtOrDefault(0);
			}

			this._currentPage = 1;
			// LoadPanel(true) only disposes the existing rows, without raising
			// PanelControlRemoved; rows for the new page are built later.
			LoadPanel(true);

			if (_objects != null && this._objects.Count > 0)
			{
				// Page 0 makes the first item look off-page, so ChooseItem sets pageChanged and
				// builds page 1's rows through LoadPanel(false).
				this._currentPage = 0;
				ChooseItem(this._chosenItem);
			}
			else
			{
				// Empty list: no rows are built, but handlers still receive the empty page.
				List<object> visibleItems = GetVisibleItems();
				OnListSelectionChanged(_objects, visibleItems, null, true, false);
				SetInfoText();
			}
		}

		/// <summary>
		/// With 5 per page, page 3 maps to index 10, or with selectLastItem to its end index;
		/// indices outside the list make the call do nothing.
		/// </summary>
		public void SelectPage(int page, bool selectLastItem)
		{
			int indexToSelect = selectLastItem ? GetEndIndexOfPage(page) : GetStartIndexOfPage(page);
			this.SelectItemByIndex(indexToSelect);
		}

		/// <summary>
		/// Null entries and indices outside the list are ignored without error.
		/// </summary>
		public void SelectItemByIndex(int indexToSelect)
		{
			if (_objects != null && _objects.Count != 0)
			{
				if (indexToSelect >= 0 && indexToSelect < _objects.Count)
				{
					var itemToSelect = _objects.ElementAtOrDefault(indexToSelect);

					if (itemToSelect != null)
					{
						ChooseItem(itemToSelect);
					}
				}
			}
		}

		/// <summary>
		/// Appends to the list, which must not be null. An item landing on the current page gets a
		/// row in the bottom slot and is selected; one landing on a later page is selected only
		/// with forcePageChanged, otherwise only the range text changes.
		/// </summary>
		public void AddItem(object item, bool forcePageChanged)
		{
			this._objects.Add(item);

			if (this.IsOnCurrentPage(item) == false && forcePageChanged)
			{
				ChooseItem(item);
			}
			else if (this.IsOnCurrentPage(item))
			{
				AddControl(item);
				ChooseItem(item);
			}

			SetInfoText();
		}

		/// <summary>
		/// Wählt ein Item aus. Wenn es auf einer nicht angezeigten Seite liegt, wird die Panel
		/// neu angezeigt
		/// </summary>
		/// <param name="item"></param>
		public void ChooseItem(object item)
		{
			// pageChanged is measured against the page shown before the move; an item missing from
			// the list has page 0 and then fails the check below.
			bool pageChanged = false;

			if (IsOnCurrentPage(item) == false)
			{
				pageChanged = true;
			}

			this._chosenItem = item;

			if (!_objects.Contains(item))
			{
				throw new ArgumentException("Auswahl ist nicht in der Liste vorhanden");
			}

			// Example: 5 per page, item at index 7 gives page 2.
			int wantedPage = GetPageOfItem(item);
			this._currentPage = wantedPage;

			if (pageChanged)
			{
				// Only a page switch rebuilds all rows; selecting within the page leaves them as
				// they are.
				LoadPanel(false);
			}

			OnListSelectionChanged(_objects, GetVisibleItems(), item, pageChanged, false);
			SetInfoText();
		}

		/// <summary>
		/// Fügt ein Item am Ende der aktuellen Seite ein liegt, wird die Panel
		/// neu angezeigt
		/// </summary>
		/// <param name="item"></param>
		public void InsertItemOnCurrentPage(object item)
		{
			// Inserts at the current page's end index, so on a full page the new item takes the
			// last slot and the former last item moves on: 5 per page, page 2, insert at 9. On an
			// empty list the end index is -1 and Math.Max turns it into 0.
			int index = Math.Max(GetEndIndexOfPage(_currentPage), 0);
			InsertItemAt(item, index, true);
		}

		/// <summary>
		/// Fügt Item für die Anzeige ein
		/// entfernen
		/// </summary>
		/// <param name="item"></param>
		/// <param name="index">Index in der Listenansicht</param>
		/// <param name="forceChanged">Erzwingt die Seitenansicht auf die entsprechende Page zu wechseln</param>
		public void InsertItemAt(object item, int index, bool forceChanged)
		{
			int indexOnPage;
			// Page membership and the visible items are computed after the insert, on the shifted
			// list.
			this._objects.Insert(index, item);
			bool onCurrentPage = IsOnCurrentPage(item);
			List<object> visibleItems = GetVisibleItems();

			// The bottom row drops off (RemoveControl does nothing when the page was not full: 3
			// rows, 5 per page gives child index -2) and the new item's row goes in at its page
			// position.
			if (onCurrentPage == true)
			{
				//Löscht das letzte Element der Seit falls der Index das Item ans Ende
				RemoveControl(_viewingCountPerGroup - 1);
				//Stellt der Index an der richtigen Stelle auf der aktuellen Seite ein
				indexOnPage = visibleItems.IndexOf(item);
				//Wenn das Item am Ende der Liste war, wird es auf dem aktuellen Panel angezeigt
				InsertControl(item, indexOnPage);
				//Stellt die Seite wieder ein
				OnListSelectionChanged(_objects, GetVisibleItems(), this._chosenItem, false, true);
			}
			else
			{
				// Inserted on another page: with forceChanged the view follows the item through
				// ChooseItem.
				if (forceChanged)
				{
					ChooseItem(item);
				}
				else
				{
					//Wenn das Item hinten auf der Seite eingefügt über das Limit wird, ändert sich die Seite nicht
					int startIndexOfPage = GetStartIndexOfPage(_currentPage);

					// Inserting before the current page shifts every visible item one place back:
					// the bottom row drops off and the item pushed in from the previous page gets
					// a new top row. Inserting after the page changes no row.
					if (index < startIndexOfPage && !forceChanged)
					{
						//Löscht das letzte Element der Seit falls der Index das Item ans Ende
						RemoveControl(_viewingCountPerGroup - 1);
						InsertControl(visibleItems.First(), 0);
						OnListSelectionChanged(_objects, GetVisibleItems(), _chosenItem, true, false);
					}
					else
					{
						OnListSelectionChanged(_objects, GetVisibleItems(), _chosenItem, false, false);
					}
				}
			}


			SetInfoText();
		}

		public void RemoveItem(object item)
		{
			// Removing the selected item leaves no selection, and later events report null.
			if (item == this._chosenItem)
			{
				this._chosenItem = null;
			}

			if (!_objects.Contains(item))
			{
				throw new ArgumentException(
					"Kann nicht entfernt werden. Das Item ist nicht in der Liste vorhanden");
			}

			// Position, page slot and page membership are read before removal, since IndexOf and
			// GetPageOfItem cannot find the item afterwards.
			int index = _objects.IndexOf(item);
			var visibleItems = GetVisibleItems();
			int indexOnPage = visibleItems.IndexOf(item);
			bool onCurrentPage = IsOnCurrentPage(item);

			_objects.Remove(item);

			visibleItems = GetVisibleItems();

			if (onCurrentPage == true)
			{
				// The item's row goes; if the page is still full after removal, the item pulled up
				// from the next page gets a row at the bottom.
				RemoveControl(indexOnPage);

				if (visibleItems.Any() && visibleItems.LastOrDefault() != item && visibleItems.Count == _viewingCountPerGroup)
				{
					//Item am Ende wird wenn noch Platz ist auf der anzuzeigen
					AddControl(visibleItems.Last());
				}

				OnListSelectionChanged(_objects, GetVisibleItems(), _chosenItem, false, true);
			}
			else
			{
				//Wenn das Item hinten auf der Seite eingefügt über das Limit wird, ändert sich die Seite nicht
				int startIndexOfPage = GetStartIndexOfPage(_currentPage);

				// Removing before the current page shifts the visible items one place forward: the
				// top row goes, and the new last item gets a bottom row when the page is still
				// full. Removing after the page leaves the rows as they are.
				if (index < startIndexOfPage)
				{
					//Löscht das letzte Element der Seite falls der Index das Item ans Ende
					RemoveControl(0);

					if (visibleItems.Count == _viewingCountPerGroup)
					{
						InsertControl(visibleItems.Last(), _viewingCountPerGroup - 1);
					}

					OnListSelectionChanged(_objects, visibleItems, _chosenItem, true, false);
				}
				else
				{
					OnListSelectionChanged(_objects, visibleItems, _chosenItem, false, false);
				}
			}

			SetInfoText();
		}

		#endregion
		#region Private Methods
		private int GetStartIndexOfPage(int page)
		{
			// With 5 per page, page 1 starts at 0 and page 3 at 10; page 0 or lower is clamped to
			// 0.
			return Math.Max(page * this._viewingCountPerGroup - this._viewingCountPerGroup, 0);
		}

		private int GetEndIndexOfPage(int page)
		{
			// Cut back to the list's last index when the list is shorter: 5 per page and 12 items
			// give 4, 9 and 11 for pages 1 to 3. A null list gives the uncut value.
			int startIndex = page * this._viewingCountPerGroup;

			if (_objects != null && _objects.Count < (startIndex - 1))
			{
				return this._objects.Count - 1;
			}

			return startIndex - 1;
		}

		/// <summary>
		/// Überprüft ob das Element auf der aktuellen Seite befindet
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private bool IsOnCurrentPage(object item)
		{
			// An item not in the list gets page 0, so it counts as on the current page only while
			// _currentPage is 0.
			int result = GetPageOfItem(item);
			return result == _currentPage;
		}

		/// <summary>
		/// Gets the amount of pages
		/// </summary>
		/// <returns></returns>
		private int GetPageCount()
		{
			// Counts pages with RoundingMode.Up: 12 items at 5 per page give 2.4, rounded up to 3;
			// an empty or null list gives 0.
			if (_objects != null)
			{
				return (int)MathExtensions.Round(
						((decimal)_objects.Count / _viewingCountPerGroup), 0, RoundingMode.Up);
			}
			else
			{
				return 0;
			}
		}

		private int GetPageOfItem(object item)
		{
			// One-based position divided by page size, rounded up: index 7 at 5 per page gives 8 /
			// 5 = 1.6, page 2. IndexOf finds the first equal entry, so duplicates report the first
			// one's page.
			return (int)MathExtensions.Round(
				((decimal)(_objects.IndexOf(item) + 1) / _viewingCountPerGroup), 0, RoundingMode.Up);
		}
		#endregion
		#region Wi

		#region Events

		public event PanelControlRemovedEventHandler PanelControlRemoved;
		public event PanelControlAddedEventHandler PanelControlAdded;


		/// <summary>
		/// Handler exceptions are swallowed here, so row bookkeeping continues whatever a handler
		/// does.
		/// </summary>
		void OnPanelControlRemoved(Control control)
		{
			try
			{
				if (this.PanelControlRemoved != null)
				{
					this.PanelControlRemoved(this, new PanelControlRemovedEventArgs(control));
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Also ignores handler exceptions; handlers get the row control and the item it was
		/// created for, with a null control when ListPanel is not set.
		/// </summary>
		void OnPanelControlAdded(Control control, object relatedObject)
		{
			try
			{
				if (this.PanelControlAdded != null)
				{
					this.PanelControlAdded(this, new PanelControlAddedEventArgs(control, relatedObject));
				}
			}
			catch
			{

			}
		}
		#endregion

		/// <summary>
		/// Collection the row controls go into; when null no rows are created or removed, and only
		/// the list and the events are maintained.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control.ControlCollection ListPanel
		{
			get;
			set;
		}

		/// <summary>
		/// Hidden and layout-suspended while LoadPanel rebuilds the rows, then shown again.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control ListControl
		{
			get;
			set;
		}

		/// <summary>
		/// Must derive from Control and have a public parameterless constructor, since
		/// Activator.CreateInstance builds each row from it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type TypeOfPanelToCreate
		{
			get;
			set;
		}

		public int CurrentPage
		{
			get
			{
				return this._currentPage;
			}
			set
			{
				// Setting selects the first item of that page; an out-of-range page is ignored and
				// the value stays unchanged.
				this.SelectPage(value, false);
			}
		}

		#region Private Methods

		private void SetBackColor(Control control, int index)
		{
			// Alternates EvenControls and OddControls by the number it is given, writing only when
			// the colour differs.
			if (ListPanel != null)
			{
				if (index % 2 == 0)
				{
					if (control.BackColor != ColorLibrary.EvenControls)
					{
						control.BackColor = ColorLibrary.EvenControls;
					}
				}
				else
				{
					if (control.BackColor != ColorLibrary.OddControls)
					{
						control.BackColor = ColorLibrary.OddControls;
					}
				}
			}
		}

		private void SetBackColors(List<Control> controls)
		{
			int number = 0;
			// Counts from the end of the list, which in both callers' orders is the top row, so
			// colours alternate from the top row down.
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				SetBackColor(controls[i], number);
				number++;

			}
		}

		private void LoadPanel(bool initialising)
		{
			// True clears the panel without events; false removes each row with a
			// PanelControlRemoved event and then builds rows for the current page.
			if (ListControl != null)
			{
				ListControl.Visible = false;
				ListControl.SuspendLayout();
			}

			if (initialising)
			{
				if (ListPanel != null)
				{
					// Controls are collected first because Clear and Dispose change ListPanel,
					// which must not change while it is enumerated.
					List<Control> disposables = new List<Control>();

					foreach (var item in ListPanel)
					{
						disposables.Add((Control)item);
					}

					ListPanel.Clear();

					foreach (var item in disposables)
					{
						item.Dispose();
					}
				}
			}
			else
			{
				if (ListPanel != null)
				{
					while (ListPanel.Count > 0)
					{
						var control = ListPanel[0];
						ListPanel.Remove(control);
						// Handlers see each row before it is disposed.
						OnPanelControlRemoved(control);
						control.Dispose();
					}
				}
			}

			if (!initialising)
			{
				List<Control> visibleControls = new List<Control>();
				var sublist = GetVisibleItems();

				// Rows are built from the last visible item to the first, so AddRange puts item 0
				// at the highest child index, which Top docking places at the top; TabIndex still
				// follows the page position i.
				for (int i = sublist.Count - 1; i >= 0; i--)
				{
					var item = sublist.ElementAt(i);
					var control = CreateControl(item, i);
					visibleControls.Add(control);
				}

				SetBackColors(visibleControls);

				if (!initialising)
				{
					if (ListPanel != null)
					{
						ListPanel.AddRange(visibleControls.ToArray());
					}
				}
			}

			if (ListControl != null)
			{
				ListControl.ResumeLayout();
				ListControl.Visible = true;
			}
		}

		/// <summary>
		/// Fügt oben am Stack ein Control ein
		/// </summary>
		/// <param name="o"></param>
		private void AddControl(object o)
		{
			// Page position size - 1 is the bottom slot.
			InsertControl(o, _viewingCountPerGroup - 1);
		}

		/// <summary>
		/// Fügt ein Control in das Panel ein
		/// </summary>
		/// <param name="o"></param>
		private void InsertControl(object o, int index)
		{
			// Page positions are mirrored onto child indices because Top docking stacks children
			// in reverse: with 5 per page, position 0 maps to child index 4 and position 4 to 0.
			int actualIndex = _viewingCountPerGroup - (index + 1);
			Control control = CreateControl(o, index);

			if (ListPanel != null && control != null)
			{
				ListPanel.Add(control);
				ListPanel.SetChildIndex(control, actualIndex);
				SetBackColors(this.GetControlList());
			}
		}
		private List<Control> GetControlList()
		{
			// Child controls in collection order, bottom row first.
			List<Control> result = new List<Control>();

			foreach (var item in ListPanel)
			{
				result.Add(item as Control);
			}

			return result;
		}

		/// <summary>
		/// Erstellt ein Control 
		/// </summary>
		/// <param name="o"></param>
		/// <param name="i">Der Index des Controls auf dem Panel</param>
		/// <returns></returns>
		private Control CreateControl(object o, int i)
		{
			Control control = null;

			if (ListPanel != null)
			{
				if (TypeOfPanelToCreate == null)
				{
					throw new OperationCanceledException("Set TypeOfPanelToCreate first");
				}

				control = (Control)Activator.CreateInstance(TypeOfPanelToCreate);
				control.Dock = System.Windows.Forms.DockStyle.Top;
				control.TabIndex = i;
			}

			// Raised before the caller adds the control to ListPanel, so handlers get the new
			// control, not yet on the panel, together with its item.
			OnPanelControlAdded(control, o);

			return control;
		}

		/// <summary>
		/// Entfernt das Control am angegebenen Index
		/// </summary>
		/// <param name="index">der Index auf der Page</param>
		private void RemoveControl(int index)
		{
			if (ListPanel != null && TypeOfPanelToCreate != null)
			{
				// Maps the page position back to a child index: 5 rows and position 0 give child
				// 4, the top row. A negative result, as when the page holds fewer rows than the
				// position, does nothing. The control is detached and reported but, unlike in
				// LoadPanel, not disposed here.
				if (ListPanel.Count == 0)
				{
					return;
				}

				int actualIndex = ListPanel.Count - index -1;

				if (actualIndex < 0 || actualIndex > ListPanel.Count)
				{
					return;
				}

				var control = ListPanel[actualIndex];
				ListPanel.Remove(control);
				SetBackColors(this.GetControlList());
				this.OnPanelControlRemoved(control);
			}
		}



		#endregion


		void txtAuswahl_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter (Keys.Enter and Keys.Return share one code) reads the box as a one-based item
			// number: 7 selects the item at index 6. Numbers outside the list are ignored by
			// SelectItemByIndex.
			if ((e.KeyChar == (int)Keys.Enter) || (e.KeyChar == (int)Keys.Return))
			{
				string text = txtAuswahl.Text.RemoveNonNumberChars();
				int index;

				if(!string.IsNullOrWhiteSpace(text) && int.TryParse(text, out index))
				{
					this.SelectItemByIndex(index - 1);
				}
			}
		}

		void txtAuswahl_Leave(object sender, EventArgs e)
		{
			try
			{
				// Leaving the box restores the range text over whatever was typed.
				SetInfoText();
			}
			catch(Exception ex)
			{
				HandleException(ex);
			}
		}

		#endregion
	}
}
