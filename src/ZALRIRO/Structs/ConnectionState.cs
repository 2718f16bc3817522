using System;

namespace ZALRIRO.Structs
{
    /// <summary>
    /// Enum for UI connection state
    /// </summary>
    public enum ConnSt
    {
        /// <summary>
        /// Unknown is zero, so an unset ConnSt reads as Unknown.
        /// </summary>
        Unknown     = 0,
        Success     = 1,
        RequireParing = 2, //handset pairing needed
        RequireAuth = 3, //device registration needed
        Unreachable = 4,
        Emergency   = 5 //GigaBox develops problems
    }
}
