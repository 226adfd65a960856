/*
 * Provides a WinForms panel that moves the database's stored IP address to a new one once a
 * license key has been entered and checked. A click validates the typed address and opens a
 * license activation dialog, whose KeyObject event copies the entered keys into fields. It then
 * validates those keys locally, requires an active "Demo" feature and refuses a key that is
 * already stored. When every check passes it records an IPChange feature, replaces the stored
 * address list with the typed address, refreshes the list box and ends the process.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Licensing;
using Ninject;

namespace valreza.Licensing.Presentation
{
    public class LicensingIpMovingControl : ControlBase
    {
        /// <summary>
        /// Resolved in the constructor only at run time; when the control is hosted in the designer
        /// it stays null.
        /// </summary>
        private readonly valreza.Learning.Core.IServices.Licensing.IDbIdentityService _ipService = null;

        private System.Windows.Forms.TextBox txtIP;
        private System.Windows.Forms.Button enterKeyAndMoveDatabaseButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox lstIps;
        /// <summary>
        /// activationKey and computerKey are filled by licenseFrm_KeyObject while the activation
        /// dialog is open, and the validator and duplicate check read them afterwards; if no event
        /// is raised they keep the previous click's values.
        /// </summary>
        private string activationKey = string.Empty;
        private string computerKey = "";
        private string computerId = "";

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public LicensingIpMovingControl()
        {
            InitializeComponent();

            // Skips the container lookup in the designer so the control can be drawn without the
            // IoC kernel.
            if (!DesignMode
                && !DebugTools.IsVisualStudio)
            {
                this._ipService = Kernel.Instance.Get<valreza.Learning.Core.IServices.Licensing.IDbIdentityService>();
            }
        }
        /// <summary>
        /// Static, so every instance of the control shares one logger.
        /// </summary>
        public static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(LicensingIpMovingControl));

        /// <summary>
        /// Runs the whole move: address check, key entry, local validation, feature and duplicate
        /// checks, then the stored writes; each early return re-enables the control but skips
        /// UpdateGui.
        /// </summary>
        private void enterKeyAndMoveDatabaseButton_Click(object sender, EventArgs e)
        {
            // Disables the whole control, button included, so a second click cannot start another
            // move while dialogs are open.
            Enabled = false;
            bool bIpChanged = false; //nur wenn IP gändert, Herunterfahren notwendig
            // A rejected address stops the move before any dialog opens or anything is stored.
            if (!this._ipService.IsIPAdress(this.txtIP.Text))
            {
                MessageBoxAdapter.Show("Bitte geben Sie eine gültige IP-Adresse ein.", "Fehler: IP Adresse", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Enabled = true;
                return;
            }
            
            LicenseActivationFrm licenseFrm = null;

            try
            {
                LicenseInitializationSettings settings = new LicenseInitializationSettings(3, "CaptureThis", 3, 8, "CaptureThis", "{PRODUCT-GUID-PLACEHOLDER}", "ENCRYPTION-KEY-PLACEHOLDER", "{PRODUCT-KEY-GUID-PLACEHOLDER}");

                licenseFrm = new LicenseActivationFrm(settings);
                // Subscribed before ShowDialog so the typed keys reach the fields before
                // ValidateLicense reads them; closing the dialog with anything but OK skips every
                // check and write.
                licenseFrm.KeyObject += new LicenseActivationFrm.KeyObjectEventHandler(licenseFrm_KeyObject);
                if (licenseFrm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    DateTime dtmLicenseExpireDate = DateTime.MinValue;

                    //empty result
                    LicenseResult result = QLM.LicenseResultFactory.CreateCaptureThisLicenseResult();
                    //local validator
                    QLM.LicenseValidator validator = LicenseValidatorFactory.CreateCaptureThisValidator(LicenseVersionEnum.CaptureThis_3_8) as QLM.LicenseValidator;
                    // Fills the empty result in place through ref, using the machine name and the
                    // captured keys.
                    validator.ValidateLicense(EnvironmentTools.MachineName, ref result, this.activationKey, this.computerKey);

                    // Aborts only when an error message is present and activation did not succeed;
                    // an error message together with a successful activation continues.
                    if (!string.IsNullOrEmpty(result.ErrorMessage) && !result.LicenseActivationSuccessfull)
                    {
                        //Keine Aktivierung oder abgelaufene Lizenz (nach manueller Kontrolle) -> Fehlermeldung
                        MessageBoxAdapter.Show(result.ErrorMessage, "Fehler bei der Aktivierung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Enabled = true;
                        return;
                    }

                    dtmLicenseExpireDate = validator.QlmLicense.ExpiryDate;
                    // The comparison uses the current culture's short-date text; on a match the
                    // expiry becomes now plus DaysLeft, so DaysLeft 30 gives a date 30 days from
                    // now.
                    if (dtmLicenseExpireDate.ToShortDateString() == "30.12.1899")
                        dtmLicenseExpireDate = DateTime.Now.AddDays(validator.QlmLicense.DaysLeft);

                    DateTime dtm = DateTime.Now;


                    //Get DataBaseID
                    valreza.Learning.Core.IServices.Licensing.ILicensingService _licensingService = Kernel.Instance.Get<valreza.Learning.Core.IServices.Licensing.ILicensingService>();
                    Guid dbID = _licensingService.GetOrCreateDataBaseID();

                    DateTime ValidFrom = DateTime.Now;
                    bool IPChange = false;

                    if (result != null && result.Features != null)
                    {
                        // Only an active feature keyed "Demo" sets IPChange; {Demo: active}
                        // continues, while {Demo: inactive} or no Demo entry leads to the
                        // rejection below.
                        foreach (System.Collections.Generic.KeyValuePair<string, Feature> feature in result.Features)
                        {
                            if (feature.Value.IsActive)
                            {
                                switch (feature.Key)
                                {
                                    case "Demo":
                                        IPChange = true;
                                        break;
                                }
                            }
                        }
                    }

                    if (!IPChange)
                    {
                        MessageBoxAdapter.Show("Der angegebene Schlüssel ist nicht zum Umziehen einer Datenbank gedacht.", "Falscher Lizenzschlüssel", MessageBoxButtons.OK,
                                               MessageBoxIcon.Error);
                        Enabled = true;
                        return;
                    }


                    //check existing license
                    foreach (FeatureData fd in _licensingService.GetAllFeatureData())
                    {
                        // Exact string comparison against every stored feature, so a key already
                        // stored for any feature, not only IPChange, is refused.
                        if (fd.ActivationKey == this.activationKey)
                        {
                            //Key already in database - abort
                            MessageBoxAdapter.Show("Sie haben diesen Lizenzschlüssel bereits aktiviert.", "Lizenzschlüssel bereits aktiviert",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            LicensingIpMovingControl._log.Debug("Lizenzschlüssel ist schon in der Datenbank.");
                            Enabled = true;
                            return;
                        }
                    }

                    if (result != null)
                        result.LicenseActivationSuccessfull = true;

                    if (result != null)
                    {
                        // The flag was just set to true, so whether anything is written rests on
                        // LicenseValid; when it is false the method ends without writes and
                        // without exiting.
                        if (result.LicenseActivationSuccessfull
                            && result.LicenseValid)
                        {
                            // The feature is stored before the addresses change.
                            FeatureData fd = new FeatureData(ValidFrom, DateTime.Now, "IPChange", true, dbID, this.activationKey);
                            _licensingService.AddFeature(fd);
                            
                            // The old list is removed and replaced by one holding just the typed
                            // address, so exactly one address is stored after the move.
                            _ipService.DeleteDataBaseID();

                            System.Collections.Generic.List<string> newIp = new System.Collections.Generic.List<string>();
                            newIp.Add(this.txtIP.Text);
                            _ipService.InsertDataBaseID(newIp);
                            // Set only after all three writes have returned, so an exception in
                            // any of them leaves the flag false and the process keeps running.
                            bIpChanged = true;
                        }
                    }
                }
                Enabled = true;
            }
            catch (Exception ex)
            {
                //Meldung für Benutzer
                MessageBoxAdapter.Show(
                    "Bei der Aktivierung des Lizenzschlüssels ist ein Fehler aufgetreten.\n\nMeldung: " + ex.Message,
                    "Fehler bei Aktivierung", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Enabled = true;
            }

            // Reached after success, after a dialog closed without OK, and after a caught
            // exception, so the list shows whatever the service holds at that point.
            UpdateGui();

            Enabled = true;

            if (bIpChanged)
            {
                MessageBoxAdapter.Show("IP wurde umgezogen. CaptureThis! wird jetzt geschlossen.");
                // Ends the whole process, not just this form, once the user confirms the message.
                System.Environment.Exit(0);
            }

        }

        private void UpdateGui()
        {
            // Clears the box and refills it from the service; a null list leaves the box empty.
            System.Collections.Generic.IList<string> ips = this._ipService.GetDataBaseID();
            this.lstIps.Items.Clear();
            if (ips != null)
            {
                foreach (string ip in ips)
                {
                    this.lstIps.Items.Add(ip);
                }
            }

        }

        /// <summary>
        /// Copies the event's keys into fields that the click handler reads after ShowDialog
        /// returns.
        /// </summary>
        private void licenseFrm_KeyObject(object sender, LicenseActivationFrm.KeyObjectEventArgs e)
        {
            this.activationKey = e.ActivationKey;
            this.computerKey = e.ComputerKey;
            this.computerId = e.ComputerID;
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; the base call runs
            // either way.
            if(disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtIP = new System.Windows.Forms.TextBox();
            this.enterKeyAndMoveDatabaseButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lstIps = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(99, 58);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(100, 20);
            this.txtIP.TabIndex = 2;
            // 
            // enterKeyAndMoveDatabaseButton
            // 
            this.enterKeyAndMoveDatabaseButton.Location = new System.Drawing.Point(48, 85);
            this.enterKeyAndMoveDatabaseButton.Name = "enterKeyAndMoveDatabaseButton";
            this.enterKeyAndMoveDatabaseButton.Size = new System.Drawing.Size(182, 23);
            this.enterKeyAndMoveDatabaseButton.TabIndex = 3;
            this.enterKeyAndMoveDatabaseButton.Text = "Key eingeben und umziehen";
            this.enterKeyAndMoveDatabaseButton.UseVisualStyleBackColor = true;
            this.enterKeyAndMoveDatabaseButton.Click += new System.EventHandler(this.enterKeyAndMoveDatabaseButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Umzugsadresse:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "IP-Adressen:";
            // 
            // lstIps
            // 
            this.lstIps.FormattingEnabled = true;
            this.lstIps.Location = new System.Drawing.Point(99, 8);
            this.lstIps.Name = "lstIps";
            this.lstIps.Size = new System.Drawing.Size(159, 43);
            this.lstIps.TabIndex = 6;
            // 
            // LicensingIpMovingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstIps);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.enterKeyAndMoveDatabaseButton);
            this.Controls.Add(this.txtIP);
            this.Name = "LicensingIpMovingControl";
            this.Size = new System.Drawing.Size(264, 115);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
