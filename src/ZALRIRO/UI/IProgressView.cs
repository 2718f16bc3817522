using OBLENIA.Synchronization;
using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Interface between OBLENIA class and the UI class
    /// </summary>
    public interface IProgressView
    {
        /// <summary>
        /// Set widgets/state depending on text. Different UIs
        /// will have different reactions to input.
        /// </summary>
        /// <param name="text">string to viewable</param>
        void SetStatus(string text);
        
        /// <summary>
        /// Set widgets/state depending on text. Different UIs
        /// will have different reactions to input.
        /// </summary>
        /// <param name="text">string to viewable</param>
        /// <param name="mt">type of message. Different UIs
        /// will have different reactions to it.</param>
        void SetStatus(string text, MessageType mt);
        
        /// <summary>
        /// Set widgets/state depending on text. Different UIs
        /// will have different reactions to input.
        /// </summary>
        /// <param name="text">string to viewable</param>
        /// <param name="mt">type of message. Different UIs
        /// will have different reactions to it.</param>
        /// <param name="uhc">help context for particular message. 
        /// Can be null.</param>
        void SetStatus(string text, MessageType mt, UserHelpContext uhc);

        /// <summary>
        /// Sometimes the message must be picked against previous
        /// message. This method gives that opportunity to
        /// the logic.
        /// </summary>
        ProgressMessageContainer GetMostImportantMessage();
        
        /// <summary>
        /// Object implementing interface for callbacks
        /// </summary>
        IProgressNotification Progress {get;}
        
        /// <summary>
        /// A way to pass the information, if a User may 
        /// cancel actions at the moment
        /// </summary>
        bool CanCancel {get; set;}
    }
}
