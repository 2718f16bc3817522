namespace Oblenia.Wording
{
    /// <summary>
    /// The product's names, the same in every language.
    /// </summary>
    public static class Branding
    {
        public const string UI_G_APPNAME = "Melvinor QuickSync";
    }
}
