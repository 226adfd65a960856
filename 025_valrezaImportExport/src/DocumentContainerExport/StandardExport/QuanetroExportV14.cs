/*
 * Defines CSV export variants for accountants that differ only in the configuration files they
 * hand to StandardCSVExportBase. Each class carries a Programmability attribute with its display
 * label and overrides GetConfigFiles to return a new list of relative paths under
 * ExportConfigurationFiles. All other export behaviour comes from the base class and the
 * IPreExportFileProcessing contract. The Quanetro V14 variant lists three files, while every
 * Standard variant lists five in one fixed order, with its version as a suffix in each file name.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    #region Quanetro

    /// <summary>
    /// QUANETRO CSV Export für Buchhalter (V14) - Standardaktivität+Aktivitätsebene
    /// </summary>
    [Programmability("QUANETRO CSV Export für Buchhalter (V14) - Standardaktivität+Aktivitätsebene ", 999999)]
    public class QuanetroCSVExportV14 : StandardCSVExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Supplies the configuration files for the Quanetro variant; being a protected override,
        /// it is reached through the base class rather than called from outside.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Only three entries are returned, Buchungsdaten, Positionsdaten and
            // Lieferscheindaten, each with the V14 suffix, and there is no Kopfdaten or
            // Auftragsbestaetigungsdaten file as in the Standard variants below. A new list is
            // built on every call, so a caller that edits it changes nothing here.
            return new List<string>()
            {
                @"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV14.csv",
                @"ExportConfigurationFiles\QuanetroExport_PositionsdatenV14.csv",
                @"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV14.csv"
            };
        }
    }

    #endregion

    #region Buchhalter

    /// <summary>
    /// Standard CSV Export für Buchhalter (V23)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V23)", 999999)]
    public class StandardCSVExportV23 : StandardCSVExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Returns the five V23 configuration files; the same override shape repeats in every
        /// Standard variant in this region, so adding a version means a new class with its own
        /// attribute label and five paths.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Paths are relative and use backslashes, kept literal by the verbatim @ strings. The
            // order Kopfdaten, Buchungsdaten, Positionsdaten, Lieferscheindaten,
            // Auftragsbestaetigungsdaten is the same in every Standard variant.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV23.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV23.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV23.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV23.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV23.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V23.1)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V23.1)", 999999)]
    public class StandardCSVExportV23_1 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // For the dotted version V23.1 the file names carry V23_1, the dot in the attribute
            // label becoming an underscore; V26.1 and V27.1 follow the same pattern.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV23_1.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV23_1.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV23_1.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV23_1.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV23_1.csv" };
        }
    }

    /// <summary>
    /// Unlike its neighbours this variant has only the attribute and no summary comment; the label
    /// and the file suffixes below must still agree on V24.
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V24)", 999999)]
    public class StandardCSVExportV24 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Same five files as V23 with the suffix V24; the paths are plain strings, so the
            // compiler cannot check that a suffix matches the attribute label.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV24.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV24.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV24.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV24.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV24.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V25)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V25)", 999999)]
    public class StandardCSVExportV25 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Each V25 entry differs from its V24 counterpart only in the suffix.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV25.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV25.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV25.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV25.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV25.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V26)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V26)", 999999)]
    public class StandardCSVExportV26 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV26.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV26.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V26.1)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V26.1)", 999999)]
    public class StandardCSVExportV26_1 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Uses the V26_1 suffix, matching the V26.1 label.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV26_1.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26_1.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV26_1.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26_1.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26_1.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V27)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V27)", 999999)]
    public class StandardCSVExportV27 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV27.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV27.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV27.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV27.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV27.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V27.1) - In Entwicklung
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V27.1) - In Entwicklung", 999999)]
    public class StandardCSVExportV27_1 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // The label carries "In Entwicklung", yet the attribute arguments otherwise match the
            // other variants, including the 999999 value; the files use the V27_1 suffix.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV27_1.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV27_1.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV27_1.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV27_1.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV27_1.csv" };
        }
    }

    /// <summary>
    /// Standard CSV Export für Buchhalter (V28)
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V28)", 999999)]
    public class StandardCSVExportV28 : StandardCSVExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // V28 is the last variant here; its five paths follow the same order and suffix rule
            // as the others.
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_KopfdatenV28.csv", @"ExportConfigurationFiles\StandardExport_BuchungsdatenV28.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV28.csv", @"ExportConfigurationFiles\StandardExport_LieferscheindatenV28.csv", @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV28.csv" };
        }
    }

    #endregion
}
