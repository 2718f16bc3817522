/*
 * Exposes the media editor's embedded images as typed Bitmap properties, each looking up its
 * resource by a fixed name through one lazily created ResourceManager. This class keeps no
 * reference to the images themselves, so each read goes back to the manager.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Oblenia.MediaEditor.Properties
{
    /// <summary>
    /// The media editors' images (Resources.resx, embedded as Oblenia.MediaEditor.Properties.Resources).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created on the first read of ResourceManager and kept for the life of the program.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Never assigned here, so it stays null, and a null culture makes ResourceManager use the
        /// current thread's UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the embedded resource's name in this assembly; a
                // mismatch shows up as a MissingManifestResourceException at the first image
                // lookup.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Oblenia.MediaEditor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Only the name string matters for the lookup: GetObject returns null for an unknown name,
        /// and the cast then gives null instead of failing.
        /// </summary>
        internal static Bitmap hme_abort_active
        {
            // If the named entry holds something other than a Bitmap, the cast throws
            // InvalidCastException in the caller.
            get { return (Bitmap)ResourceManager.GetObject("hme_abort_active", resourceCulture); }
        }

        internal static Bitmap hme_abort_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_abort_default", resourceCulture); }
        }

        internal static Bitmap hme_abort_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_abort_hover", resourceCulture); }
        }

        /// <summary>
        /// hme_send_ comes with the same three suffixes as hme_abort_: _active, _default and
        /// _hover.
        /// </summary>
        internal static Bitmap hme_send_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_send_active", resourceCulture); }
        }

        internal static Bitmap hme_send_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_send_default", resourceCulture); }
        }

        internal static Bitmap hme_send_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_send_hover", resourceCulture); }
        }

        /// <summary>
        /// hme_zoomin_ and hme_zoomout_ follow that same three-suffix naming.
        /// </summary>
        internal static Bitmap hme_zoomin_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomin_active", resourceCulture); }
        }

        internal static Bitmap hme_zoomin_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomin_default", resourceCulture); }
        }

        internal static Bitmap hme_zoomin_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomin_hover", resourceCulture); }
        }

        internal static Bitmap hme_zoomout_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomout_active", resourceCulture); }
        }

        internal static Bitmap hme_zoomout_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomout_default", resourceCulture); }
        }

        internal static Bitmap hme_zoomout_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hme_zoomout_hover", resourceCulture); }
        }

        /// <summary>
        /// A single image with no suffix.
        /// </summary>
        internal static Bitmap hpe_1_1
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_1_1", resourceCulture); }
        }

        /// <summary>
        /// Of the aspect pair, only the lock image has _active and _hover variants; flex has just
        /// _default.
        /// </summary>
        internal static Bitmap hpe_flex_aspect_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_flex_aspect_default", resourceCulture); }
        }

        internal static Bitmap hpe_lock_aspect_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_lock_aspect_active", resourceCulture); }
        }

        internal static Bitmap hpe_lock_aspect_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_lock_aspect_default", resourceCulture); }
        }

        internal static Bitmap hpe_lock_aspect_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_lock_aspect_hover", resourceCulture); }
        }

        /// <summary>
        /// The rotation images come in two directions, ccw and cw, each with _active, _default and
        /// _hover.
        /// </summary>
        internal static Bitmap hpe_rot_ccw_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_ccw_active", resourceCulture); }
        }

        internal static Bitmap hpe_rot_ccw_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_ccw_default", resourceCulture); }
        }

        internal static Bitmap hpe_rot_ccw_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_ccw_hover", resourceCulture); }
        }

        internal static Bitmap hpe_rot_cw_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_cw_active", resourceCulture); }
        }

        internal static Bitmap hpe_rot_cw_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_cw_default", resourceCulture); }
        }

        internal static Bitmap hpe_rot_cw_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_rot_cw_hover", resourceCulture); }
        }

        /// <summary>
        /// The three hpe_sel_ images carry no suffixes.
        /// </summary>
        internal static Bitmap hpe_sel_all
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_sel_all", resourceCulture); }
        }

        internal static Bitmap hpe_sel_face
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_sel_face", resourceCulture); }
        }

        internal static Bitmap hpe_sel_nx_face
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_sel_nx_face", resourceCulture); }
        }

        /// <summary>
        /// The target images come as clip and screen, each in the three suffixes.
        /// </summary>
        internal static Bitmap hpe_target_clip_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_clip_active", resourceCulture); }
        }

        internal static Bitmap hpe_target_clip_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_clip_default", resourceCulture); }
        }

        internal static Bitmap hpe_target_clip_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_clip_hover", resourceCulture); }
        }

        internal static Bitmap hpe_target_screen_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_screen_active", resourceCulture); }
        }

        internal static Bitmap hpe_target_screen_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_screen_default", resourceCulture); }
        }

        internal static Bitmap hpe_target_screen_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hpe_target_screen_hover", resourceCulture); }
        }

        /// <summary>
        /// In the hre_ group, play and stop each have three suffixed images, and hre_sel has one.
        /// </summary>
        internal static Bitmap hre_play_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_play_active", resourceCulture); }
        }

        internal static Bitmap hre_play_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_play_default", resourceCulture); }
        }

        internal static Bitmap hre_play_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_play_hover", resourceCulture); }
        }

        internal static Bitmap hre_sel
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_sel", resourceCulture); }
        }

        /// <summary>
        /// Renaming a string here needs the same change in Resources.resx, since the lookup matches
        /// the name exactly, case included.
        /// </summary>
        internal static Bitmap hre_stop_active
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_stop_active", resourceCulture); }
        }

        internal static Bitmap hre_stop_default
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_stop_default", resourceCulture); }
        }

        /// <summary>
        /// With resourceCulture null, the UI culture at the time of each read picks among any
        /// satellite resources.
        /// </summary>
        internal static Bitmap hre_stop_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("hre_stop_hover", resourceCulture); }
        }
    }
}
