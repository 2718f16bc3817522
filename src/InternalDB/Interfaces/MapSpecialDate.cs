namespace InternalDB.Interfaces
{
    /// <summary>
    /// Which PC date the handset's single special date stands for.
    /// </summary>
    public enum MapSpecialDate
    {
        Anniversary = 0,
        Birthday,

        AsAnniversary = Anniversary,
        AsBirthday = Birthday,
    }
}
