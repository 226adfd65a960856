/*
 * Shows one field's content in a FieldTextControl, with the window titled by the field's display
 * name for the given profile. The two Initialize overloads fill the control either from processing
 * data or from a recognition result. Both also subscribe to the event manager's
 * FieldElementControlInitialized event. When a LearningFieldElementControl for the same field is
 * initialized later, the handler refills the control from that control's processing data. The
 * handler detaches itself once the form is disposing or disposed.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CompletionV2.WinForm.Controls.Fields
{
    /// <summary>
    /// Zeigt ein Feld zum anpassen an.
    /// </summary>
    public partial class FieldTextForm : FormBaseWithServices
    {
        /// <summary>
        /// Zeigt ein Feld zum anpassen an.
        /// </summary>
        public FieldTextForm()
        {
            this.InitializeComponent();
        }

        #region Attributes

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <value>The field.</value>
        public Field Field { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the specified field.
        /// </summary>
        /// <param name="fieldProcessingData">The field processing data.</param>
        /// <param name="field">The field.</param>
        /// <param name="profile">Das zu verwendende Profil.</param>
        public void Initialize(FieldProcessingData fieldProcessingData, Field field, Profile profile)
        {
            // Field must be set before subscribing, because the handler compares incoming field
            // ids against it. A null field throws at field.Id a few lines below.
            Field = field;

            IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            // Removing the handler before adding it keeps a single subscription when Initialize
            // runs several times on one form, so each event is handled once.
            eventManager.FieldElementControlInitialized -= this.FieldTextForm_FieldElementControlInitialized;
            eventManager.FieldElementControlInitialized += this.FieldTextForm_FieldElementControlInitialized;

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            this.Text = fieldService.GetDisplayName(field.Id, profile);

            // Feldinhalt anzeigen.
            this.fieldTextControl1.Initialize(field, fieldProcessingData);
        }

        /// <summary>
        /// Initializes the specified field.
        /// </summary>
        /// <param name="recognitionResult">The recognition result.</param>
        /// <param name="field">The field.</param>
        /// <param name="profile">Das aktuelle Profil.</param>
        public void Initialize(RecognitionResult recognitionResult, Field field, Profile profile)
        {
            Field = field;

            IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            eventManager.FieldElementControlInitialized -= this.FieldTextForm_FieldElementControlInitialized;
            eventManager.FieldElementControlInitialized += this.FieldTextForm_FieldElementControlInitialized;

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            this.Text = fieldService.GetDisplayName(field.Id, profile);

            // Feldinhalt anzeigen.
            this.fieldTextControl1.Initialize(field, recognitionResult);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the FieldElementControlInitialized event of the FieldTextForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FieldElementControlInitializedEventArgs"/> instance containing the event data.</param>
        private void FieldTextForm_FieldElementControlInitialized(object sender, FieldElementControlInitializedEventArgs e)
        {
            // Nothing else in this form unsubscribes. A closed form therefore stays attached until
            // the next event arrives, and detaches at that point instead of refreshing a disposed
            // control.
            if (this.Disposing || this.IsDisposed)
            {
                IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.FieldElementControlInitialized -= this.FieldTextForm_FieldElementControlInitialized;
                return;
            }

            // Events for other fields, or events with no field, are ignored. The refresh also
            // needs the sender to be a LearningFieldElementControl; any other sender changes
            // nothing.
            if (e.Field != null && e.Field.Id == this.Field.Id)
            {
                LearningTool.UI.LearningFieldElementControl learningFieldElementControl = sender as LearningTool.UI.LearningFieldElementControl;
                if (learningFieldElementControl != null)
                {
                    this.fieldTextControl1.Initialize(e.Field, learningFieldElementControl.FieldProcessingData);
                }
            }
        }

        #endregion
    }
}
