using System;
using System.Collections.Generic;
using System.Windows.Forms;
using InternalDB;
using InternalDB.Interfaces;
using OBLENIA.Synchronization;
using CommonWording = Oblenia.Wording.CommonWording;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Ties the settings pages' controls to the user settings (Properties.Settings), and keeps the stored settings
    /// usable from one version of the program to the next.
    /// </summary>
    static partial class SettingsSupport
    {
        /// <summary>Brings a value typed by the user into the form a setting keeps.</summary>
        public interface IValueCorrector<T>
        {
            T CheckAndCorrect(T value);
        }

        /// <summary>What is done with a picture that does not fit the handset's display (PictureResizeMode).</summary>
        public enum PictureResizeModeEnum
        {
            ResizeEdit,
            ResizeToFill,
            ResizeToFit
        }

        /// <summary>Settings of the telephony window.</summary>
        public static class Telephony
        {
            /// <summary>
            /// Set at program start when CTI starts with the program (RunCtiAtAppStart) and a known handset has
            /// telephony; the window of a telephony handset then opens its telephony window once.
            /// </summary>
            public static bool RunAtStartup { get; set; }
        }

        #region binding

        /// <summary>The box shows the bool setting and sets it when ticked or cleared.</summary>
        public static void Bind(Settings.Enum key, CheckBox cb)
        {
            cb.Checked = (bool)Settings.Default[key.ToString()];
            cb.CheckedChanged += delegate { Settings.Default[key.ToString()] = cb.Checked; };
        }

        /// <summary>The button is chosen while the string setting is value, and choosing it sets value.</summary>
        public static void Bind(Settings.Enum key, RadioButton rb, string value)
        {
            rb.Checked = (string)Settings.Default[key.ToString()] == value;
            rb.CheckedChanged += delegate
            {
                if (rb.Checked)
                    Settings.Default[key.ToString()] = value;
            };
        }

        /// <summary>The button is chosen while the bool setting is value, and choosing it sets value.</summary>
        public static void Bind(Settings.Enum key, RadioButton rb, bool value)
        {
            rb.Checked = (bool)Settings.Default[key.ToString()] == value;
            rb.CheckedChanged += delegate
            {
                if (rb.Checked)
                    Settings.Default[key.ToString()] = value;
            };
        }

        /// <summary>The field shows the string setting; what is typed is stored corrected, and shown so on leaving.</summary>
        public static void Bind(Settings.Enum key, TextBox tb, IValueCorrector<string> corrector)
        {
            tb.Text = (string)Settings.Default[key.ToString()];
            tb.TextChanged += delegate { Settings.Default[key.ToString()] = corrector.CheckAndCorrect(tb.Text); };
            tb.Leave += delegate { tb.Text = (string)Settings.Default[key.ToString()]; };
        }

        /// <summary>The field shows the decimal setting and sets it when changed.</summary>
        public static void Bind(Settings.Enum key, NumericUpDown nud)
        {
            nud.Value = Math.Max(nud.Minimum, Math.Min(nud.Maximum, (decimal)Settings.Default[key.ToString()]));
            nud.ValueChanged += delegate { Settings.Default[key.ToString()] = nud.Value; };
        }

        #endregion

        #region area codes

        /// <summary>The dialing rules the user set: the program's own area codes, or Windows' dialing rules.</summary>
        public static InternalDB.ConversionNumbers.AreaCodesConf CreateAreaCodesConf()
        {
            InternalDB.ConversionNumbers.AreaCodesConf acc = new InternalDB.ConversionNumbers.AreaCodesConf();
            acc.UseWindowsDialingRules = !Settings.Default.AreaCodesUseObleniaSettings;
            acc.InternationalAccessCode = Settings.Default.AreaCodesInternationalAccessCode;
            acc.CountryCode = Settings.Default.AreaCodesCountryCode;
            acc.LocalAccessCode = Settings.Default.AreaCodesLocalAccessCode;
            acc.AreaCode = Settings.Default.AreaCodesAreaCode;
            acc.RemoveCountryCode = Settings.Default.AreaCodesRemoveCountryCode;
            acc.RemoveAreaCode = Settings.Default.AreaCodesRemoveAreaCode;
            return acc;
        }

        public static InternalDB.ConversionNumbers.WRONG_AC ValidateAreaCodesConf()
        {
            return CreateAreaCodesConf().Validate();
        }

        /// <summary>"[00 - 49][0 - 89]": international access and country code, local access and area code.</summary>
        public static string FormatHumanReadableAreaCodes()
        {
            if (!Settings.Default.AreaCodesUseObleniaSettings)
                return Oblenia.Wording.CommonWording.UI_F_SET_AC_DIALING_RULES;
            return string.Format("[{0} - {1}][{2} - {3}]", Settings.Default.AreaCodesInternationalAccessCode, Settings.Default.AreaCodesCountryCode,
                Settings.Default.AreaCodesLocalAccessCode, Settings.Default.AreaCodesAreaCode);
        }

        #endregion

        #region keeping the stored settings usable

        /// <summary>On the first run of a new version, takes over the settings the previous version stored.</summary>
        public static void AutoUpgrade()
        {
            if (!Settings.Default.FirstRun)
                return;
            // Mono keeps no earlier version's settings (GetPreviousVersion is not implemented there), and its
            // Upgrade would store every setting empty
            try {
                if (Settings.Default.GetPreviousVersion("FirstRun") != null)
                    Settings.Default.Upgrade();
            } catch (NotImplementedException) {
            }
            Settings.Default.FirstRun = false;
            Settings.Default.Save();
        }

        /// <summary>Puts a stored value that names no choice of its setting back to the default.</summary>
        public static void Sanitize()
        {
            if (!Enum.IsDefined(typeof(PictureResizeModeEnum), Settings.Default.PictureResizeMode ?? ""))
                Settings.Default.PictureResizeMode = PictureResizeModeEnum.ResizeEdit.ToString();
            // the contact settings page binds the special date to the name ToString gives, which for a value with
            // aliases ("AsAnniversary" = Anniversary) is the runtime's choice
            Settings.Default.SpecialDateMapping = SpecialDateMapping.ToString();
        }

        #endregion

        #region contact synchronisation

        /// <summary>The parameters of a contact sync as the user set them.</summary>
        public static SynchronizationParameters CreateSynchronizationParameters()
        {
            return new SynchronizationParameters(Settings.Default.AddNewPCContacts, Settings.Default.AddNewHSContacts,
                (ConflictResolveType)Enum.Parse(typeof(ConflictResolveType), Settings.Default.ConflictResolving), CreateAreaCodesConf());
        }

        /// <summary>The choices of automatic conflict resolving, with their wording.</summary>
        public static List<KeyValuePair<ConflictResolveType, string>> ConflictsResolveTypes()
        {
            return new List<KeyValuePair<ConflictResolveType, string>> {
                new KeyValuePair<ConflictResolveType, string>(ConflictResolveType.UsePC, CommonWording.UI_TEXT_CONFRES_PCTOHS),
                new KeyValuePair<ConflictResolveType, string>(ConflictResolveType.UseHS, CommonWording.UI_TEXT_CONFRES_HSTOPC),
            };
        }

        /// <summary>Which PC date the handset's special date stands for; Anniversary for a value naming neither.</summary>
        public static MapSpecialDate SpecialDateMapping
        {
            get
            {
                try {
                    return (MapSpecialDate)Enum.Parse(typeof(MapSpecialDate), Settings.Default.SpecialDateMapping);
                } catch (Exception) {
                    return MapSpecialDate.Anniversary;
                }
            }
        }

        #endregion
    }
}
