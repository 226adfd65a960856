using valreza.AF.Presentation;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Base;

/// <summary>
/// Gesamtes LayoutControl, umkapselt alle Controls, incl. Behandlung der Internen Layouts fuer Validierung
/// </summary>
public interface ICompletionLayout : IDisposable, IUserControl, IControl
{
    /// <summary>
    /// Erstellt ein LayoutContainer mit den konfigurierten ControlTemplates
    /// </summary>
    /// <param name="currentProfile"></param>
    /// <param name="doctype"></param>
    /// <returns></returns>
    ConfiguredLayoutContainer CreateConfiguredLayoutContainer(Profile currentProfile, Doctype doctype);

    /// <summary>
    /// Erstellt Controls/Layout anhand der verfuegar (nicht gefilterten) Stamm-Felder
    /// </summary>
    /// <param name="profile"></param>
    void AddBasicControls(Profile profile);

    /// <summary>
    /// Erstellt die Field/LineItem - Controls
    /// </summary>
    /// <param name="doctype"></param>
    /// <param name="fields"></param>
    /// <param name="tables"></param>
    /// <param name="existingControls"></param>
    /// <param name="profile"></param>
    /// <param name="service"></param>
    void CreateFieldAndLineItemControls(Doctype doctype, List<Field> fields, List<LineItemTable> tables,
        ICollection<ICompletionControl> existingControls, Profile profile, ICompletionService service);

    /// <summary>
    /// Setzt den initialen Focus
    /// </summary>
    void FocusFirstControl();

    /// <summary>
    /// Reset aller Controls
    /// </summary>
    void Reset();

    /// <summary>
    /// Fuegt alle von der DB geladenen Controls dem Layout hinzu
    /// </summary>
    /// <param name="doctype"></param>
    void AddAssignedControls(Doctype doctype);

    /// <summary>
    /// zeigt/versteckt die SenderControls
    /// </summary>
    /// <param name="visible"></param>
    void ShowSenderControl(bool visible);

    /// <summary>
    /// die allgemeine Formeigenschaft: Visible
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// zeigt/versteckt die ClientControls
    /// </summary>
    /// <param name="visible"></param>
    void ShowClientControl(bool visible);

    /// <summary>
    /// zeigt/versteckt die FieldLineItemControls
    /// </summary>
    /// <param name="visible"></param>
    void ShowFieldAndLineItemControls(bool visible);

    /// <summary>
    /// wird beim Showen/Hiden des gesamten TabPage-Controls aufgerufen
    /// </summary>
    /// <param name="visible"></param>
    void ShowContent(bool visible);

    /// <summary>
    /// Pairs with ResumeLayout; calls are expected to be balanced so layout changes made between
    /// them are applied once at the end.
    /// </summary>
    void SuspendLayout();

    /// <summary>
    /// Resumes layout after SuspendLayout; calling it without a matching suspend leaves the layout
    /// state unbalanced.
    /// </summary>
    void ResumeLayout();

    /// <summary>
    /// Shows or hides the control that holds the document input type, alongside the sender, client
    /// and field controls.
    /// </summary>
    void ShowDocumentInputTypeControl(bool visible);

    /// <summary>
    /// Speichert den Zeitpunkt des ersten Process-KeyDowns im Form für den AutoLogout Mechanismus
    /// wenn das Form fokussiert ist. 
    /// Falls nicht, wird der Zeitpunkt so gesetzt, sobald Focus gesetzt wird (LostFocus-Event).
    /// </summary>
    void SetProcessIfNotFoused();

    /// <summary>
    /// Point in time the layout was loaded; it can serve as the reference for the auto-logout
    /// timing set by SetProcessIfNotFoused.
    /// </summary>
    DateTime LoadTime { get; }

    /// <summary>
    /// Document data just loaded. Related for example to Signaturit
    /// </summary>
    void OnDocumentDataLoaded();

    /// <summary>
    /// Document finally loaded. Related for example to Signaturit
    /// </summary>
    void OnDocumentFinallyLoaded();

    /// <summary>
    /// Before opening the document and loading its data
    /// </summary>
    void PreLoadingDocument();
}
