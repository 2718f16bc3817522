namespace Oblenia.Wording
{
    /// <summary>
    /// Wording of the brand: the names that are the same in every language.
    /// </summary>
    public static class Branding
    {
        public const string UI_G_APPNAME = "Melvinor QuickSync";
    }
}
