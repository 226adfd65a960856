/*
 * Holds which Field is used for each tax column and whether that set of columns is complete.
 * IsValid requires six of them: BuchungskontoColumn, SteuersatzKeyColumn, BuchungstextColumn,
 * CurrencyColumn, NettoUmsatzColumn and BruttoUmsatzColumn. SteuersatzColumn, CostCentreColumn,
 * CostObjectColumn, DebitCreditColumn and ProjectColumn may stay null. IsInitialized is a separate
 * flag that only callers set; Clear resets every column but leaves that flag as it is.
 */
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Completion.Tax.Common
{
  public class ColumnSettings
  {
    private Field _buchungskontoColumn;
    private Field _buchungstextColumn;
    private Field _currencyColumn;
    private Field _nettoUmsatzColumn;
    private Field _steuersatzColumn;
    private Field _bruttoUmsatzColumn;
    private Field _steuersatzKeyColumn;
    private Field _costCentreColumn;
    private Field _costObjectColumn;
    private Field _debitCreditColumn;
    private Field _projectColumn;

    public ColumnSettings()
    {
      // New instances start uninitialised, and nothing in this class sets the flag to true.
      IsInitialized = false;
    }

    public Field ProjectColumn { get => _projectColumn; set => _projectColumn = value; }
    public Field BuchungstextColumn { get => _buchungstextColumn; set => _buchungstextColumn = value; }
    public Field SteuersatzColumn { get => _steuersatzColumn; set => _steuersatzColumn = value; }
    public Field BuchungskontoColumn { get => _buchungskontoColumn; set => _buchungskontoColumn = value; }
    public Field NettoUmsatzColumn { get => _nettoUmsatzColumn; set => _nettoUmsatzColumn = value; }
    public Field BruttoUmsatzColumn { get => _bruttoUmsatzColumn; set => _bruttoUmsatzColumn = value; }
    public Field CurrencyColumn { get => _currencyColumn; set => _currencyColumn = value; }
    public bool IsInitialized { get; set; }
    public Field SteuersatzKeyColumn { get => _steuersatzKeyColumn; set => _steuersatzKeyColumn = value; }
    public Field CostCentreColumn { get => _costCentreColumn; set => _costCentreColumn = value; }
    public Field CostObjectColumn { get => _costObjectColumn; set => _costObjectColumn = value; }
    public Field DebitCreditColumn { get => _debitCreditColumn; set => _debitCreditColumn = value; }

    public bool IsValid()
    {
      // These are only null checks; any non-null Field counts, whatever its content.
      var result = _buchungskontoColumn != null && _steuersatzKeyColumn != null && _buchungstextColumn != null && _currencyColumn != null && _nettoUmsatzColumn != null && _bruttoUmsatzColumn != null;
      return result;
    }

    public void Clear()
    {
      // All eleven column fields are nulled, so IsValid returns false afterwards until the
      // required ones are set again.
      _buchungskontoColumn = null;
      _buchungstextColumn = null;
      _currencyColumn = null;
      _nettoUmsatzColumn = null;
      _steuersatzColumn = null;
      _bruttoUmsatzColumn = null;
      _steuersatzKeyColumn = null;
      _costCentreColumn = null;
      _projectColumn = null;
      _costObjectColumn = null;
      _debitCreditColumn = null;
    }
  }
}
