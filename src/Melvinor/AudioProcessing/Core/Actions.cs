using static Melvinor.AudioProcessing.Codecs.CodecActions;

namespace Melvinor.AudioProcessing.Core
{
    /// <summary>
    /// Base for all actions
    /// </summary>
    public abstract class Actions
    {
        /// <summary>
        /// Protected so that only derived action containers can exist.
        /// </summary>
        protected Actions()
        {
        }
    }
}
