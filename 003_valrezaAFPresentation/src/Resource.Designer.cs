namespace valreza.AF.Presentation
{
    /// <summary>
    /// The dialog texts, read from Resource.resx in the current UI culture.
    /// </summary>
    internal static class Resource
    {
        private static readonly System.Resources.ResourceManager _resourceManager = new System.Resources.ResourceManager("valreza.AF.Presentation.Resource", typeof(Resource).Assembly);

        internal static string Ok => _resourceManager.GetString("Ok");
        internal static string Cancel => _resourceManager.GetString("Cancel");
        internal static string Yes => _resourceManager.GetString("Yes");
        internal static string No => _resourceManager.GetString("No");
        internal static string Retry => _resourceManager.GetString("Retry");
        internal static string Ignore => _resourceManager.GetString("Ignore");
        internal static string Close => _resourceManager.GetString("Close");
        internal static string FatalError => _resourceManager.GetString("FatalError");
        internal static string Completion => _resourceManager.GetString("Completion");
        internal static string KeyboardLayout => _resourceManager.GetString("KeyboardLayout");
        internal static string Shortcuts => _resourceManager.GetString("Shortcuts");
        internal static string Shortcut => _resourceManager.GetString("Shortcut");
        internal static string Description => _resourceManager.GetString("Description");
        internal static string Print => _resourceManager.GetString("Print");
        internal static string Save => _resourceManager.GetString("Save");
        internal static string SaveAsHTML => _resourceManager.GetString("SaveAsHTML");
        internal static string Question => _resourceManager.GetString("Question");
        internal static string Esc_Question => _resourceManager.GetString("Esc_Question");
        internal static string Pages => _resourceManager.GetString("Pages");
        internal static string TimeLeftCaption => _resourceManager.GetString("TimeLeftCaption");
        internal static string TimeLeftInSecondsText => _resourceManager.GetString("TimeLeftInSecondsText");
        internal static string TimeIsElapsed => _resourceManager.GetString("TimeIsElapsed");
        internal static string CreateNew => _resourceManager.GetString("CreateNew");
        internal static string Copy => _resourceManager.GetString("Copy");
        internal static string SaveChanges => _resourceManager.GetString("SaveChanges");
        internal static string UndoChanges => _resourceManager.GetString("UndoChanges");
        internal static string Delete => _resourceManager.GetString("Delete");
        internal static string Refresh => _resourceManager.GetString("Refresh");
        internal static string sentenseCreateNew => _resourceManager.GetString("sentenseCreateNew");
        internal static string sentenseCopy => _resourceManager.GetString("sentenseCopy");
        internal static string sentenseSaveChanges => _resourceManager.GetString("sentenseSaveChanges");
        internal static string sentenseUndoChanges => _resourceManager.GetString("sentenseUndoChanges");
        internal static string sentenseDelete => _resourceManager.GetString("sentenseDelete");
        internal static string DontShowAgain => _resourceManager.GetString("DontShowAgain");
    }
}
