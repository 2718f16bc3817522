namespace InternalDB.Interfaces
{
    /// <summary>
    /// The character set a handset stores its texts in.
    /// </summary>
    public enum HSCodePage
    {
        Other = 0,
        Latin,
        Latin2,
        Cyrillic,
        Arabic,
        Greek,
        Hebrew,
        Turkish,
        Ascii,
        Utf8,

        UNK = Other,
        CP_8859_1 = Latin,
        CP_1250 = Latin2,
        CP_1251 = Cyrillic,
        CP_1256 = Arabic,
        CP_1253 = Greek,
        CP_1255 = Hebrew,
        CP_1254 = Turkish,
        IRA5 = Ascii,
        UTF8 = Utf8,
    }
}
