/*
 * Countries whose dialing rules the area code settings know; NonValue is the zero default and
 * Other covers any country not listed.
 */
namespace InternalDB.AC
{
    /// <summary>
    /// The countries whose dialing rules the area code settings know.
    /// </summary>
    public enum Country
    {
        NonValue = 0,
        Other,
        Argentina,
        Austria,
        Belgium,
        Brazil,
        Croatia,
        CzechRepublic,
        Denmark,
        Finland,
        France,
        Germany,
        GreatBritain,
        Greece,
        Italy,
        Netherlands,
        Norway,
        Poland,
        Portugal,
        Russia,
        Slovakia,
        Slovenia,
        Spain,
        Sweden,
        Switzerland,
        Turkey,
        USA,

        /// <summary>
        /// Alternate spellings are aliases that share the value of the named entry, so they add no
        /// new country.
        /// </summary>
        Czech_Republic = CzechRepublic,
        Great_Britain = GreatBritain,
        Italia = Italy,
    }
}
