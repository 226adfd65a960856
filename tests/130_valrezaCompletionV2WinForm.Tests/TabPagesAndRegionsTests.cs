/*
 * Checks layout helpers of the completion UI: a popup placed under its parent, a tab page hidden
 * and shown again, tab headers coloured by validity and reset, and how a multi-region field keeps
 * its entries when text is set again. The constructor fakes translation and the status-change
 * engine and rebinds the layout factory in the shared kernel. The region tests build a field
 * linked to a value list whose database search cache is faked to return a row for any key. They
 * then call SetText and the remove button and read back the recognition results or the region
 * controls that are shown.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr.Quick;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.Layout;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

// These tests and the project's other class bind services in the one kernel, so they do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.CompletionV2.WinForm.Tests
{
    public class TabPagesAndRegionsTests
    {
        public TabPagesAndRegionsTests()
        {
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault() : null);
            // Every status-change query is answered true, so no test meets a refusal.
            Fake<ICanStatusBeChangedEngine>.Bind((m, a) => true);
            // as the completion module binds it
            Kernel.Instance.Rebind<ILayoutForValidityStateFactory>().To<LayoutForValidityStateFactory>();
        }

        [Fact]
        public void PopupOpensBelowTheLeftEdgeOfAParentInsideItsForm()
        {
            // The host is placed manually so its location is fixed. The popup is a separate form
            // that is never shown.
            using (var host = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), Size = new Size(400, 300) })
            using (var popup = new Form { Size = new Size(100, 50) })
            {
                var parent = new Panel { Location = new Point(50, 40), Size = new Size(120, 20) };
                host.Controls.Add(parent);
                host.Show();

                FormPositionizer.SetPosition(parent, popup);

                // The expected spot is the parent's top-left corner on screen, moved down by its
                // height. With the host at 10,10 and the panel at 50,40 in its client area, the
                // popup's top-left must equal the panel's bottom-left corner on screen.
                var origin = parent.PointToScreen(Point.Empty);
                Assert.Equal(new Point(origin.X, origin.Y + parent.Height), popup.Location);
            }
        }

        [Fact]
        public void HiddenTabPageIsShownAgain()
        {
            using (var tabs = new CompletionTabControl())
            {
                var page = new TabPage("Beträge");
                tabs.TabPages.Add(new TabPage("Kopf"));
                tabs.TabPages.Add(page);

                tabs.HideTabPage(page);
                tabs.ShowTabPage(page);

                // After the hide and show round trip, the same page object must be back at index
                // 1.
                Assert.Same(page, tabs.TabPages[1]);
            }
        }

        [Fact]
        public void XtraTabHeaderTakesTheColourOfItsPagesValidity()
        {
            using (var tabs = new CompletionXtraTabControl())
            {
                var page = new CompletionXtraTabPage { Text = "Kopf" };
                tabs.TabPages.Add(page);
                tabs.SelectedTabPage = page;

                // Setting Validity must recolour the header at once. The expected colour comes
                // from a LayoutForValidityState built for the same validity with no field
                // behaviour.
                page.Validity = new ValidityContainer(ValidityState.Wrong);

                Assert.Equal(new LayoutForValidityState(page.Validity, CompletionFieldBehavior.None).Color, page.Appearance.Header.BackColor);
            }
        }

        [Fact]
        public void ResetOfTheXtraTabsResetsTheValidityOfTheirPages()
        {
            using (var tabs = new CompletionXtraTabControl())
            {
                var page = new CompletionXtraTabPage { Text = "Kopf" };
                tabs.TabPages.Add(page);
                // The page starts Safe, so the assertion after the reset shows that the reset
                // changed it.
                page.Validity = new ValidityContainer(ValidityState.Safe);

                tabs.ResetValidityStateForTabs();

                Assert.False(page.Validity.IsSafe());
            }
        }

        /// <summary>
        /// Builds a text container on page 1 with a fixed rectangle and no OCR items, so calls
        /// differ only in their text.
        /// </summary>
        private static SetTextContainer Region(string text) =>
            new SetTextContainer { Text = text, Page = 1, Region = new Rectangle(10, 10, 80, 12), OcrItemsQuick = new OcrItemQuick[0] };

        /// <summary>
        /// Walks the control tree depth first and collects every SearchRegionControl. It does not
        /// look inside a region control once it finds one.
        /// </summary>
        private static List<SearchRegionControl> RegionControls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => c is SearchRegionControl region ? new List<SearchRegionControl> { region } : RegionControls(c)).ToList();

        /// <summary>A region field whose texts are keys of the receiver list.</summary>
        private static MultiSearchRegionControl RegionField()
        {
            // Any key passed to GetEntryByKey comes back as a ValueRow built from that key, so
            // every region text finds an entry. Every other call returns null.
            var cache = new Fake<IDatabaseSearchCache>((m, a) => m == "GetEntryByKey" ? new ValueRow("Kunden", (string)a[0], 1) : null).Object;
            // The value list service returns this cache when asked to create one and null for
            // anything else.
            Fake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? cache : null);
            return new MultiSearchRegionControl { LinkedField = new Field { Id = 9, Name = "Empfänger", InternalName = "ReceiverName", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 3 } } };
        }

        [Fact]
        public void TextSetTwiceOnTheSelectedRegionReplacesItsEntry()
        {
            using (var regions = RegionField())
            {
                // The second SetText lands on the region the first one selected, so only one
                // result remains and it carries the later text.
                regions.SetText(Region("Kunde A"));
                regions.SetText(Region("Kunde B"));

                Assert.Equal("Kunde B", Assert.Single(regions.GetRegionsAsRecognitionResults()).Text);
            }
        }

        [Fact]
        public void AfterTheSelectedRegionIsRemovedTextGoesToARegionThatIsShown()
        {
            using (var regions = RegionField())
            {
                regions.SetText(Region("Kunde A"));

                // The only region is removed through its button handler. The next SetText must
                // then go to a region that is shown, so again exactly one region control exists
                // and it holds the new text.
                Assert.Single(RegionControls(regions)).OnRemoveButtonClicked();
                regions.SetText(Region("Kunde B"));

                Assert.Equal("Kunde B", Assert.Single(RegionControls(regions)).Text);
            }
        }
    }
}
