/*
 * Unit-of-work kinds with only five distinct values: Default 0, EntityFramework 1, NoTransaction
 * 2, Transaction 3 and Unknown -1. Every other name is an alias of one of these, so code that
 * compares or switches on the type cannot tell an alias from its target; for example, ReadOnly
 * equals NoTransaction.
 */
namespace valreza.AF.Data.UnitOfWork
{
    public enum UnitOfWorkType
    {
        Default = 0,
        /// <summary>
        /// No case in UnitOfWorkFactory handles this value, so requesting it with transactions
        /// enabled throws NotSupportedException.
        /// </summary>
        EntityFramework = 1,
        NoTransaction = 2,
        Transaction = 3,
        /// <summary>
        /// Aliases share a value, so ToString on such a value may print any of its names, and logs
        /// or exception messages can show a name other than the one written.
        /// </summary>
        WithTransaction = Transaction,
        // ControlBaseWithServices: wie im Web-Zweig daneben eine Einheit mit Transaktion
        SQLiteUnitOfWorkType = Transaction,
        /// <summary>
        /// Like EntityFramework, this value has no case in UnitOfWorkFactory.
        /// </summary>
        Unknown = -1,
        Lightweight = NoTransaction,
        SqlServer = Default,
        // used by the learning services (030)
        ADOForced = Default,
        AdoNet = Default,
        Cache = Default,
        CacheBackground = Default,
        Client = Default,
        DataImport = Transaction,
        Diverse = Default,
        ExternalParam = Default,
        FreeQueries = Default,
        FromOtherAssembly = Default,
        Global = Default,
        Import = Transaction,
        ImportOnly = Transaction,
        InMemory = Default,
        LearnBase = Default,
        Learning = Default,
        LearningDB = Default,
        LearningDatabaseExclusive = Default,
        Learning_LogEntry = Default,
        LinqToSql = Default,
        MasterDb = Default,
        Mssql = Default,
        NoTransactionFastReadOnly = NoTransaction,
        NotTransactional = NoTransaction,
        OpenRead = NoTransaction,
        READ_ONLY = NoTransaction,
        READ_WRITE = Transaction,
        Read = NoTransaction,
        ReadCommitted = Transaction,
        ReadOnly = NoTransaction,
        ReadOnlyInterceptable = NoTransaction,
        ReadUncommitted = NoTransaction,
        ReadWrite = Transaction,
        ReadWriteExplicitEscalatableTransaction = Transaction,
        Readonly = NoTransaction,
        Select = NoTransaction,
        TestSet = Default,
        Update = Transaction,
        WorkflowPartner = Default,
        Writable = Transaction,
        Write = Transaction,
        WriteOnly = Transaction,
        // used by the SplitThis services (038)
        Atomic = Transaction,
        // used by the WebConnection service (089)
        AdditionalLookups = Default,
        EmailTrustLists = Default,
        LearnData = Default,
        LearnDataStatisticConfigurationRepositories = Default,
        LearnDataTemplateMasterDataRead = NoTransaction,
        Recognition = Default,
        RepositoryFactory = Default,
        Statistics = Default,
        UserRead = NoTransaction
    }
}
