-- Tables of the learning database that Torderel.Torderel.Repositories.AccountingRecordRepository reads and writes (SQL Server).
CREATE TABLE [AccountingRecord] ([Id] int NOT NULL IDENTITY(1,1), [LastChangeOn] datetime NULL,
  [ArchiveId] nvarchar(50) NULL, [Datum] datetime NOT NULL, [Exportiert] bit NOT NULL DEFAULT 0, [ExportId] uniqueidentifier NULL,
  [ExportiertAm] datetime NULL, [FehlerZahl] int NOT NULL DEFAULT 0, [Umsatz] decimal(18,2) NOT NULL, [SollHaben] nvarchar(1) NULL,
  [Konto] nvarchar(20) NULL, [Gegenkonto] nvarchar(20) NULL, [Belegdatum] datetime NOT NULL, [BelegFeld1] nvarchar(36) NULL,
  [BelegFeld2] nvarchar(36) NULL, [Buchungstext] nvarchar(255) NULL, [Kostenstelle 1] nvarchar(36) NULL, [Kostenstelle 2] nvarchar(36) NULL,
  [Mandant] nvarchar(20) NULL, [Beraternummer] nvarchar(20) NULL, [BU-Schlüssel] nvarchar(4) NULL, [Fehlertext] nvarchar(4000) NULL,
  [WKZ] nvarchar(3) NULL, [Jahr] nvarchar(4) NULL, [Monat] nvarchar(2) NULL, [Typ] nvarchar(20) NULL, [Umsatzsteuer-ID] nvarchar(20) NULL,
  CONSTRAINT [PK_AccountingRecord] PRIMARY KEY ([Id]));
CREATE TABLE [AccountingRecordExportRun] ([Id] int NOT NULL IDENTITY(1,1), [ExportRunOn] datetime NOT NULL,
  CONSTRAINT [PK_AccountingRecordExportRun] PRIMARY KEY ([Id]));
