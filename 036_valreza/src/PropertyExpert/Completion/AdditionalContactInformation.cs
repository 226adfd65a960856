/*
 * A WinForms control edits one extra attribute of a contact's address: the trade ("Gewerk") picked
 * in a dropdown. Initialize looks up the address for the contact, client, session profile and
 * address type. It fills the dropdown from the address-information service and shows any stored
 * record's trade as the selection. Selection changes write the chosen id into the held record,
 * which OnContactSaved looks up again and inserts or updates. Each public entry point calls
 * KernelManager.Bind before resolving services from the kernel.
 */
using valreza.CaptureThis.Common.Assemblies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.PropertyExpert.PropertyExpert.Services;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Core.IServices.Addresses;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Supplier.ContactControls;
using valreza.Learning.Core.IServices.Programmability;


namespace valreza.PropertyExpert.Completion
{
    /// <summary>
    /// Completion control for additional address information.
    /// </summary>
    [Programmability("Zusatzinfos für Handwerker")]
    public class AdditionalContactInformation : ControlBase, IAdditionalContactInformationControl, IDeleteAdditionalAddressInformation
    {
        /// <summary>
        /// The record being edited and later saved; it is null only briefly inside Initialize, and
        /// LoadAddressInformation replaces null with a new record.
        /// </summary>
        private AddressInformation _addressInformation = null;
        /// <summary>
        /// While true, cbGewerke_SelectedIndexChanged returns at once, so programmatic filling or
        /// selecting doesn't overwrite BranchenId.
        /// </summary>
        private bool _noEvent;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ComboBox cbGewerke;
        private Label label2;

        public AdditionalContactInformation()
        {
            InitializeComponent();

            _addressInformation = new AddressInformation();
        }

        public void Initialize(ContactContainer contact, AddressType addressType, int clientId)
        {
            BindServiceAndRepository();

            // Services
            IAddressInformationService adrService = Kernel.Instance.Get<IAddressInformationService>();
            IAddressService rService = Kernel.Instance.Get<IAddressService>();

            // Address
            Address address = rService.GetByClient(contact.ExternalNumber, clientId, CompletionSession.Instance.ChosenProfile.Id,
                addressType);

            // Reset so that, when no address is found, LoadAddressInformation starts a fresh
            // record instead of keeping the previous contact's data.
            _addressInformation = null;

            // Dropdowns
            List<Gewerk> gewerke = adrService.GetGewerke();

            // Clearing items can raise SelectedIndexChanged; without the flag the handler would
            // write into the record, which is null at this point.
            _noEvent = true;
            cbGewerke.Items.Clear();
            _noEvent = false;

            // Gewerke
            cbGewerke.Items.AddRange(gewerke.ToArray());

            // Address id?
            if (address != null)
            {
                // If this yields null, LoadAddressInformation creates a new empty record.
                _addressInformation = adrService.GetAddressInformation(address.Id);
            }
            LoadAddressInformation();
        }

        public void OnContactSaved(ContactContainer contact, AddressType addressType, int clientId)
        {
            BindServiceAndRepository();

            // Services
            IAddressService rService = Kernel.Instance.Get<IAddressService>();
            IAddressInformationService adrService = Kernel.Instance.Get<IAddressInformationService>();

            // Address
            Address address = rService.GetByClient(contact.ExternalNumber, clientId, CompletionSession.Instance.ChosenProfile.Id,
                    addressType);

            // Service implementation for saving.
            if (address != null)
            {
                // Links the record to the address found now, which covers a record created while
                // the address didn't exist yet.
                _addressInformation.AddressId = address.Id;

                // An Id above zero means the record was loaded from storage; a new record (Id 0)
                // is inserted instead.
                if (_addressInformation.Id > 0)
                {
                    adrService.Update(_addressInformation);
                }
                else
                {
                    adrService.Insert(_addressInformation);
                }
            }
        }

        public void Delete(ContactContainer contact, AddressType addressType, int clientId)
        {
            BindServiceAndRepository();
        }

        private void BindServiceAndRepository()
        {
            KernelManager.Bind();
        }

        private void LoadAddressInformation()
        {
            _noEvent = true;

            if (_addressInformation != null)
            {
                // Gewerk
                Gewerk branche = (from Gewerk c in cbGewerke.Items where c.Id == _addressInformation.BranchenId select c).FirstOrDefault();
                if (branche != null)
                {
                    cbGewerke.SelectedItem = branche;
                }
            }
            else
            {
                _addressInformation = new AddressInformation();
                cbGewerke.SelectedItem = null;
            }
            _noEvent = false;
           
        }

        #region IAdditionalContactInformationControl

        /// <summary>
        /// Removes the stored information for the address id and does nothing when no record
        /// exists.
        /// </summary>
        public void Delete(int addressId, string customerSupplierNumber, AddressType addressType, int clientId)
        {
            BindServiceAndRepository();

            // Service
            IAddressInformationService adrService = Kernel.Instance.Get<IAddressInformationService>();
            AddressInformation addInformation = adrService.GetAddressInformation(addressId);

            if (addInformation != null)
            {
                adrService.Delete(addInformation);
            }
        }

        #endregion
       
        private void cbGewerke_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_noEvent) return;
            // -1 marks "no trade" when the selection is cleared; otherwise the id of the selected
            // Gewerk is stored.
            _addressInformation.BranchenId = -1;
            if (cbGewerke.SelectedItem != null)
            {
                _addressInformation.BranchenId = (cbGewerke.SelectedItem as Gewerk).Id;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the label, dropdown and caption layout and hooks the selection handler; the
        /// dropdown accepts only listed items.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cbGewerke = new ComboBox();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Handwerker Informationen";
            // 
            // cbGewerke
            // 
            this.cbGewerke.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbGewerke.FormattingEnabled = true;
            this.cbGewerke.Location = new System.Drawing.Point(59, 27);
            this.cbGewerke.Name = "cbGewerke";
            this.cbGewerke.Size = new System.Drawing.Size(204, 21);
            this.cbGewerke.TabIndex = 2;
            this.cbGewerke.SelectedIndexChanged += new EventHandler(this.cbGewerke_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Branche";
            // 
            // AdditionalContactInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbGewerke);
            this.Controls.Add(this.label1);
            this.Name = "AdditionalContactInformation";
            this.Size = new System.Drawing.Size(307, 56);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
