using System;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.CI;

/// <summary>
/// new menu strip item for use with field context menu
/// </summary>
public class FieldTypeMenuStripItem : ToolStripMenuItem
{
    private FieldType _fieldType;

    public FieldTypeMenuStripItem(FieldType field)
    {
        if (field == null) throw new ArgumentNullException("field");

        _fieldType = field;
        // The text is taken once here; setting FieldType later does not update the menu text.
        this.Text = _fieldType.DisplayName;
    }

    public FieldType FieldType
    {
        get { return _fieldType; }
        set { _fieldType = value; }
    }
}
