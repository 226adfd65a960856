/*
 * Event signature reporting trained DMS fingerprints through its event arguments.
 */
namespace valreza.CaptureThis.Common.Training
{
    public delegate void TrainedDmsFingerprintsEventHandler(object sender, TrainedDmsFingerprintsEventArgs e);
}
