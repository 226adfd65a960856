/*
 * Collects one VAT ID in a small dialog and closes with OK only when the entry is empty or the
 * globalization service derives a country code from it. The caller may preset VatId before showing
 * the dialog. The Load handler copies VatId into the text box, TextChanged copies every edit back,
 * and the OK handler checks that property, so the caller reads the result from VatId after the
 * dialog returns.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using DevExpress.XtraEditors;
using Ninject;

namespace Torderel.Erfassung;

/// <summary>
///   Dialog für die Eingabe einer Umsatzsteuer-ID
/// </summary>
public class frmChooseVatId : valreza.CaptureThis.Common.Presentation.FormBaseWithServices
{
    private valreza.Workflow.Core.DocumentContainer _documentContainer;
    private bool _noEvent;

    public frmChooseVatId()
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
    }

    public string VatId { get; set; }

    public System.Windows.Forms.DataGridViewRow Row { get; set; }

    /// <summary>
    /// Keeps the document container given by the caller.
    /// </summary>
    public void Initialize(valreza.Workflow.Core.DocumentContainer documentContainer)
    {
        _noEvent = true;
        _documentContainer = documentContainer;
        _noEvent = false;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            var globService = IoC_Kernel.Kernel.Instance.Get<IGlobalizationService>();

            // An empty entry is accepted as it is, so the user can close the dialog without giving
            // an ID.
            if (string.IsNullOrEmpty(VatId))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
                return;
            }

            var countryCode = globService.GetISOCodeFromVAT(VatId, 2);

            // The exception is caught below and only shown in an error box, so an ID without a
            // derivable country code leaves the dialog open with its text intact.
            if (string.IsNullOrEmpty(countryCode))
            {
                throw new Exception("Für die eingegebende Umsatzsteuer-Id wurde kein Ländercode ermittelt");
            }

            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        catch (Exception ex)
        {
            MessageBoxAdapter.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }

    private void txtVatId_TextChanged(object sender, EventArgs e)
    {
        VatId = txtVatId.Text;
    }

    private void txtVatId_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        // Enter moves focus forward in tab order, without wrapping, from the text box (TabIndex 0)
        // to the OK button (TabIndex 1).
        if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Return)
        {
            SelectNextControl(txtVatId, true, true, false, false);
        }
    }

    private void frmChooseVatId_Load(object sender, EventArgs e)
    {
        txtVatId.Text = VatId;
    }

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    private SimpleButton btnOK;
    private System.Windows.Forms.TextBox txtVatId;

    /// <summary>
    ///   Erforderliche Methode für die Designerunterstützung.
    ///   Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChooseVatId));
        btnOK = new SimpleButton();
        txtVatId = new System.Windows.Forms.TextBox();
        SuspendLayout();
        // 
        // btnOK
        // 
        btnOK.Location = new System.Drawing.Point(156, 10);
        btnOK.Name = "btnOK";
        btnOK.Size = new System.Drawing.Size(87, 23);
        btnOK.TabIndex = 1;
        btnOK.Text = "Bestätigen";
        btnOK.Click += new EventHandler(btnOK_Click);
        // 
        // txtVatId
        // 
        txtVatId.Location = new System.Drawing.Point(12, 12);
        txtVatId.Name = "txtVatId";
        txtVatId.Size = new System.Drawing.Size(138, 20);
        txtVatId.TabIndex = 0;
        txtVatId.TextChanged += new EventHandler(txtVatId_TextChanged);
        txtVatId.KeyDown += new System.Windows.Forms.KeyEventHandler(txtVatId_KeyDown);
        // 
        // frmChooseVatId
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(253, 54);
        Controls.Add(txtVatId);
        Controls.Add(btnOK);
        Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "frmChooseVatId";
        Text = "Umsatzsteuer ID eingeben";
        Load += new EventHandler(frmChooseVatId_Load);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
