/*
 * Shows a caption beside a read-only text box filled from one column of a document result's value
 * row. InitializeControl stores its inputs, then runs four steps in order: lock the box, resolve
 * the row and column, fill the text, and paint the background. SetText depends on the row and
 * column index that InitzializeValueRow sets just before it.
 */
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.BaseControls;

public partial class SimpleLableAndTextBoxControl : ControlBase
{
    private string _internalFieldName;
    private string _valueListColumnName;
    private DocumentContainer _documentContainer;
    private IValueListService _valueListService;
    private IValueList _valueList;
    private ValueRow _resultValueRow;
    private int _resultRowDataColumnIndex;

    public SimpleLableAndTextBoxControl() => InitializeComponent();

    public int LabelPanelWidth
    {
        get => panLbl.Width;
        set => panLbl.Width = value;
    }

    /// <summary>
    /// The text-box panel is docked right and the label panel fills the rest, so widening this
    /// narrows the caption area.
    /// </summary>
    public int TextBoxLableWidth
    {
        get => panTxtBox.Width;
        set => panTxtBox.Width = value;
    }

    private void InitializeControl(DocumentContainer documentContainer, string internalFieldName, string valueListColumnName, IValueListService valueListService)
    {
        _internalFieldName = internalFieldName;
        _valueListColumnName = valueListColumnName;
        _valueListService = valueListService;
        _documentContainer = documentContainer;

        InitializeControls();
        InitzializeValueRow();
        SetText();
        SetColor();
    }

    private void SetText()
    {
        // No row, or a negative column index, leaves the box empty.
        if (_resultValueRow == null
            || _resultRowDataColumnIndex < 0)
        {
            txtText.ResetText();
            return;
        }

        // The column name must also be a key in this row's data; otherwise the box is cleared too.
        if (!_resultValueRow.RowData.ContainsKey(_valueListColumnName))
        {
            txtText.ResetText();
            return;
        }

        txtText.Text = _resultValueRow.RowData[_valueListColumnName].ToString();
    }

    private void InitializeControls()
    {
        txtText.ReadOnly = true;
    }

    private void InitzializeValueRow()
    {
        var result = _documentContainer.GetResult(_internalFieldName);
        // If the result's internal row is not a ValueRow, the cast gives null and the value-list
        // lookup is skipped.
        _resultValueRow = result.InternalValueRow as ValueRow;
        if (_resultValueRow == null)
            return;
        _valueList = _valueListService.TryGetValueListByName(_resultValueRow.InternalNameOfValueList);
        _resultRowDataColumnIndex = _valueList.GetColumnIndex(_valueListColumnName, true);
    }

    private void SetColor()
    {
        txtText.BackColor = ColorsForCompletion.White;
        txtText.Refresh();
    }

    public bool ReadOnly
    {
        get => txtText.ReadOnly;
        set => txtText.ReadOnly = value;
    }

    public string LabelText
    {
        get => lblText.Text;
        set => lblText.Text = value;
    }

    /// <summary>
    /// Reads and writes the text box's text, not the caption.
    /// </summary>
    public string Text
    {
        get => txtText.Text;
        set => txtText.Text = value;
    }
}
