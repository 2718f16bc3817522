namespace Oblenia.Middleware
{
    /// <summary>
    /// Interface responsible for testing whether a class is able to intercept
    /// Dialing, Answering and Hold actions in MiddelWare (main)
    /// controled class.
    /// </summary>
    public interface ITspControl
    {
        /// <summary>
        /// when returning true, the main caller class stops dialing the phone
        /// (custom dial), when false - the common process takes place
        /// (common dialing to all handsets).
        /// </summary>
        /// <param name="number">number to dial</param>
        /// <param name="loud">if to start the loudspeaker</param>
        /// <returns>False starts normal process</returns>
        bool Dial(string number, bool loud);

        /// <summary>
        /// when we need to control how holding up is done.
        /// </summary>
        /// <returns>False starts normal process</returns>
        bool Hold();
        /// <summary>
        /// As with Dial and Hold, returning false lets the normal answering process run, while
        /// returning true means this class handled answering.
        /// </summary>
        bool Answer(bool loud);
    }
}
