-- Tables that valreza.Quanetro.CsvData2Sql.Entities.exe fills, one for each Valreza_<Entity>.csv file, with
-- one column for each property of its entity class in src/; every value is stored as text, as the files hold it.

CREATE TABLE [dbo].[valreza_StandardAktivitaeten] (
    [AktivitaetBez] NVARCHAR(MAX) NULL,
    [AktivitaetId] NVARCHAR(MAX) NULL,
    [ErstelltVon] NVARCHAR(MAX) NULL,
    [KategorieBez] NVARCHAR(MAX) NULL,
    [KategorieId] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_HaushaltsnaheDienstleistungen] (
    [Beschriftung] NVARCHAR(MAX) NULL,
    [DienstleistungText] NVARCHAR(MAX) NULL,
    [Schlüssel] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_Steuerschluessel] (
    [Beschriftung] NVARCHAR(MAX) NULL,
    [ExportWert] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [Schlüssel] NVARCHAR(MAX) NULL,
    [Steuersatz] NVARCHAR(MAX) NULL,
    [Suchtexte] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_Sachkonten] (
    [Beschriftung] NVARCHAR(MAX) NULL,
    [ExportWert] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit5] NVARCHAR(MAX) NULL,
    [Konto] NVARCHAR(MAX) NULL,
    [Kostenstelle] NVARCHAR(MAX) NULL,
    [Steuerschlüssel] NVARCHAR(MAX) NULL,
    [Suchtexte] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_Kreditoren] (
    [Bankleitzahl] NVARCHAR(MAX) NULL,
    [Bankleitzahl2] NVARCHAR(MAX) NULL,
    [Bankleitzahl3] NVARCHAR(MAX) NULL,
    [Bankleitzahl4] NVARCHAR(MAX) NULL,
    [Bankleitzahl5] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Fax] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [IBAN] NVARCHAR(MAX) NULL,
    [IBAN2] NVARCHAR(MAX) NULL,
    [IBAN3] NVARCHAR(MAX) NULL,
    [IBAN4] NVARCHAR(MAX) NULL,
    [IBAN5] NVARCHAR(MAX) NULL,
    [Kontonummer] NVARCHAR(MAX) NULL,
    [Kontonummer2] NVARCHAR(MAX) NULL,
    [Kontonummer3] NVARCHAR(MAX) NULL,
    [Kontonummer4] NVARCHAR(MAX) NULL,
    [Kontonummer5] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Name] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Nummer2] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Steuernummer] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Telefon] NVARCHAR(MAX) NULL,
    [UmsatzsteuerId] NVARCHAR(MAX) NULL,
    [Workflowschritt1Benutzer] NVARCHAR(MAX) NULL,
    [Workflowschritt2Benutzer] NVARCHAR(MAX) NULL,
    [Workflowschritt3Benutzer] NVARCHAR(MAX) NULL,
    [Workflowschritt4Benutzer] NVARCHAR(MAX) NULL,
    [Workflowschritt5Benutzer] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_FirmaOrganisationsebene7] (
    [Anrede] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Firma] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit5] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit6] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit7] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Nachname] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Titel] NVARCHAR(MAX) NULL,
    [Vorname] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_FirmaOrganisationsebene6] (
    [Anrede] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Firma] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit5] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit6] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Nachname] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Titel] NVARCHAR(MAX) NULL,
    [Vorname] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_FirmaOrganisationsebene5] (
    [Anrede] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Firma] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit5] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Nachname] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Titel] NVARCHAR(MAX) NULL,
    [Vorname] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_FirmaOrganisationsebene4] (
    [Anrede] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Firma] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Nachname] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Titel] NVARCHAR(MAX) NULL,
    [Vorname] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_FirmaOrganisationsebene3] (
    [Anrede] NVARCHAR(MAX) NULL,
    [Bankleitzahl] NVARCHAR(MAX) NULL,
    [Bankleitzahl2] NVARCHAR(MAX) NULL,
    [Bankleitzahl3] NVARCHAR(MAX) NULL,
    [Bankleitzahl4] NVARCHAR(MAX) NULL,
    [Bankleitzahl5] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Email] NVARCHAR(MAX) NULL,
    [Firma] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [IBAN] NVARCHAR(MAX) NULL,
    [IBAN2] NVARCHAR(MAX) NULL,
    [IBAN3] NVARCHAR(MAX) NULL,
    [IBAN4] NVARCHAR(MAX) NULL,
    [IBAN5] NVARCHAR(MAX) NULL,
    [Kontonummer] NVARCHAR(MAX) NULL,
    [Kontonummer2] NVARCHAR(MAX) NULL,
    [Kontonummer3] NVARCHAR(MAX) NULL,
    [Kontonummer4] NVARCHAR(MAX) NULL,
    [Kontonummer5] NVARCHAR(MAX) NULL,
    [Land] NVARCHAR(MAX) NULL,
    [Nachname] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [Nummer2] NVARCHAR(MAX) NULL,
    [Ort] NVARCHAR(MAX) NULL,
    [PLZ] NVARCHAR(MAX) NULL,
    [Steuernummer] NVARCHAR(MAX) NULL,
    [Straße] NVARCHAR(MAX) NULL,
    [Titel] NVARCHAR(MAX) NULL,
    [UmsatzsteuerId] NVARCHAR(MAX) NULL,
    [Vorname] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_Aktivitaeten] (
    [AdresseDebNr] NVARCHAR(MAX) NULL,
    [AdresseKredNr] NVARCHAR(MAX) NULL,
    [AdressenName1] NVARCHAR(MAX) NULL,
    [AdressenvName1] NVARCHAR(MAX) NULL,
    [AdressNr] NVARCHAR(MAX) NULL,
    [AktivitaetStatus] NVARCHAR(MAX) NULL,
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Einheittext] NVARCHAR(MAX) NULL,
    [ErstelltAm] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit3] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit4] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit5] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit6] NVARCHAR(MAX) NULL,
    [FirmaOrganisationseinheit7] NVARCHAR(MAX) NULL,
    [KreisBezeichnung] NVARCHAR(MAX) NULL,
    [KreisNr] NVARCHAR(MAX) NULL,
    [MandantBezeichnung] NVARCHAR(MAX) NULL,
    [MandantNr] NVARCHAR(MAX) NULL,
    [MietEigAdressenName] NVARCHAR(MAX) NULL,
    [MietEigAdressenvName] NVARCHAR(MAX) NULL,
    [MietEigNr] NVARCHAR(MAX) NULL,
    [Nummer] NVARCHAR(MAX) NULL,
    [ObjektBezeichnung] NVARCHAR(MAX) NULL,
    [ObjektNR] NVARCHAR(MAX) NULL
);
GO

CREATE TABLE [dbo].[valreza_Aktivitaetstitel] (
    [Beschriftung] NVARCHAR(MAX) NULL,
    [Anzahl] NVARCHAR(MAX) NULL
);
GO
