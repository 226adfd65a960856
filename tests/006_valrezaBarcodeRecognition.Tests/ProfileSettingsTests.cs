/*
 * Checks that a barcode profile reports each change to a barcode's active flag, regular expression
 * and demo barcode through its own profile event, in that order. Each test points the static
 * SplitThis folder at a fresh temporary directory. It saves a profile named "Eingang" through a
 * settings controller and loads it back, so the events are checked on a profile read from disk.
 * The second test repeats the check for the NewProfile namespace's types, on both a newly
 * constructed profile and a loaded one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.BarcodeRecognition;
using Xunit;

// Both test classes set the static SplitThis folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProfileSettingsTests
{
    /// <summary>
    /// A fresh random folder per test stops profiles saved by other tests from being loaded.
    /// Because the path is static, the assembly-wide switch that disables parallel tests keeps
    /// another test from changing it mid-run.
    /// </summary>
    private static void UseNewProfileFolder()
    {
        SplitThisStatics.SplitThisPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    [Fact]
    public void ALoadedProfilePassesOnEachBarcodeChangeUnderItsOwnEvent()
    {
        UseNewProfileFolder();
        var controller = new valreza.BarcodeRecognition.Profile.SplitThisSettingsController();
        controller.SaveProfile(new valreza.BarcodeRecognition.Profile.SplitThisProfileSettings { Name = "Eingang" });

        var profile = controller.LoadProfile("Eingang");
        var raised = new List<string>();
        profile.OnActiveBarcodesCountChanged += (s, e) => raised.Add("Active");
        profile.OnRegExChanged += (s, e) => raised.Add("RegEx");
        profile.OnDemoBarcodeChanged += (s, e) => raised.Add("Demo");
        // Single fails the test if the profile holds no Code128 entry or holds more than one.
        var code128 = profile.ProfileBarcodes.SplitThisBarcodes.Single(b => b.BarcodeType == BarcodeType.Code128);
        code128.Active = true;
        code128.RegEx = "^A";
        code128.DemoBarcode = "A1";

        // The exact list checks that each setter raised only its own event, once, and in the order
        // of the assignments.
        Assert.Equal(new[] { "Active", "RegEx", "Demo" }, raised);
    }

    [Fact]
    public void TheBarcodeSettingsPassOnEachBarcodeChangeUnderItsOwnEventAlsoAfterLoading()
    {
        UseNewProfileFolder();
        var controller = new valreza.BarcodeRecognition.NewProfile.SplitThisSettingsController();
        controller.SaveProfile(new valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings { Name = "Eingang" });

        // The unsaved instance and the loaded one go through the same steps, so events wired at
        // construction and events wired after loading are both covered.
        foreach (var profile in new[] { new valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings(), controller.LoadProfile("Eingang") })
        {
            var raised = new List<string>();
            profile.OnActiveBarcodesCountChanged += (s, e) => raised.Add("Active");
            profile.OnRegExChanged += (s, e) => raised.Add("RegEx");
            profile.OnDemoBarcodeChanged += (s, e) => raised.Add("Demo");
            var code128 = profile.ProfileBarcodes.SplitThisBarcodes.Single(b => b.BarcodeType == BarcodeType.Code128);
            code128.Active = true;
            code128.RegEx = "^A";
            code128.DemoBarcode = "A1";

            Assert.Equal(new[] { "Active", "RegEx", "Demo" }, raised);
        }
    }
}
