/*
 * Provides the number-conversion page of the settings dialog, which offers two modes: Windows
 * dialing rules through TAPIManager, or the program's own rules held in four code text boxes and
 * two "remove" check boxes. Those controls are bound to application settings in the constructor,
 * and clearing of text boxes is held off until binding is done. Paired handlers keep the two radio
 * buttons opposite and keep the check boxes consistent: removing the area code implies removing
 * the country code. A picker dialog fills all fields from a fixed list of country presets.
 * Whenever the page is entered, the stored configuration is validated and a balloon hint points at
 * the faulty text box until a timer hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZALRIRO.UI.Properties;
using Oblenia.Wording;
using Melvinor.UI;
using System.Drawing;
using InternalDB.AC;
using InternalDB;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Anwenderseitig einstellbare Einstellungen für die Konvertierung der Rufnummern (Vorwahlen).
    /// </summary>
    public partial class ViewSettAreaCodes : UserControl, ISettingsPage
    {
        /// <summary>
        /// Konstruktor der Vorwahleinstellungen
        /// </summary>
        /// <remarks>
        /// Hier können die falschen Nummerkonverierungseinstellungen geholt werden
        /// Wenn sie vorhanden sind, dann kann man einen Hinweis dazu für den User aussetzen, wie am besten zu helfen ist
        /// </remarks>
        public ViewSettAreaCodes(ConversionNumbers.WRONG_AC wac)
            : this()
        {
            // Runs after this() so that the controls exist and the bound settings are loaded
            // before validation picks a field to focus and hint at.
            ValidateAreaCodesConfHint();
        }

        /// <summary>
        /// Pairs an AreaCodeConfig with a display string, and ToString returns that string, so a
        /// ListBox bound to a list of these shows the string as each item's text.
        /// </summary>
        public class AreaCodeConfigView
        {
            AreaCodeConfig _areaCodesConfig;
            string _countryName;

            public AreaCodeConfig AreaCodeConfig
            {
                get
                {
                    return _areaCodesConfig;
                }
            }

            /// <summary>
            /// Delegates to the single-config constructor, so the copy shares the same config
            /// reference. Its name is rebuilt from config.CountryName and is not copied from the
            /// source, so a source built with an explicit name can display differently from its
            /// copy.
            /// </summary>
            public AreaCodeConfigView(AreaCodeConfigView configView)
                : this(configView._areaCodesConfig)
            {
            }

            public AreaCodeConfigView(AreaCodeConfig config)
            {
                _areaCodesConfig = config;
                // The display name is "$" followed by the config's CountryName.
                _countryName = "$" + config.CountryName;
            }

            public AreaCodeConfigView(string countryName, AreaCodeConfig config)
            {
                _areaCodesConfig = config;
                // The name is used exactly as given; the factory passes CommonWording strings
                // here.
                _countryName = countryName;
            }

            /// <summary>
            /// Builds the same "$"-prefixed form as the single-config constructor, but from a
            /// Country value's ToString.
            /// </summary>
            private static string ResolveLocalizedCountryName(Country countryName)
            {
                return "$" + countryName.ToString();
            }

            public override string ToString()
            {
                return _countryName;
            }

            /// <summary>
            /// Equality compares only the wrapped configs and ignores the display name, so two
            /// views with different names over equal configs are equal. The exact-type check makes
            /// an instance of a derived type unequal to a base instance.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                AreaCodeConfigView other = (AreaCodeConfigView)obj;
                return (this._areaCodesConfig.Equals(other._areaCodesConfig));
            }
        }

        public class AreaCodeConfigViewFactory
        {
            /// <summary>
            /// Every call builds new views and configs, so callers never share instances. "Other"
            /// is the first entry, followed by the country presets, and the USA entry is the one
            /// whose first code string is not "00".
            /// </summary>
            public static List<AreaCodeConfigView> GetAreaCodeConfigViews()
            {
                return new List<AreaCodeConfigView>{
                    new AreaCodeConfigView(CommonWording.COUNTRY_OTHER, 
                        new AreaCodeConfig(Country.Other, "00","", "", "",false, false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_ARGENTINA, 
                        new AreaCodeConfig(Country.Argentina, "00","54", "0", "",true, false)),	
                    new AreaCodeConfigView (CommonWording.COUNTRY_AUSTRIA, 
                        new AreaCodeConfig(Country.Austria, "00","43", "0", "",true, false)),
                    new AreaCodeConfigView(CommonWording.COUNTRY_BELGIUM, 
                        new AreaCodeConfig(Country.Belgium, "00","32", "0", "",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_BRAZIL, 
                        new AreaCodeConfig(Country.Brazil, "00","55", "0", "",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_CROATIA, 
                        new AreaCodeConfig(Country.Croatia, "00","385", "0", "",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_CZECH_REPUBLIC, 
                        new AreaCodeConfig(Country.Czech_Republic, "00","420", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_DENMARK, 
                        new AreaCodeConfig(Country.Denmark, "00","45", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_FINLAND, 
                        new AreaCodeConfig(Country.Finland, "00","358", "0", "",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_FRANCE, 
                        new AreaCodeConfig(Country.France, "00","33", "0", "",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_GERMANY, 
                        new AreaCodeConfig(Country.Germany, "00","49", "0", "",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_GREAT_BRITAIN, 
                        new AreaCodeConfig(Country.Great_Britain, "00","44", "0", "",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_GREECE, 
                        new AreaCodeConfig(Country.Greece, "00","30", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_ITALIA, 
                        new AreaCodeConfig(Country.Italia, "00","39", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_NETHERLANDS, 
                        new AreaCodeConfig(Country.Netherlands, "00","31", "0","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_NORWAY, 
                        new AreaCodeConfig(Country.Norway, "00","47", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_POLAND, 
                        new AreaCodeConfig(Country.Poland, "00","48", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_PORTUGAL, 
                        new AreaCodeConfig(Country.Portugal, "00","351", "","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_RUSSIA, 
                        new AreaCodeConfig(Country.Russia, "00","7", "0","",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_SLOVAKIA, 
                        new AreaCodeConfig(Country.Slovakia, "00","421", "0", "",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_SLOVENIA, 
                        new AreaCodeConfig(Country.Slovenia, "00","386", "0", "",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_SPAIN, 
                        new AreaCodeConfig(Country.Spain, "00","34", "","",true, false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_SWEDEN, 
                        new AreaCodeConfig(Country.Sweden, "00","46", "0","",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_SWITZERLAND, 
                        new AreaCodeConfig(Country.Switzerland, "00","41", "0","",true,false)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_TURKEY, 
                        new AreaCodeConfig(Country.Turkey, "00","90", "0","",true,true)),
                    new AreaCodeConfigView (CommonWording.COUNTRY_USA, 
                        new AreaCodeConfig(Country.USA, "011","1", "1","",true,false)),
                };
            }

            /// <summary>
            /// Wraps each config from AreaCodeConfigFactory in a view, keeping the factory's order.
            /// Because the single-config constructor is used, each display name is "$" plus the
            /// config's CountryName.
            /// </summary>
            public static List<AreaCodeConfigView> GetAreaCodeConfigViewsOld()
            {
                List<AreaCodeConfig> lac = AreaCodeConfigFactory.GetAreaCodeConfigs();
                List<AreaCodeConfigView> lacv = new List<AreaCodeConfigView>();
                foreach (AreaCodeConfig ac in lac)
                {
                    lacv.Add(new AreaCodeConfigView(ac));
                }
                return lacv;
            }
        }

        /// <summary>
        /// Created once per type and shared by every instance; ISettingsPage.Icon returns it.
        /// </summary>
        private static System.Drawing.Image icon = ViewSettings.CreateIcon("icon_ac");

        /// <summary>
        /// Modal country picker. OnLoad fills it with the preset list and places a list box and an
        /// OK button inside the base form's _pnMaster panel. After ShowDialog returns OK, the
        /// caller reads SelectedCountry.
        /// </summary>
        private class IntFormSelectCountry : ObleniaForm
        {
            private System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
            private System.Windows.Forms.Button okButton = new System.Windows.Forms.Button();

            /// <summary>
            /// Default constructor
            /// </summary>
            public IntFormSelectCountry()
            {
                StartPosition = FormStartPosition.CenterParent;
            }

            /// <summary>
            /// Overridden to do initial control binding
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                // A fresh preset list is bound on each load.
                lb.DataSource = ViewSettAreaCodes.AreaCodeConfigViewFactory.GetAreaCodeConfigViews();

                // Setting DialogResult before Close makes ShowDialog return OK, the only result
                // the caller acts on, so a double-click on the list counts as a confirmation just
                // like the button.
                lb.DoubleClick += delegate { this.DialogResult = DialogResult.OK; Close(); };
                okButton.Click += delegate { this.DialogResult = DialogResult.OK; Close(); };

                this._pnMaster.Controls.Add(this.okButton);
                this._pnMaster.Controls.Add(this.lb);

                okButton.Text = CommonWording.UI_G_OK_NOAMP;
                okButton.UseVisualStyleBackColor = true;
                okButton.ForeColor = System.Drawing.Color.Black;

                // The list and the button are sized from the panel's current size with a 6-pixel
                // inset, and both are anchored so they grow with the form.
                lb.Location = new Point(6, 6);
                lb.Size = new Size(_pnMaster.Width - 12, _pnMaster.Height - 30 - 12);
                lb.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                okButton.Location = new Point(6, _pnMaster.Height - 12 - 30);
                okButton.Size = new Size(_pnMaster.Width - 12, 30);
                okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                StartPosition = FormStartPosition.CenterParent;
                Text = CommonWording.UI_F_SET_AC_GETRULESFROMCOUNTRY;
                // The form cannot be shrunk below the panel's size at load time.
                MinimumSize = _pnMaster.Size;
                this.AutoScaleMode = AutoScaleMode.None;
            }

            /// <summary>
            /// Returns the selected country.
            /// 
            /// The data model is set to a list of AreaCodeConfigViews, so a cast is ok
            /// </summary>
            public AreaCodeConfigView SelectedCountry
            {
                get
                {
                    // Returns null when no item is selected, because the as-cast yields null
                    // instead of throwing.
                    return (lb.SelectedItem as AreaCodeConfigView);
                }
            }
        }

        /// <summary>
        /// Für die Correction bestehender Werte
        /// </summary>
        public class AreaCodesValueCorrector : SettingsSupport.IValueCorrector<string>
        {
            /// <summary>
            /// Bound to all four code text boxes in the constructor, so each of them passes its
            /// value through ConversionNumbers.ValidateStringToNumber.
            /// </summary>
            public string CheckAndCorrect(string value)
            {
                return ConversionNumbers.ValidateStringToNumber(value);
            }
        }

        public ViewSettAreaCodes()
        {
            // Clearing stays suppressed until the constructor finishes, so check-box events raised
            // by binding, and the explicit call below, cannot wipe code values just loaded from
            // settings. The finally block re-enables clearing even if initialization throws.
            _allowSetCodeValueInTextBoxClear = false;
            try { 
                InitializeComponent();

                // Runs alongside the designer-wired handler. TAPI is initialized lazily, only when
                // the Windows mode is chosen. If initialization throws, the radio button itself is
                // disabled so that mode cannot be picked again.
                _rbConvertUsingWindows.CheckedChanged += delegate
                {
                    _btnWindowsAreaCodes.Enabled = _rbConvertUsingWindows.Checked;
                    if (_rbConvertUsingWindows.Checked)
                    {
                        try
                        {
                            Cursor = Cursors.WaitCursor;
                            if (!TAPIManager.IsValid)
                            {
                                TAPIManager.Initialize();
                            }
                        }
                        catch (Exception)
                        {
                            // TapiManager not available cannot create native com objects
                            // Disable option useWindowsDialingRules

                            _rbConvertUsingWindows.Enabled = false;
                        }
                        finally
                        {
                            Cursor = Cursors.Arrow;
                        }
                    }
                };
                // Disabling the panel disables every rule control inside it, so the own-rules
                // fields are only editable in that mode.
                _rbConvertUsingOblenia.CheckedChanged += delegate { _pnlConvertUsingOblenia2.Enabled = _rbConvertUsingOblenia.Checked; };
                _cbRemoveCountryCode.CheckedChanged += new EventHandler(EhCbRemoveXCheckedChanged);
                _cbRemoveAreaCode.CheckedChanged += new EventHandler(EhCbRemoveXCheckedChanged);

                SettingsSupport.IValueCorrector<string> acvc = new AreaCodesValueCorrector();

                // The same setting is bound to both radio buttons, with false passed for the
                // Windows button and true for the other.
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesUseObleniaSettings, _rbConvertUsingWindows, false);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesUseObleniaSettings, _rbConvertUsingOblenia, true);
                // One corrector instance is shared by the four text-box bindings.
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesAreaCode, _tbAreaCode, acvc);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesCountryCode, _tbCountryCode, acvc);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesInternationalAccessCode, _tbInterAccessCode, acvc);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesLocalAccessCode, _tbLocalAccessCode, acvc);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesRemoveAreaCode, _cbRemoveAreaCode);
                SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.AreaCodesRemoveCountryCode, _cbRemoveCountryCode);

                // Handlers run only on a change. If the bound values match the designer defaults
                // (own rules checked), no event fires, so the enabled states are set directly
                // here; for example, the Edit button is disabled.
                _btnWindowsAreaCodes.Enabled = _rbConvertUsingWindows.Checked;
                _pnlConvertUsingOblenia2.Enabled = _rbConvertUsingOblenia.Checked;

                // Applies the check-box rules once to set the text boxes' enabled states; clearing
                // is still suppressed at this point.
                EhCbRemoveXCheckedChanged(this, EventArgs.Empty);
                _previous_cbRemoveAreaCode = _cbRemoveAreaCode.Checked;
                _previous_cbRemoveCountryCode = _cbRemoveCountryCode.Checked;
            } finally {
                _allowSetCodeValueInTextBoxClear = true;
            }
        }
        /// <summary>
        /// Last seen check states, which let the handler tell which box was just checked or
        /// unchecked.
        /// </summary>
        private bool _previous_cbRemoveAreaCode;
        private bool _previous_cbRemoveCountryCode;

        /// <summary>
        /// Keeps the rule that removing the area code implies removing the country code. Example:
        /// from both unchecked, checking area code forces country code on. From both checked,
        /// unchecking country code forces area code off, and the three dependent boxes are disabled
        /// and cleared.
        /// </summary>
        private void EhCbRemoveXCheckedChanged(object sender, EventArgs args)
        {
            try
            {
                // Setting Checked below raises this handler again, and this guard makes that
                // nested call return at once. Because the return is inside try, the nested call
                // still runs the finally block, which refreshes the previous states and clears the
                // flag.
                if (_insideEhCbRemoveXCheckedChanged) return;
                _insideEhCbRemoveXCheckedChanged = true;
                if (_cbRemoveAreaCode.Checked && !_previous_cbRemoveAreaCode)
                {
                    _cbRemoveCountryCode.Checked = true;
                }
                if (!_cbRemoveCountryCode.Checked && _previous_cbRemoveCountryCode)
                {
                    _cbRemoveAreaCode.Checked = false;
                }
                // Country code and local access code follow the remove-country box, and area code
                // follows the remove-area box. The international access code is not touched and
                // stays enabled.
                SetCodeValueInTextBox(_tbCountryCode, _cbRemoveCountryCode.Checked);
                SetCodeValueInTextBox(_tbLocalAccessCode, _cbRemoveCountryCode.Checked);
                SetCodeValueInTextBox(_tbAreaCode, _cbRemoveAreaCode.Checked);
            }
            finally
            {
                _previous_cbRemoveAreaCode = _cbRemoveAreaCode.Checked;
                _previous_cbRemoveCountryCode = _cbRemoveCountryCode.Checked;
                _insideEhCbRemoveXCheckedChanged = false;
            }
        }

        private bool _insideEhCbRemoveXCheckedChanged = false;
        /// <summary>
        /// True outside the constructor, which lowers it during initialization.
        /// </summary>
        private bool _allowSetCodeValueInTextBoxClear = true;

        /// <summary>
        /// Enables the box when val is true. Otherwise it disables the box and also clears its
        /// text, unless clearing is currently suppressed.
        /// </summary>
        private void SetCodeValueInTextBox(TextBox tb, bool val)
        {
            tb.Enabled = val;
            if (!val && _allowSetCodeValueInTextBoxClear)
            {
                tb.Text = "";
            }
        }

        /// <summary>
        /// Overridden to update the wording
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Replaces the designer texts with CommonWording strings each time the control loads.
            UpdateWording();
        }
        /// <summary>
        /// Wording
        /// </summary>
        private void UpdateWording()
        {
            lblAreaCodesExplanation.Text = CommonWording.UI_NUMBER_EXPLAIN;
            lblMoreInformation.Text = CommonWording.UI_G_MORE_INFO;
            lblInternationalAccessCodes.Text = CommonWording.UI_IAC;
            lblLocalAccessCodes.Text = CommonWording.UI_NAC;
            _cbRemoveAreaCode.Text = CommonWording.UI_F_SET_AC_REMOVE_AC;
            _cbRemoveCountryCode.Text = CommonWording.UI_F_SET_AC_REMOVE_CC;
            _rbConvertUsingOblenia.Text = CommonWording.UI_F_SET_AC_CONVERT_OBLENIA;
            _rbConvertUsingWindows.Text = CommonWording.UI_F_SET_AC_DIALING_RULES;
            _btnWindowsAreaCodes.Text = CommonWording.UI_G_EDIT;
            _btnGetRulesByCountry.Text = CommonWording.UI_F_SET_AC_GETRULESFROMCOUNTRY;

            _gbGeneral.Text = CommonWording.UI_G_GENERAL;

            // ShowHint reads these texts back through GetToolTip, so a hint carries its text only
            // once OnLoad has set them.
            setToolTip(_toolTip, _tbInterAccessCode, CommonWording.UI_LDAC_TOOLTIP);
            setToolTip(_toolTip, _tbCountryCode, CommonWording.UI_IAC_TOOLTIP);
            setToolTip(_toolTip, _tbLocalAccessCode, CommonWording.UI_LAC_TOOLTIP);
            setToolTip(_toolTip, _tbAreaCode, CommonWording.UI_NAC_TOOLTIP);
            setToolTip(_toolTip, _btnWindowsAreaCodes, CommonWording.UI_F_SET_AC_DIALING_RULES);
        }

        void setToolTip(ToolTip tt, Control c, string msg)
        {
            tt.SetToolTip(c, msg);
        }

        private void _btnWindowsAreaCodes_Click(object sender, EventArgs ea)
        {
            try
            {
                // Handle is passed as the owner window of the dialog.
                TAPIManager.ShowTranslateDialog(Handle);
            }
            catch (Exception)
            {
                // Tapidienst entweder nicht gestartet oder fehlerhaft; Dialog wird nicht angezeigt.
            }
        }

        private void lblMoreInformation_Click(object sender, EventArgs e)
        {
            // Opens the same topic that HelpTopic reports, so the two strings must match.
            HelpFileContext.Show(this, HelpFileContext.HelpFile, "Main_Application-Settings-Area_codes_tab.htm");
        }

        string ISettingsPage.HelpTopic
        {
            get
            {
                return "Main_Application-Settings-Area_codes_tab.htm";
            }
        }

        string ISettingsPage.Label
        {
            get
            {
                return CommonWording.UI_NUMBERS;
            }
        }

        System.Drawing.Image ISettingsPage.Icon
        {
            get
            {
                return ViewSettAreaCodes.icon;
            }
        }

        /// <summary>
        /// The settings host receives this control itself as the page content.
        /// </summary>
        Control ISettingsPage.Control
        {
            get
            {
                return this;
            }
        }

        void ISettingsPage.OnEnter()
        {
            ValidateAreaCodesConfHint();

            // Setting Size raises a resize and a relayout. Each entry narrows the control by one
            // pixel from its current width; for example, 359x426 becomes 358x426.
            Size s = this.Size;
            this.Size = new Size(s.Width - 1, s.Height);
        }

        void ISettingsPage.OnLeave()
        {
            // Hides any pending hint so it does not remain over another page.
            HideTooltip();
        }

        /// <summary>
        /// Maps the validation result to the control that should receive the hint. No fault,
        /// NotWrongAsWrong and any unlisted value give null.
        /// </summary>
        private Control GetHintForAreaCodes()
        {
            switch (SettingsSupport.ValidateAreaCodesConf())
            {
                case ConversionNumbers.WRONG_AC.InternationalAreaCode:
                    return _tbInterAccessCode;
                case ConversionNumbers.WRONG_AC.CountryCode:
                    return _tbCountryCode;
                case ConversionNumbers.WRONG_AC.LocalAccessCode:
                    return _tbLocalAccessCode;
                case ConversionNumbers.WRONG_AC.AreaCode:
                    return _tbAreaCode;
                case ConversionNumbers.WRONG_AC.WindowsDialingRulesError:
                    return _btnWindowsAreaCodes;
                case ConversionNumbers.WRONG_AC.NotWrongAsWrong:
                    return null;
                default:
                    return null;
            }
        }

        private void ShowHint(Control c)
        {
            // Shows the control's own tooltip text as a balloon; the timer, set to 5000 ms in the
            // designer, hides it afterwards.
            _toolTip.Show(_toolTip.GetToolTip(c), c);
            _timerTooltipHide.Start();
        }

        private void HideTooltip()
        {
            try
            {
                // Any exception raised while hiding is ignored, so leaving the page or a timer
                // tick never fails because of it.
                foreach (Control c in new Control[] { _tbAreaCode, _tbCountryCode, _tbInterAccessCode, _tbLocalAccessCode })
                {
                    _toolTip.Hide(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// With no faulty field, the tooltip on this control is hidden. Otherwise the faulty text
        /// box receives focus and its hint. The loop matches only the four text boxes, so a hint is
        /// shown only when the result names one of them.
        /// </summary>
        private void ValidateAreaCodesConfHint()
        {
            Control[] cs = new Control[] { _tbAreaCode, _tbCountryCode, _tbInterAccessCode, _tbLocalAccessCode };

            Control activeControl = GetHintForAreaCodes();
            if (activeControl == null)
            {
                _toolTip.Hide(this);
            }
            foreach (Control c in cs)
            {
                if (c == activeControl)
                {
                    ActiveControl = c;                    
                    c.Select();

                    ShowHint(c);
                }
            }
        }

        private void _btnGetRulesByCountry_Click(object sender, EventArgs e)
        {
            // Disposed after use; SelectedCountry is read while the form still exists.
            using (ViewSettAreaCodes.IntFormSelectCountry form = new IntFormSelectCountry())
            {
                if (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    AreaCodeConfigView selectedCountry = form.SelectedCountry;
                    // The check boxes are set before the text boxes. Their change events can
                    // disable and clear the text boxes, so setting the texts afterwards keeps the
                    // preset values.
                    _cbRemoveAreaCode.Checked = selectedCountry.AreaCodeConfig.RemoveAreaCode;
                    _cbRemoveCountryCode.Checked = selectedCountry.AreaCodeConfig.RemoveCountryCode;
                    _tbAreaCode.Text = selectedCountry.AreaCodeConfig.AreaCode;
                    _tbCountryCode.Text = selectedCountry.AreaCodeConfig.CountryCode;
                    _tbInterAccessCode.Text = selectedCountry.AreaCodeConfig.InternationalAccessCode;
                    _tbLocalAccessCode.Text = selectedCountry.AreaCodeConfig.LocalAccessCode;
                }
            }
        }

        private void _timerTooltipHide_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes it fire once per shown hint.
            _timerTooltipHide.Stop();
            HideTooltip();
        }

        /// <summary>
        /// Shared by both radio handlers, so a change made by one does not bounce back from the
        /// other.
        /// </summary>
        private bool _insideCheckedChanged = false;

        /// <summary>
        /// The two radio buttons are in different layout panels, so they are not siblings in one
        /// container. This handler and its partner keep exactly one of them checked.
        /// </summary>
        private void _rbConvertUsingWindows_CheckedChanged(object sender, EventArgs e)
        {
            if (_insideCheckedChanged)
            {
                return;
            }
            try
            {
                _insideCheckedChanged = true;
                // Example: checking the Windows button sets the other button to false. Its mirror
                // handler returns at once because of the flag, while its anonymous handler still
                // disables the rules panel.
                _rbConvertUsingOblenia.Checked = !_rbConvertUsingWindows.Checked;
            }
            finally
            {
                _insideCheckedChanged = false;
            }
        }

        private void _rbConvertUsingOblenia_CheckedChanged(object sender, EventArgs e)
        {
            if (_insideCheckedChanged)
            {
                return;
            }
            try
            {
                _insideCheckedChanged = true;
                // Mirror of the Windows handler: the Windows button always takes the opposite
                // state of this one.
                _rbConvertUsingWindows.Checked = !_rbConvertUsingOblenia.Checked;
            }
            finally
            {
                _insideCheckedChanged = false;
            }
        }
    }
}
