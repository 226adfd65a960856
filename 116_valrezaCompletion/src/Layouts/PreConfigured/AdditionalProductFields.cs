namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Internal names of the user-defined fields that the accounting layout shows on its
    /// miscellaneous tab; the layout takes each name with nameof.
    /// </summary>
    public class AdditionalProductFields
    {
        public string UserDefined1 { get; set; }
        public string UserDefined2 { get; set; }
        public string UserDefined3 { get; set; }
        public string UserDefined4 { get; set; }
        public string UserDefined5 { get; set; }
        public string UserDefined6 { get; set; }
        public string UserDefined7 { get; set; }
        public string UserDefined8 { get; set; }
        public string UserDefined9 { get; set; }
        public string UserDefined10 { get; set; }
    }
}
