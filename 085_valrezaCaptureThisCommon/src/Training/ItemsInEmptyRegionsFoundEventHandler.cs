namespace valreza.CaptureThis.Common.Training
{
    // Delegates
    public delegate void ItemsInEmptyRegionsFoundEventHandler(object sender, ItemsInEmptyRegionsFoundEventArgs e);
}
