/*
 * Builds the old-to-new type-name tables for serialization version 300 and runs the update with
 * them. RunUpdate builds two hard-coded tables, gives both to a new SerializationUpdater together
 * with the caller's database connection, and then starts the update. The first table maps each old
 * assembly-qualified name to a new name string. The second maps old name strings directly to Type
 * objects that are resolved at compile time. The class has no fields, so each call rebuilds both
 * tables from scratch. Many entries cover closed generic collection types, because such a name
 * contains its argument types' full names.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace valreza.SerializationUpdater.Versions {
    /// <summary>
    /// Updater class for SERIALIZATION_VERSION 300 (NET 4.8 migration).
    /// </summary>
    public class Updater_300 {
        /// <summary>
        /// Runs the serialization update with the provided type mapping.
        /// </summary>
        /// <param name="connection">An open database connection.</param>
        public void RunUpdate(IDbConnection connection) {
            // Both tables are fully built before any updater exists. If a key were ever added
            // twice, Dictionary.Add would throw ArgumentException here, before this method passes
            // the connection to anything.
            Dictionary<string, string> typeMapping = BuildTypeMapping();
            // This second table is kept separate because its values are ready Type objects rather
            // than name strings. Several of its keys differ from first-table keys only in the
            // outer mscorlib version or form, so the two tables can both hold names for the same
            // type.
            Dictionary<string, Type> typeMappingForTypes = BuildTypeMappingForTypes();

            // A new SerializationUpdater is created on each run, and no reference to it is kept
            // after RunUpdate returns.
            SerializationUpdater updater = new SerializationUpdater();
            // Initialize receives the connection and both tables before UpdateSerialization is
            // called, and the code keeps that order. RunUpdate passes the connection on as given
            // and never opens, closes or disposes it. The caller therefore owns it and must keep
            // it usable until this method returns.
            updater.Initialize(connection, typeMapping, typeMappingForTypes);
            // UpdateSerialization takes no arguments, so it can only work from what Initialize was
            // given. Any exception it throws passes straight out of RunUpdate, because nothing
            // here catches it.
            updater.UpdateSerialization();
        }

        /// <summary>
        /// Returns the type mapping dictionary (old type name -> new type name).
        /// </summary>
        public Dictionary<string, string> BuildTypeMapping() {
            // Each key has the form namespace-qualified type name, assembly simple name, Version,
            // Culture and PublicKeyToken, all separated by commas. Lookups with the default string
            // comparer need an exact, case-sensitive match. A stored name that differs by one
            // character, in casing or in version will therefore not be found. Most entries change
            // the assembly as well as the namespace, and the token changes with it. For example,
            // Fingerprint moves from assembly valreza.Learning to valreza.Learning.Domain, which
            // has a different token.
            Dictionary<string, string> typeMapping = new Dictionary<string, string>();

            // Fingerprint: valreza.Learning → valreza.Learning.Domain.Entities.Recognition.Fingerprint
            typeMapping.Add("valreza.Learning.Fingerprints.Fingerprint, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.Recognition.Fingerprint, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // RegionKeywordCombination: valreza.Learning → valreza.CaptureThis.Common.Recognition
            typeMapping.Add("valreza.Learning.Fingerprints.RegionKeywordCombination, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureThis.Common.Recognition.RegionKeywordCombination, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // The whole generic name is one key. The plain RegionKeywordCombination entry on the
            // line before can never match this string, even though it names the same element. So
            // every generic form in which a moved type appears needs its own entry, with the inner
            // bracketed name rewritten in the value.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Learning.Fingerprints.RegionKeywordCombination, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.CaptureThis.Common.Recognition.RegionKeywordCombination, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // OcrItem: valreza.Recognition → valreza.AF.Common.PageOcr
            typeMapping.Add("valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85", "valreza.AF.Common.PageOcr.OcrItem, valreza.AF.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0737e69676f512a1");
            // This is the list-of-OcrItem form. The outer mscorlib part stays unchanged while the
            // inner element moves to valreza.AF.Common.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.AF.Common.PageOcr.OcrItem, valreza.AF.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0737e69676f512a1]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // CiType: valreza.Learning → valreza.Learning.Domain.ValueObjects.CI
            typeMapping.Add("valreza.Learning.CI.CiType, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.ValueObjects.CI.CiType, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // CompletionAndTrainingSetting*: valreza.Learning.TestsetManagement → valreza.Learning.Domain.Entities.QA
            typeMapping.Add("valreza.Learning.TestsetManagement.CompletionAndTrainingSettingContainer, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.QA.CompletionAndTrainingSettingContainer, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // Only the second generic argument changes here. The System.Int32 argument and the
            // outer mscorlib part are copied unchanged into the value, so the replacement differs
            // from the key only inside the second pair of brackets.
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.TestsetManagement.CompletionAndTrainingSetting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.Entities.QA.CompletionAndTrainingSetting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // The KeyValuePair`2 name with the same two arguments is a different string from the
            // Dictionary`2 name above. It therefore gets its own entry, so that pair-typed names
            // move to valreza.Learning.Domain as well.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.TestsetManagement.CompletionAndTrainingSetting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.Entities.QA.CompletionAndTrainingSetting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the bare element type, listed after its container forms. Insertion order
            // does not affect dictionary lookups, so entries can sit in any order without changing
            // which name is matched.
            typeMapping.Add("valreza.Learning.TestsetManagement.CompletionAndTrainingSetting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.QA.CompletionAndTrainingSetting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // Setting: valreza.Learning.TestsetManagement → valreza.Learning.Domain.Entities.QA
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[valreza.Recognition.RecognitionSource, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85],[valreza.Learning.TestsetManagement.Setting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.Dictionary`2[[valreza.CaptureThis.Common.Recognition.RecognitionSource, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken= ae28050ba64f53ed],[valreza.Learning.Domain.Entities.QA.Setting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // In this pair type both generic arguments move, to different assemblies.
            // RecognitionSource goes to valreza.CaptureThis.Common and Setting goes to
            // valreza.Learning.Domain, so the value rewrites both bracketed parts.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[valreza.Recognition.RecognitionSource, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85],[valreza.Learning.TestsetManagement.Setting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.KeyValuePair`2[[valreza.CaptureThis.Common.Recognition.RecognitionSource, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken= ae28050ba64f53ed],[valreza.Learning.Domain.Entities.QA.Setting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the plain Setting type, matching the value argument used in the Dictionary
            // and KeyValuePair entries just above.
            typeMapping.Add("valreza.Learning.TestsetManagement.Setting, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.QA.Setting, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // DarkStatus: valreza.Learning.TestsetManagement → valreza.CaptureThis.Common.Recognition
            typeMapping.Add("valreza.Learning.TestsetManagement.DarkStatus, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureThis.Common.Recognition.DarkStatus, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // The comparer itself stays in mscorlib, but its name carries RecognitionSource as its
            // generic argument. When the enum moves, this comparer's name changes too and needs
            // its own entry. The target token here is the same one the plain RecognitionSource
            // entry below uses.
            typeMapping.Add("System.Collections.Generic.EnumEqualityComparer`1[[valreza.Recognition.RecognitionSource, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.EnumEqualityComparer`1[[valreza.CaptureThis.Common.Recognition.RecognitionSource, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // RecognitionSource: valreza.Recognition → valreza.CaptureThis.Common.Recognition
            typeMapping.Add("valreza.Recognition.RecognitionSource, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85", "valreza.CaptureThis.Common.Recognition.RecognitionSource, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // OcrNormalizationBase: valreza.Learning.CI → valreza.Learning.Domain.ValueObjects.CI
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Learning.CI.OcrNormalizationBase, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.Learning.Domain.ValueObjects.CI.OcrNormalizationBase, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the bare OcrNormalizationBase. Its List`1 form on the line before maps the
            // element to this same target, so list and element resolve alike.
            typeMapping.Add("valreza.Learning.CI.OcrNormalizationBase, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.ValueObjects.CI.OcrNormalizationBase, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // FormatData, LineItemFormat: valreza.Learning.LineItems → valreza.Learning.Domain.Entities.Recognition.LineItems
            typeMapping.Add("valreza.Learning.LineItems.FormatData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.Recognition.LineItems.FormatData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // The list of LineItemFormat and the bare LineItemFormat on the next line both point
            // at valreza.Learning.Domain.Entities.Recognition.LineItems, so a list and its items
            // resolve to the same new type.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Learning.LineItems.LineItemFormat, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemFormat, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the bare LineItemFormat entry that pairs with the List`1 form above.
            typeMapping.Add("valreza.Learning.LineItems.LineItemFormat, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemFormat, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // Profile: valreza.Learning.Profiles → valreza.Learning.Domain.Entities.Profiles
            typeMapping.Add("valreza.Learning.Profiles.Profile, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.Entities.Profiles.Profile, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // GlobalQsConfig: valreza.QualityAssurance → valreza.Learning.Domain.ValueObjects.Profiles
            typeMapping.Add("valreza.QualityAssurance.GlobalQsConfig, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.Learning.Domain.ValueObjects.Profiles.GlobalQsConfig, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // DoctypeIdentifier goes to valreza.CaptureThis.Common, not valreza.Learning.Domain
            // like the other Profiles types. The value here agrees with the bare DoctypeIdentifier
            // entry further down, so the dictionary and its values resolve to the same type.
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Profiles.DoctypeIdentifier, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.CaptureThis.Common.Profiles.DoctypeIdentifier, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // SupplierConfiguration leaves the Profiles namespace of valreza.Learning and lands in
            // ValueObjects.Profiles of valreza.Learning.Domain. This is a different sub-namespace
            // from Profile, which goes to Entities.Profiles.
            typeMapping.Add("valreza.Learning.Profiles.SupplierConfiguration, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.ValueObjects.Profiles.SupplierConfiguration, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // SecurityStage, DarkProcessingData → valreza.CaptureThis.Common.Profiles
            typeMapping.Add("valreza.Learning.Profiles.SecurityStage, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureThis.Common.Profiles.SecurityStage, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // DarkProcessingData, like SecurityStage on the line before, goes to
            // valreza.CaptureThis.Common.Profiles rather than to valreza.Learning.Domain.
            typeMapping.Add("valreza.Learning.Profiles.DarkProcessingData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureThis.Common.Profiles.DarkProcessingData, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // Here the element type is renamed as well as moved: Config from
            // valreza.LineItemQs.Configuration becomes LineItemConfig. The next line maps another
            // type named Config, from a different namespace, to HeaderConfig. The two old keys
            // differ only by namespace, so both fit in one table, and the new names tell them
            // apart.
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.LineItemQs.Configuration.Config, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.ValueObjects.Profiles.LineItemConfig, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the second Config, from valreza.QualityAssurance.Header. It becomes
            // HeaderConfig in the same target namespace that receives LineItemConfig.
            typeMapping.Add("valreza.QualityAssurance.Header.Config, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.Learning.Domain.ValueObjects.Profiles.HeaderConfig, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // This is the pair form of the Dictionary<int, DoctypeIdentifier> entry above, with
            // the same target assembly for the value argument.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Profiles.DoctypeIdentifier, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.CaptureThis.Common.Profiles.DoctypeIdentifier, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the pair form of the string-to-Config dictionary, using the same rename to
            // LineItemConfig, so pair names and dictionary names stay consistent.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.LineItemQs.Configuration.Config, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.ValueObjects.Profiles.LineItemConfig, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the list of ColumnFieldRelation from valreza.QualityAssurance.Header. Its
            // bare element entry appears a few lines below with the same target in
            // valreza.CaptureThis.Common.Profiles.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.QualityAssurance.Header.ColumnFieldRelation, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.CaptureThis.Common.Profiles.ColumnFieldRelation, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // DoctypeIdentifier: valreza.Learning.Profiles → valreza.CaptureThis.Common.Profiles
            typeMapping.Add("valreza.Learning.Profiles.DoctypeIdentifier, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureThis.Common.Profiles.DoctypeIdentifier, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // LineItem/Config: valreza.LineItemQs.Configuration → valreza.Learning.Domain.ValueObjects.Profiles
            typeMapping.Add("valreza.LineItemQs.Configuration.Config, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.Learning.Domain.ValueObjects.Profiles.LineItemConfig, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // This is the list of Column. The bare Column entry follows under the next heading and
            // points at the same valreza.CaptureThis.Common.Profiles type.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.LineItemQs.Configuration.Column, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.CaptureThis.Common.Profiles.Column, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This entry sits under the LineItem/Config heading, but its key is in the Header
            // namespace. The headings do not group or filter anything; every line is a separate
            // key.
            typeMapping.Add("valreza.QualityAssurance.Header.ColumnFieldRelation, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.CaptureThis.Common.Profiles.ColumnFieldRelation, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // Column, Fieldtype: valreza.LineItemQs.Configuration → valreza.CaptureThis.Common.Profiles
            typeMapping.Add("valreza.LineItemQs.Configuration.Column, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.CaptureThis.Common.Profiles.Column, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // Fieldtype, with a lower-case t, is a different key from FieldType in
            // valreza.ClientBase below. Ordinal comparison keeps the two apart.
            typeMapping.Add("valreza.LineItemQs.Configuration.Fieldtype, valreza.QualityAssurance, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e76102e9ef9234d6", "valreza.CaptureThis.Common.Profiles.Fieldtype, valreza.CaptureThis.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ae28050ba64f53ed");
            // OCR Plugin: valreza.Recognition.PageOcr → valreza.AF.Common.PageOcr.Nuance
            typeMapping.Add("valreza.Recognition.PageOcr.NuanceOcrPlugin, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85", "valreza.AF.Common.PageOcr.Nuance.NuanceOcrPlugin, valreza.AF.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0737e69676f512a1");
            // FieldType: valreza.Recognition → valreza.AF.Common.Recognition
            typeMapping.Add("valreza.Recognition.FieldType, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85", "valreza.AF.Common.Recognition.FieldType, valreza.AF.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0737e69676f512a1");
            // TrainedLineItem*: valreza.Learning.LineItems → valreza.Learning.Domain.ValueObjects.Recognition.LineItems
            typeMapping.Add("valreza.Learning.LineItems.TrainedLineItemData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.ValueObjects.Recognition.LineItems.TrainedLineItemData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // TrainedLineItemCellData appears in four forms: a Dictionary with Int32 keys, a List,
            // a KeyValuePair and the bare type. Each is a separate string, so a stored pair name,
            // for example, is matched only by the KeyValuePair entry and never by the bare-type
            // entry.
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.LineItems.TrainedLineItemCellData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.ValueObjects.Recognition.LineItems.TrainedLineItemCellData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the List form of TrainedLineItemCellData, with the same element target as
            // the dictionary entry above.
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Learning.LineItems.TrainedLineItemCellData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.List`1[[valreza.Learning.Domain.ValueObjects.Recognition.LineItems.TrainedLineItemCellData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the pair form. Its Int32 argument keeps its mscorlib name, and only the
            // second bracketed part is rewritten.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.LineItems.TrainedLineItemCellData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.Domain.ValueObjects.Recognition.LineItems.TrainedLineItemCellData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            // This is the bare TrainedLineItemCellData, which closes the group of four forms.
            typeMapping.Add("valreza.Learning.LineItems.TrainedLineItemCellData, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.Learning.Domain.ValueObjects.Recognition.LineItems.TrainedLineItemCellData, valreza.Learning.Domain, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c6510bab59cb47d6");
            // Normalization providers and Format providers: valreza.Learning.CI → valreza.CaptureIntelligence.Services
            typeMapping.Add("valreza.Learning.CI.Formats.FormatProviderBase, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.FormatProvider.FormatProviderBase, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");
            // The format providers move into a further target assembly,
            // valreza.CaptureIntelligence.Services, and gain a FormatProvider sub-namespace. They
            // use the same target token as the FormatProviderBase entry above.
            typeMapping.Add("valreza.Learning.CI.Formats.DateTimeFormatProvider, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.FormatProvider.DateTimeFormatProvider, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");
            // AmountFormatProvider follows the same move as DateTimeFormatProvider, into the
            // FormatProvider namespace of valreza.CaptureIntelligence.Services.
            typeMapping.Add("valreza.Learning.CI.Formats.AmountFormatProvider, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.FormatProvider.AmountFormatProvider, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");
            // The normalization providers gain two namespace levels,
            // OcrNormalizations.NormalizationProvider, inside
            // valreza.CaptureIntelligence.Services.
            typeMapping.Add("valreza.Learning.CI.OcrNormalizations.SimpleDateNormalizationProvider, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleDateNormalizationProvider, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");
            // CustomNormalizationProvider gets the same namespace change as
            // SimpleDateNormalizationProvider.
            typeMapping.Add("valreza.Learning.CI.OcrNormalizations.CustomNormalizationProvider, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.CustomNormalizationProvider, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");
            // SimpleAmountNormalizationProvider is the last of the three normalization providers,
            // with the same target namespace and token.
            typeMapping.Add("valreza.Learning.CI.OcrNormalizations.SimpleAmountNormalizationProvider, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", "valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleAmountNormalizationProvider, valreza.CaptureIntelligence.Services, Version=1.0.0.0, Culture=neutral, PublicKeyToken=c03175bfe8cbdae7");

            // A new dictionary is returned on every call, so a caller that changes it does not
            // affect later calls to this method.
            return typeMapping;
        }

        /// <summary>
        /// Returns the type mapping from old type names to the new types.
        /// </summary>
        public Dictionary<string, Type> BuildTypeMappingForTypes() {
            // The values are Type objects obtained with typeof. Every target must therefore be
            // referenced by this project when it is built, and a renamed or missing target type
            // stops the build rather than failing during the update.
            Dictionary<string, Type> typeMapping = new Dictionary<string, Type>();

            // The valreza.Classification keys carry PublicKeyToken=null, so they match names from
            // an assembly without a strong name. This V2 fingerprint goes to
            // valreza.Learning.Domain.Entities.Fingerprints, while the other Classification types
            // here go to valreza.CaptureThis.Common.Fingerprints.
            typeMapping.Add("valreza.Classification.V2.DmsVectorFingerprintV2, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.Learning.Domain.Entities.Fingerprints.DmsVectorFingerprintV2));
            // The non-V2 DmsVectorFingerprint goes to valreza.CaptureThis.Common.Fingerprints, a
            // different target from its V2 counterpart above.
            typeMapping.Add("valreza.Classification.DmsVectorFingerprint, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.DmsVectorFingerprint));
            // LineGroup and the following group types all go to the same
            // valreza.CaptureThis.Common.Fingerprints namespace.
            typeMapping.Add("valreza.Classification.LineGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.LineGroup));
            typeMapping.Add("valreza.Classification.ColoumnGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.ColoumnGroup));
            // The original and V2 matching-result types stay separate types after the move, each
            // with its own key and its own target.
            typeMapping.Add("valreza.Classification.DmsMatchingResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.DmsMatchingResult));
            typeMapping.Add("valreza.Classification.V2.DmsMatchingResultV2, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.DmsMatchingResultV2));
            // The parameter types follow the same scheme: the original and V2 forms each map to
            // their own type in valreza.CaptureThis.Common.Fingerprints.
            typeMapping.Add("valreza.Classification.DmsParameters, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.DmsParameters));
            typeMapping.Add("valreza.Classification.V2.DmsParametersV2, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.DmsParametersV2));
            // Vector and VectorResult are the element types that the nested dictionary and pair
            // entries below are built from.
            typeMapping.Add("valreza.Classification.Vector, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.Vector));
            typeMapping.Add("valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(valreza.CaptureThis.Common.Fingerprints.VectorResult));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification. .LineGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.LineGroup>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification. .ColoumnGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.ColoumnGroup>));
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(Dictionary<string, Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification.LineGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.LineGroup>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification.ColoumnGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.ColoumnGroup>));
            // The key and the value name the same type, so the entry changes nothing about
            // Rectangle. It only supplies a ready Type for that exact name string.
            typeMapping.Add("System.Drawing.Rectangle, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Rectangle));
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(KeyValuePair<string, Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>>));
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]]", typeof(List<valreza.AF.Common.PageOcr.OcrItem>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Recognition.OcrItem, valreza.ClientBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=4a4c603b5c0a0e85]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.AF.Common.PageOcr.OcrItem>));
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(KeyValuePair<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>));
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(Dictionary<string, Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification.LineGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.LineGroup>));
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(KeyValuePair<string, Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>>));
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(Dictionary<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>));
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Classification.VectorResult, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(KeyValuePair<string, valreza.CaptureThis.Common.Fingerprints.VectorResult>));
            typeMapping.Add("System.Collections.Generic.List`1[[valreza.Classification.ColoumnGroup, valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(List<valreza.CaptureThis.Common.Fingerprints.ColoumnGroup>));
            // Workflow types move from valreza.Learning to CaptureThis.Common.Profiles.
            typeMapping.Add("valreza.Learning.WorkflowManagement.WorkflowConfig, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", typeof(valreza.CaptureThis.Common.Profiles.WorkflowConfig));
            // StationSettings follows WorkflowConfig into valreza.CaptureThis.Common.Profiles. The
            // two lines after it cover the dictionary and pair types that carry it as their value
            // argument.
            typeMapping.Add("valreza.Learning.WorkflowManagement.StationSettings, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af", typeof(valreza.CaptureThis.Common.Profiles.StationSettings));
            typeMapping.Add("System.Collections.Generic.Dictionary`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.WorkflowManagement.StationSettings, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(Dictionary<string, valreza.CaptureThis.Common.Profiles.StationSettings>));
            // This is the pair form of the dictionary above, mapped to the matching KeyValuePair
            // built with typeof.
            typeMapping.Add("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[valreza.Learning.WorkflowManagement.StationSettings, valreza.Learning, Version=1.0.0.0, Culture=neutral, PublicKeyToken=e94ddce867e8a9af]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(KeyValuePair<string, valreza.CaptureThis.Common.Profiles.StationSettings>));

            // A new table is returned on every call, and RunUpdate hands it to the updater without
            // changing it.
            return typeMapping;
        }
    }
}
