using Melvinor.Devices;
namespace ZALRIRO.UI
{
    /// <summary>
    /// Inteface responsible for updating single handsets.
    /// </summary>
    interface IHandsetContentView
    {
         /// <summary>
         /// Should update the handset and the corresponding view
         /// on the wrapping layer.
         /// </summary>
         /// <param name="h">The handset to update</param>
         /// <param name="live">Is this update a result of receiving a callback.
         /// Offline changes should be visually suttle.</param>
        void Update(Handset h, bool live);
        /// <summary>
        /// Read-only text describing this view; the interface sets no rule on its format, emptiness
        /// or null.
        /// </summary>
        string Description { get;}
    }
}
