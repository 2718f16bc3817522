namespace ZALRIRO
{
    /// <summary>
    /// Interface for objects that can provide specific window help
    /// </summary>
    public interface IHelpContext
    {
        /// <summary>
        /// Gives a hint - in this case displays the help window
        /// </summary>
        void GiveHint();
    }
}
