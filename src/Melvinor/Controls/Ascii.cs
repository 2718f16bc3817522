namespace Melvinor.Controls
{
    /// <summary>
    /// ASCII control characters the handset puts into its lines (an ESC opens a CNIP in another character set).
    /// </summary>
    public static class Ascii
    {
        public const char Escape = '\x1b';
    }
}
