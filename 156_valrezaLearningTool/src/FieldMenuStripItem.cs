/*
 * A tool-strip menu item that carries a required Field, which is checked for null and fixed at
 * construction, and a FieldType that callers may set or change later.
 */
using System;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;

/// <summary>
/// new menu strip item for use with field context menu
/// </summary>
public class FieldMenuStripItem : ToolStripMenuItem
{
    private readonly Field _field;

    /// <summary>
    /// Left at its default value until the FieldType setter is used.
    /// </summary>
    private FieldType _fieldType;

    public FieldMenuStripItem(Field field)
    {
        if (field == null) throw new ArgumentNullException("field");

        _field = field;
    }

    public Field Field
    {
        get { return _field; }
    }

    public FieldType FieldType
    {
        get { return _fieldType; }
        set { _fieldType = value; }
    }
}
