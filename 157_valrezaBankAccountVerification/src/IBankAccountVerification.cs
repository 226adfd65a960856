namespace valreza.BankAccount.Verification
{
  /// <summary>
  /// Prüft eine Kontonummer nach dem Prüfziffernverfahren mit dem angegebenen Kennzeichen.
  /// </summary>
  public interface IBankAccountVerification
  {
    bool verifyAccount(string accountNr, string checkCode);
  }
}
