namespace ZALRIRO.UI
{
    /// <summary>
    /// Look what is inside a folder
    /// </summary>
    public enum ViewFolderContent
    {
        /// <summary>
        /// Unknown is zero, so an unset ViewFolderContent reads as Unknown.
        /// </summary>
        Unknown     = 0x0,

        Audio       = 0x1,
        
        Images      = 0x2
    }
}
