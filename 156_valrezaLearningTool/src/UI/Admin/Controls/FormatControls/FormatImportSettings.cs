using System.Windows.Forms;
using valreza.Learning.Domain.ValueObjects.CI.Regexes;

namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  /// <summary>
  /// The import settings of the format dialogs: whether imported values are left-padded with
  /// zeroes, and to which length. RegexImportSetting hands them to ICIService.CreateRegexes.
  /// </summary>
  public class FormatImportSettings : UserControl
  {
    private readonly CheckBox chkFillWithZeroes = new CheckBox { Name = "chkFillWithZeroes", Text = "Mit Nullen auffüllen", AutoSize = true, Left = 8, Top = 8 };
    private readonly Label lblLength = new Label { Name = "lblLength", Text = "Länge:", AutoSize = true, Left = 8, Top = 40 };
    private readonly NumericUpDown numLength = new NumericUpDown { Name = "numLength", Minimum = 1, Maximum = 255, Value = 10, Left = 80, Top = 38, Width = 60, Enabled = false };

    public FormatImportSettings()
    {
      chkFillWithZeroes.CheckedChanged += (sender, e) => numLength.Enabled = chkFillWithZeroes.Checked;
      Controls.Add(chkFillWithZeroes);
      Controls.Add(lblLength);
      Controls.Add(numLength);
    }

    public RegexImportSettings RegexImportSetting
    {
      get { return new RegexImportSettings { FillWithZeroes = chkFillWithZeroes.Checked, Lenght = (int)numLength.Value }; }
    }
  }
}
