namespace InternalDB
{
    /// <summary>
    /// Handset families whose phone books behave differently.
    /// </summary>
    public enum HandsetType
    {
        /// <summary>CL handsets.</summary>
        MelvinorCL,
        /// <summary>Newer handsets (SL910): caller picture names of 15.3 characters.</summary>
        MelvinorCLNew,
        /// <summary>All other handsets.</summary>
        MelvinorUniversal,
    }

    public static class KnownHandset
    {
        /// <summary>
        /// The family of a handset from its product name.
        /// </summary>
        public static HandsetType GetHSTypeByDeviceType(string deviceType)
        {
            if (deviceType.StartsWith("SL910")) {
                return HandsetType.MelvinorCLNew;
            }
            if (deviceType.StartsWith("CL")) {
                return HandsetType.MelvinorCL;
            }
            return HandsetType.MelvinorUniversal;
        }
    }
}
