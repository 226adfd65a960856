/*
 * Exercises the supplier address control and the script completion inside a real WinForms form,
 * with translation and field services faked and the chosen profile held in the session singleton.
 * The address tests build a form, add the control and initialize it against a document container
 * and an error provider. They then drive it as a user would, setting values, marking boxes
 * modified and calling ValidateChildren before reading back the box text, the saved address or the
 * error. The last test goes through FileDirectorCompletion instead: it loads a document and sets a
 * field by script.
 */
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Common.Container;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Supplier.Address;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.CompletionV2.WinForm.Tests
{
    public class SupplierAddressTests
    {
        /// <summary>
        /// xUnit creates a new instance for every fact, so this runs before each test. It resets
        /// the fakes, the kernel binding and the session profile, which are all global.
        /// </summary>
        public SupplierAddressTests()
        {
            // Translate hands back its first string argument unchanged, so label and warning texts
            // come back as their keys and are never null.
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault() : null);
            Fake<IFieldService>.Bind((m, a) => null);
            Kernel.Instance.Rebind<ILayoutForValidityStateFactory>().To<LayoutForValidityStateFactory>();
            // A plain profile is set here so that a test that chooses none does not see the one
            // left by an earlier test.
            CompletionSession.Instance.ChosenProfile = new Profile();
        }

        [Fact]
        public void SenderAddressKeepsTheFullIbanThatTheBoxShowsCut()
        {
            var profile = new Profile();
            // IBAN-only sender validation with 4 last characters masks the box's tail: the
            // 22-character IBAN shows its first 18 characters and then four asterisks, as asserted
            // below.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_ONLY_IBAN);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK, 4);
            CompletionSession.Instance.ChosenProfile = profile;
            using (var form = new Form())
            {
                var address = new AddressControl();
                form.Controls.Add(address);
                address.Initialize(new AddressConnectionConfiguration(), new DocumentContainer(), new ErrorProvider(), null, AddressType.Sender);
                address.Address = new Address { Iban = "DE89370400440532013000" };
                // The form is shown so that the child boxes exist and are visible when
                // ValidateChildren walks them.
                form.Show();

                address.ValidateChildren(); // the user leaves the boxes
                // The saved address must come from the kept full value, not from the masked text
                // in the box.
                var saved = address.CreateOrUpdateAddressByControlValues();

                Assert.Equal("DE8937040044053201****", address.Iban.Text);
                Assert.Equal("DE89370400440532013000", saved.Iban);
            }
        }

        [Fact]
        public void TypingAValueOtherThanTheRecognisedOneWarnsWhenLeavingTheBox()
        {
            var errors = new ErrorProvider();
            var document = new DocumentContainer();
            // The document holds a recognised street. A different typed value therefore differs
            // from the recognition.
            document.GetOrCreateDocumentField("BillStreet").Text = "Musterweg";
            using (var form = new Form())
            {
                var address = new AddressControl();
                form.Controls.Add(address);
                address.Initialize(new AddressConnectionConfiguration { UseFreeformCorrection = true, FillCreateSupplierFromFreeform = true }, document, errors, null, AddressType.Sender);
                form.Show();

                address.Street.Text = "Hauptweg";
                address.Street.Modified = true; // as typing leaves it

                // False means a child's Validating handler cancelled, and the warning stays on the
                // error provider for the street box.
                Assert.False(address.ValidateChildren());
                Assert.NotEmpty(errors.GetError(address.Street));
            }
        }

        [Fact]
        public void ScriptClearsAFieldWithNull()
        {
            var document = new DocumentContainer();
            document.GetOrCreateDocumentField("Kommentar").Text = "alt";
            using (var completion = new FileDirectorCompletion())
            {
                completion.LoadData(new ToCompleteDataContainer { DocumentContainer = document });

                // A null value must reach the field as an empty text, not leave the old text in
                // place.
                completion.SetValue("Kommentar", null);

                Assert.Equal("", document.FieldCollection["Kommentar"].Text);
            }
        }
    }
}
