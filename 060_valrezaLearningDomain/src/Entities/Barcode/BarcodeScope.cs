namespace valreza.Learning.Domain.Entities.Barcode
{
    /// <summary>
    /// Defines the scopes which are used when searching matching barcode entries
    /// Similar to the Priority of rule lists in CT, Barcodes are searched in
    /// different scopes, to allow overwrite the normal behaviour.
    /// E.g. you can have two barcode regular expressions, find one per global list
    /// and overwrite it with a better one in a specialized list, which is then of
    /// scope Email only.
    /// </summary>
    public static class BarcodeScope
    {
        /// <summary>
        /// These strings are compared as scope names, so renaming a value breaks lists that are
        /// already stored.
        /// </summary>
        public const string Global = "Global";
        public const string Email = "Email";
        public const string File = "File";
    }
}
