namespace valreza.AF.Data.UnitOfWork
{
    /// <summary>
    /// NoTransaction and Transaction decide the unit class; Default lets reuse accept any current
    /// unit.
    /// </summary>
    public enum UnitOfWorkType
    {
        Default = 0,
        EntityFramework = 1,
        NoTransaction = 2,
        Transaction = 3,
        WithTransaction = Transaction,
        // ControlBaseWithServices: wie im Web-Zweig daneben eine Einheit mit Transaktion
        SQLiteUnitOfWorkType = Transaction,
        Unknown = -1,
        Lightweight = NoTransaction,
        SqlServer = Default
    }
}
