/*
 * Carries the row control that the list switcher took off or put on its panel; the added case also
 * carries the list item the control was created for.
 */
using System;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
  #region Datenobjekt
  public class PanelControlRemovedEventArgs : EventArgs
  {
		public Control Control { get; set; }

	public PanelControlRemovedEventArgs(Control control)
	{
		this.Control = control;
	}
  }
  #endregion

  #region Datenobjekt
  public class PanelControlAddedEventArgs : EventArgs
  {
		public Control Control { get; set; }

		public object RelatedObject { get; set; }

		public PanelControlAddedEventArgs(Control control, object relatedObject)
	{
		this.Control = control;
		this.RelatedObject = relatedObject;
	}
  }
  #endregion
}
