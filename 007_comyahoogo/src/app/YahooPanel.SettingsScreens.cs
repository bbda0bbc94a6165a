/*
 * Builds the layouts for a set of panel screens: contact search, country selection, help, update
 * notice, general settings, units and night-time options. Each create method makes a new Layout,
 * registers this panel as its layout and command listener, adds controls tagged with action ids
 * and command sets, and returns it. Some state lives across calls: the contact search edit control
 * and its text are kept between rebuilds, createChooseCountry leaves the chosen country's row data
 * in m_countryCodes, and createGeneralSettings consumes the one-shot m_resetByteCounter flag. The
 * static buildString fills named [placeholders] in string-table text.
 */
using System;
using System.Collections.Generic;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.net;
using Command = javax.microedition.lcdui.Command;

namespace com.yahoo.go.app
{
    public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
    {
        /// <summary>
        /// Builds the contact search screen. The header rows depend on m_useFlickrContacts. A
        /// single line-edit control is created on the first call and reused by every later rebuild,
        /// so its observer, commands and typed text persist. addContactsToLayout returns a flag,
        /// and comparing it with the previous flag decides how much of the screen to redraw.
        /// </summary>
        private Layout createFindContact()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);

            if (m_useFlickrContacts) {
                string addMyFriendsMenuLabel = Str.t[994];
                var addToGroupControl = new FTIControl(addMyFriendsMenuLabel, null, 2, -1, STATEFLAG_HIDE_ONESEARCH);
                layout.addChild(addToGroupControl);
            } else {
                string imageLocator = "yicon://action/add";
                ImageHolder imageHolder = IconManager.getImageHolder(imageLocator, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);

                // An invisible spacer followed by a visible one puts space above the add row in
                // the non-Flickr layout.
                layout.addChild(new SpacerControl().setVisibility(false));
                layout.addChild(new SpacerControl());
                // The add-row label comes from one of two string-table entries, chosen by whether
                // the contacts manager is in phone-number mode.
                int num = 1432;
                if (ContactsManager.s_PhoneNumberMode) {
                    num = 603;
                }
                var addInviteControl = new FTIControl("\u001Bi:0\u001B" + Str.t[num], new ImageHolder[] { imageHolder }, 0, -1, 1);
                addInviteControl.setActionId(EXT_ACTION_CONTACT_ADD);
                addInviteControl.setVerticalAlignment(3);

                layout.addChild(addInviteControl);
                layout.addChild(new SpacerControl());

                string addMyFriendsMenuLabel = Str.t[958];
                var addToGroupControl = new FTIControl(addMyFriendsMenuLabel, null, 2, -1, STATEFLAG_HIDE_ONESEARCH);
                layout.addChild(addToGroupControl);
            }

            // The control is built only once. Later calls skip construction and reuse the existing
            // instance and its command set.
            if (m_editControl == null) {
                m_editControl = new LineEditControl(STATEFLAG_HIDE_MENU_GLOBAL, (string)null, m_contactSearchString, LineEditControl.INPUT_STANDARD | LineEditControl.INPUT_NUMBERS);
                // Text-changed notifications are switched off during multitap entry, so the
                // observer (this panel) is not told about each intermediate multitap character.
                m_editControl.enableFireTextChangedDuringMultitap(false);
                m_editControl.setObserver(this);
                m_editControl.setActionId(251);

                Command[] lineEditCmds;
                // In Flickr mode the edit commands are Back plus a second command: a cached cancel
                // command on non-BB menu styles, or command id 772 on BB style. The Vector is then
                // copied into a Command array. Otherwise assignLineEditCmds supplies the set.
                if (m_useFlickrContacts) {
                    var cmds = new javaNet.util.Vector();
                    cmds.addElement(PanelController.id2cmd(CID_BACK));

                    if (!PhoneConstants.BBMenuStyle) {
                        // Created lazily and kept in a field, so repeated rebuilds reuse one
                        // cancel command instance rather than making a new one each time.
                        if (m_cancelCommand == null) {
                            m_cancelCommand = new CommandEx(Str.t[13], 4, 0, 0);
                        }
                        cmds.addElement(m_cancelCommand);
                    } else {
                        cmds.addElement(PanelController.id2cmd(772));
                    }

                    lineEditCmds = new Command[cmds.size()];
                    cmds.CopyTo(lineEditCmds);
                } else {
                    lineEditCmds = assignLineEditCmds();
                }

                assignCommands(m_editControl, lineEditCmds);
            } else if (m_editControl.getText() != null) {
                m_contactSearchString = m_editControl.getText();
            }
            layout.addChild(m_editControl);

            m_filterControlIsFocused = true;
            // addContactsToLayout receives the layout, the edit control and the search text. Its
            // boolean result is stored in m_contacSelectIsShown for the next rebuild.
            bool valid_format = addContactsToLayout(layout, m_editControl, m_contactSearchString);
            // If the flag changed since the last build, the whole screen is redrawn. Otherwise
            // only this layout is redrawn.
            if (valid_format != m_contacSelectIsShown) {
                SkinManager.inst().redrawScreen();
            } else {
                SkinManager.inst().redrawControl(layout);
            }
            m_contacSelectIsShown = valid_format;
            // The edit control is selected last, after all children exist, so focus starts in the
            // search field.
            layout.selectItem(m_editControl);

            return layout;
        }

        /// <summary>
        /// Builds the country chooser as a drop-down of rows from the international data, filtered
        /// by the released list. The preselected row is found by trying these sources in order,
        /// each only if the previous one found nothing: the preselectedINTL property, the
        /// favouriteINTL property matched against the phone locale, the English US/GB rule, and the
        /// locale mapping table. If none matches, the first row is used. Each row's attribute is a
        /// string array with the country code at [0], the display name at [1] and the language code
        /// at [2], as in the built-in fallback row.
        /// </summary>
        private Layout createChooseCountry()
        {
            // Cleared first. It is always reassigned below, either from the first row or from
            // whichever row gets preselected.
            m_countryCodes = null;
            Fonts.inst().initialize(true, false);
            RallaLin.setStatusBarTitle(Str.t[40]);

            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);

            var commands = new System.Collections.Generic.List<int>();
            commands.Add(Util.getCSKStringID() | COK);
            commands.Add(13);
            layout.setCommands(PanelController.id2cmd(commands.ToArray()));

            string[][] intlRows = Util.loadIntlData();
            System.Collections.Generic.List<FTIControl> list = new System.Collections.Generic.List<FTIControl>();
            // A null released list means no filtering, so every non-null intl row is accepted by
            // the condition below.
            javaNet.util.Vector releasedIntl = Util.loadIntlListFromJAD();
            // An exception from any row, such as a row with fewer than three entries, ends the
            // loop. The rows added before it are kept.
            try {
                if (intlRows != null) {
                    // While flag is true, non-Latin-language rows the phone cannot display are
                    // skipped. The first accepted non-Latin row whose name starts with a non-Latin
                    // character switches the font language and clears flag. After that, no support
                    // check is made, so later non-Latin rows are added as they are.
                    bool flag = true;
                    for (int i = 0; i < intlRows.Length; i++) {
                        if (intlRows[i] != null && (releasedIntl == null || releasedIntl.contains(intlRows[i][0]))) {
                            string[] r5 = intlRows[i];
                            if (flag && Fonts.isNonLatinLanguage(r5[2])) {
                                if (!Fonts.isNonLatinFontSupportedByPhone(r5[2])) {
                                    continue;
                                }
                                if (!Fonts.isLatinChar(r5[1][0])) {
                                    Fonts.inst().setLanguageCode(r5[2], true);
                                    flag = false;
                                }
                            }

                            // The whole row array is attached as the attribute so that later
                            // matching can read the country code at index 0.
                            FTIControl fTIControl = new FTIControl(r5[1], null, 0, -1, 2305);
                            fTIControl.setAttribute(r5);
                            list.Add(fTIControl);
                        }
                    }
                }
            } catch (Exception) { }

            FTIControl[] countryRows = null;
            // With no usable rows, a single United States row is created. This guarantees that
            // countryRows[0] exists for the default selection and for index 0 below.
            if (list.Count != 0) {
                countryRows = list.ToArray();
            } else {
                countryRows = new FTIControl[1];
                countryRows[0] = new FTIControl("United States", null, 0, -1, 1);
                countryRows[0].setAttribute(new string[] { "us", "United States", "en", "US" });
            }

            m_countryCodes = (string[])countryRows[0].getAttribute();

            int index = -1;
            // The property is compared case-insensitively with each row's code. The first match is
            // preselected, its row gets action id 1638, and its data goes into m_countryCodes.
            string propVal = RallaLin.getRallaLinAppProperty("preselectedINTL");
            if (propVal != null) {
                for (int i = 0; i < countryRows.Length; i++) {
                    string[] a = (string[])countryRows[i].getAttribute();
                    if (propVal.ToUpper().Equals(WMUtils.SafeToUpper(a[0]))) {
                        index = i;
                        countryRows[i].setActionId(1638);
                        m_countryCodes = a;
                        break;
                    }
                }
            }

            string[] phoneLocale = Util.getPhoneLocale();
            if (index == -1 && phoneLocale != null && phoneLocale.Length > 0) {
                // The favouriteINTL property holds entries separated by ';'. Each entry is
                // code=language or code=language=region; any other part count is ignored, and a
                // repeated code keeps its last entry. For example, "uk=en=GB;de=de" maps uk to
                // [en, GB] and de to [de].
                string textVal = RallaLin.getRallaLinAppProperty("favouriteINTL");
                if (textVal != null) {
                    var favourites = new System.Collections.Generic.Dictionary<string, string[]>();
                    string[] favouriteEntries = Util.split(textVal, ';');
                    if (favouriteEntries != null) {
                        for (int i = 0; i < favouriteEntries.Length; i++) {
                            string[] entryParts = Util.split(favouriteEntries[i], '=');
                            if (entryParts != null) {
                                if (entryParts.Length == 2) {
                                    favourites[entryParts[0]] = new string[] { entryParts[1] };
                                } else if (entryParts.Length == 3) {
                                    favourites[entryParts[0]] = new string[] { entryParts[1], entryParts[2] };
                                }
                            }
                        }

                        for (int i = 0; i < countryRows.Length; i++) {
                            string[] a = (string[])countryRows[i].getAttribute();
                            string[] rightValuesArray = null;
                            if (favourites.ContainsKey(a[0])) {
                                rightValuesArray = favourites[a[0]];
                            }

                            if (rightValuesArray != null && rightValuesArray[0].ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[0]))) {
                                // The languages must already match. The row is then chosen if the
                                // two arrays together have fewer than four parts, meaning at least
                                // one side has no region (1+1, 1+2, 2+1), or if both have exactly
                                // two parts and the regions match. For example, favourite [en, GB]
                                // with phone locale [en, US] gives 2+2 = 4 with different regions,
                                // so there is no match.
                                if (rightValuesArray.Length + phoneLocale.Length < 4 || (rightValuesArray.Length == 2 && phoneLocale.Length == 2 && rightValuesArray[1].ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[1])))) {
                                    index = i;
                                    countryRows[i].setActionId(1638);
                                    m_countryCodes = a;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // English locales with a US or GB region look only for the "us" or "uk" row. If that
            // row is missing, the mapping-table branch is not tried, and the index falls back to
            // 0.
            if (index == -1 && phoneLocale != null && phoneLocale.Length > 0) {
                if (phoneLocale.Length > 1 && "en".ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[0]))
                    && ("us".ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[1])) || "gb".ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[1])))) {
                    string englishCode = "gb".ToUpper().Equals(WMUtils.SafeToUpper(phoneLocale[1])) ? "uk" : "us";
                    for (int i = 0; i < countryRows.Length; i++) {
                        string[] a = (string[])countryRows[i].getAttribute();
                        if (englishCode.ToUpper().Equals(WMUtils.SafeToUpper(a[0]))) {
                            index = i;
                            countryRows[i].setActionId(1638);
                            m_countryCodes = a;
                            break;
                        }
                    }
                } else {
                    // The region is trimmed and upper-cased and the language trimmed and
                    // lower-cased before building lookup keys. For example, language "fr" with
                    // region "CA" first looks up "frCA", then "CA", and then "fr".
                    string localeRegion = (phoneLocale.Length > 1 && phoneLocale[1] != null) ? phoneLocale[1].Trim().ToUpper() : null;
                    string key = null;
                    string localeLanguage = (phoneLocale[0] != null) ? phoneLocale[0].Trim().ToLower() : null;
                    var localeMap = Util.loadLocaleIntlMappingTable();
                    if (localeRegion != null && localeLanguage != null) {
                        var langRegionCodes = (string[])localeMap.get(localeLanguage + localeRegion);
                        // Only the first code of a language-plus-region or region entry is
                        // considered, and only if the released list is null or contains it.
                        if (langRegionCodes != null && langRegionCodes.Length > 0 && (releasedIntl == null || releasedIntl.contains(langRegionCodes[0]))) {
                            key = langRegionCodes[0];
                        }
                    }
                    if (localeRegion != null && key == null) {
                        var regionCodes = (string[])localeMap.get(localeRegion);
                        if (regionCodes != null && regionCodes.Length > 0 && (releasedIntl == null || releasedIntl.contains(regionCodes[0]))) {
                            key = regionCodes[0];
                        }
                    }
                    // The language-only entry can list several codes, and the first one in the
                    // configured list wins. The releasedIntl.size() check stops the loop at once when
                    // that list is empty.
                    if (localeLanguage != null && key == null) {
                        var languageCodes = (string[])localeMap.get(localeLanguage);
                        if (languageCodes != null && languageCodes.Length > 0) {
                            if (releasedIntl != null) {
                                for (int i = 0; releasedIntl.size() > 0 && i < languageCodes.Length; i++) {
                                    if (releasedIntl.contains(languageCodes[i])) {
                                        key = languageCodes[i];
                                        break;
                                    }
                                }
                            } else {
                                key = languageCodes[0];
                            }
                        }
                    }
                    // The found code is matched case-insensitively against the row codes. If no
                    // row carries it, index stays -1.
                    if (key != null) {
                        for (int i = 0; i < countryRows.Length; i++) {
                            string[] a = (string[])countryRows[i].getAttribute();
                            if (key.ToUpper().Equals(WMUtils.SafeToUpper(a[0]))) {
                                index = i;
                                countryRows[i].setActionId(1638);
                                m_countryCodes = a;
                                break;
                            }
                        }
                    }
                }
            }

            // With no preselection, the first row is shown. m_countryCodes then still holds that
            // row's data from the earlier assignment.
            if (index < 0) {
                index = 0;
            }

            // The closed drop-down shows the chosen row's text in its own control. Setting the
            // current index makes the open list start on that row.
            FTIControl control2 = new FTIControl(countryRows[index].getText(), null, 2, -1, 2305);
            DropDownControl2 countryDropDown = new DropDownControl2(control2, countryRows);
            countryDropDown.setActionId(EXT_ACTION_COUNTRY_CHOOSEN);
            countryDropDown.setCurrentSelectedIndex(index);

            FTIControl control4 = new FTIControl(Str.t[44], null, 2, -1, 2816);
            layout.addChild(control4);
            layout.addChild(countryDropDown);

            layout.addText(Str.t[45]);

            layout.addChild(new SpacerControl(3));
            FTIControl control5 = new FTIControl(Str.t[16], null, 0, -1, 1);
            control5.setActionId(252);
            layout.addChild(control5);
            layout.addChild(new SpacerControl(3));

            return layout;
        }

        /// <summary>
        /// Builds a static help screen with a bold title, two paragraphs and a single command.
        /// </summary>
        private Layout createScreenHelp()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(new Command[] { PanelController.id2cmd(12) });
            layout.addBoldText(Str.t[33]);
            layout.addText(Str.t[3]);
            layout.addText(Str.t[4]);
            return layout;
        }

        /// <summary>
        /// Replaces each [f1] in base with p1's text and each [f2] with p2's text. Bracketed names
        /// that match neither are copied unchanged, brackets included, and a '[' with no later ']'
        /// ends the scan, so the rest is copied as is. p1 and f1 must be non-null. If p2 is null,
        /// [f2] becomes an empty string.
        /// </summary>
        private static string buildString(string base_Renamed, string f1, object p1, string f2, object p2)
        {
            string p1Text = p1.ToString();
            string p2Text = "";
            // The initial capacity assumes each placeholder appears once. For example, base
            // "Version [CurrVer] -> [NewVer]" (29 characters) with p1 "1.0" and p2 "2.0" gives
            // (29-9)+3-8+3 = 18, which is exactly the length of "Version 1.0 -> 2.0". Repeated
            // placeholders only make the builder grow.
            int capacity = (base_Renamed.Length - (f1.Length + 2)) + p1Text.Length;
            if (f2 != null) {
                capacity -= f2.Length + 2;
                if (p2 != null) {
                    p2Text = p2.ToString();
                    capacity += p2Text.Length;
                }
            }
            // A negative capacity would make the StringBuilder constructor throw, so it is clamped
            // to the base length.
            if (capacity < 0) {
                capacity = base_Renamed.Length;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(capacity);
            // copyFrom is the index of the first base character not yet copied. Literal text
            // between placeholders is appended only when a '[' is found past it.
            int copyFrom = 0;
            int index = base_Renamed.IndexOf('[');
            while (index >= 0) {
                int closeIndex = base_Renamed.IndexOf(']', index + 1);
                if (closeIndex < 0) {
                    break;
                }
                string name = base_Renamed.Substring(index + 1, closeIndex - (index + 1));
                if (index > copyFrom) {
                    builder.Append(base_Renamed.Substring(copyFrom, index - copyFrom));
                }
                copyFrom = closeIndex + 1;
                if (name.Equals(f1)) {
                    builder.Append(p1Text);
                } else if ((f2 != null) && name.Equals(f2)) {
                    builder.Append(p2Text);
                } else {
                    // Unknown names are re-emitted with their brackets, from '[' through ']'.
                    builder.Append(base_Renamed.Substring(index, copyFrom - index));
                }
                index = base_Renamed.IndexOf('[', copyFrom);
            }
            // Appends the text after the last closing bracket, or the whole base when it has no
            // placeholder.
            if (copyFrom < base_Renamed.Length) {
                builder.Append(base_Renamed.Substring(copyFrom, base_Renamed.Length - copyFrom));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds the update notice. If an external browser can be started, the text states the
        /// current and new versions, followed by any description, a mandatory-update note when
        /// required, and a closing paragraph. Otherwise a bold title and a short text are shown.
        /// Both variants use the same two commands, shown as buttons when DialogButtonsToTI is set.
        /// </summary>
        private Layout createUpdateScreen()
        {
            PanelController.smLock(7);

            if (PhoneConstants.CanStartExternalBrowser) {
                Layout layout = new Layout();
                layout.setLayoutListener(this);
                layout.setCommandListener(this);
                AppCfgMgr appCfgMgr = RallaLin.s_rallalin.appCfgMgr;
                string message = Str.t[115];
                string updateVersion = appCfgMgr.getUpdateVersion();
                // The string-table text carries [CurrVer] and [NewVer] placeholders, which
                // buildString fills with the two versions.
                message = buildString(message, "CurrVer", AppCfgMgr.getCurrentVersion(), "NewVer", updateVersion);
                layout.addText(message);
                string updateDescription = appCfgMgr.getUpdateDescription();
                if ((updateDescription != null) && (updateDescription.Length > 0)) {
                    layout.addText(updateDescription);
                }
                if (appCfgMgr.isUpdateMandantory()) {
                    layout.addText(Str.t[121]);
                }
                layout.addText(Str.t[114]);
                if (PhoneConstants.DialogButtonsToTI) {
                    layout.setAddCommandsAsButtons(true);
                }

                layout.setCommands(PanelController.id2cmd(new int[] { 604, 12 }));
                return layout;
            }
            Layout layout2 = new Layout();
            layout2.setLayoutListener(this);
            layout2.setCommandListener(this);
            layout2.addBoldText(Str.t[119]);
            layout2.addText(Str.t[120]);
            if (PhoneConstants.DialogButtonsToTI) {
                layout2.setAddCommandsAsButtons(true);
            }
            layout2.setCommands(PanelController.id2cmd(new int[] { 604, 12 }));
            return layout2;
        }

        public static void handleAlerts(javaNet.util.Vector alerts)
        {
        }

        /// <summary>
        /// Builds the general settings list. Each section has a heading and a row whose label shows
        /// the current value. Most rows carry an action id and the same OK/back command pair, and
        /// selecting a row leads to the matching sub-setting.
        /// </summary>
        private Layout createGeneralSettings()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(PanelController.id2cmd(new int[] { 12 }));
            layout.addText(Str.t[311]);
            layout.addChild(new SpacerControl(10).setVisibility(false));

            layout.addHeadingText(Str.t[1274]);
            {
                // When saved start panel information exists, element [1] is used as the displayed
                // name. Otherwise a default string-table label is shown.
                object[] spis = RallaLin.getSavedStartPanelInformation();
                string spName = Str.t[1275];
                if(spis != null) {
                    spName = (string)spis[1];
                }
                string labelText = Str.t[1273];
                labelText = Util.buildString(labelText, new object[] { spName });

                FTIControl fTIControl = new FTIControl(labelText, null, 0, -1, 1);
                fTIControl.setActionId(54);
                fTIControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                layout.addChild(fTIControl);
                layout.addChild(new SpacerControl());
            }

            layout.addHeadingText(Str.t[1259]);
            {
                // Starts from a default description. Each later check overrides it when the
                // connection period equals its value, and unlisted periods keep the default.
                // Numeric periods from 120 up show the period divided by 60 through template 325;
                // for example, 720 shows "12". Two of the checks compare against named constants
                // rather than literals.
                string periodDesc = Str.t[319];

                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == STATE_LOCAL_AND_MAPS_STARTPAGE) {
                    periodDesc = Str.t[321];
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == 60) {
                    periodDesc = Str.t[323];
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == 120) {
                    string template = Str.t[325];
                    periodDesc = Util.buildString(template, new object[] { "2" });
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == STATE_STARTPANEL_SETTINGS) {
                    string template = Str.t[325];
                    periodDesc = Util.buildString(template, new object[] { "4" });
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == 360) {
                    string template = Str.t[325];
                    periodDesc = Util.buildString(template, new object[] { "6" });
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == 720) {
                    string template = Str.t[325];
                    periodDesc = Util.buildString(template, new object[] { "12" });
                }
                if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == 1440) {
                    string template = Str.t[325];
                    periodDesc = Util.buildString(template, new object[] { "24" });
                }

                string labelText = Str.t[1416] + ": " + periodDesc;
                FTIControl fTIControl = new FTIControl(labelText, null, 0, -1, 1);
                fTIControl.setActionId(44);
                fTIControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                layout.addChild(fTIControl);
                layout.addChild(new SpacerControl());

                labelText = Str.t[1415] + ": " + ((RallaLin.s_rallalin.usingNightTimeOptimization() ? Str.t[694] : Str.t[693]));
                FTIControl fTIControl2 = new FTIControl(labelText, null, 0, -1, 1);
                RallaLin.s_rallalin.getOnlineConnectionPeriod();
                fTIControl2.setActionId(41);
                fTIControl2.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                layout.addChild(fTIControl2);
                layout.addChild(new SpacerControl());
            }
            layout.addChild(new SpacerControl(10).setVisibility(false));

            // The city row appears only when local search is enabled. It shows "..." until a city
            // has been saved.
            if (LocalManager.isEnabled())
            {
                layout.addHeadingText(Str.t[316]);
                {
                    string text = "...";
                    object[] address = SearchManager2.getMyCity();
                    if (address != null) {
                        text = Util.getAddressFromLoc(address, 17);
                    }

                    string labelText = Str.t[315] + " " + text;
                    FTIControl fTIControl = new FTIControl(labelText, null, 0, -1, 1);
                    fTIControl.setActionId(39);
                    fTIControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                    layout.addChild(fTIControl);
                    layout.addChild(new SpacerControl());
                    layout.addChild(new SpacerControl(10).setVisibility(false));
                }
            }

            layout.addHeadingText(Str.t[1276]);
            {
                var sb = RallaLin.s_rallalin.usingMetricSystem() ? Str.t[312] : Str.t[313];
                string labelText = Str.t[326] + " " + sb;
                var fTIControl = new FTIControl(labelText, null, 0, -1, 1);
                fTIControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                fTIControl.setActionId(38);
                layout.addChild(fTIControl);
                layout.addChild(new SpacerControl());

                layout.addChild(new SpacerControl(10).setVisibility(false));
            }
            layout.addHeadingText(Str.t[1450]);
            {
                string labelText = Str.t[1451];
                var fTIControl = new FTIControl(labelText, null, 0, -1, 1);
                fTIControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                fTIControl.setActionId(55);
                layout.addChild(fTIControl);
                layout.addChild(new SpacerControl());

                layout.addChild(new SpacerControl(10).setVisibility(false));
            }
            layout.addHeadingText(Str.t[1263]);
            {
                // Session usage is the sum of the incoming and outgoing byte counters, formatted
                // by bytesToMBString. A total counter of -1 is shown as 0.
                string percent = Util.buildString(Str.t[37], new object[] { Util.bytesToMBString(YHttp.s_inByteCounter + YHttp.s_outByteCounter) });
                var fTIControl = new FTIControl(percent, null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                layout.addChild(fTIControl);
                layout.addChild(new SpacerControl());

                string total = Util.buildString(Str.t[1265], new object[] { Util.bytesToMBString((YHttp.s_totalByteCounter != -1L) ? YHttp.s_totalByteCounter : 0L) });
                layout.addText(total);
                layout.addChild(new SpacerControl());

                string resetCounter = Str.t[1264];
                FTIControl resetControl = new FTIControl(resetCounter, null, 0, -1, 1);
                resetControl.setActionId(53);
                resetControl.setCommands(PanelController.id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
                layout.addChild(resetControl);
                layout.addChild(new SpacerControl());

                // The flag is consumed once: the next rebuild after it is set focuses the reset
                // row, and later rebuilds leave the default selection.
                if (m_resetByteCounter) {
                    layout.selectItem(resetControl);
                    m_resetByteCounter = false;
                }
            }

            return layout;
        }

        /// <summary>
        /// Builds the units choice as two check buttons. Metric is checked exactly when the metric
        /// system is in use and the other button gets the opposite state, so exactly one starts
        /// checked. Both buttons carry the same command set.
        /// </summary>
        private Layout createUnitsSettings()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(PanelController.id2cmd(new int[] { 26, 13 }));
            layout.addText(Str.t[327]);

            layout.addChild(new SpacerControl(10).setVisibility(false));

            var fTIControl = new ButtonControl(Str.t[704], 4);
            fTIControl.setActionId(36);
            fTIControl.setCheck(RallaLin.s_rallalin.usingMetricSystem());
            fTIControl.setCommands(PanelController.id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
            layout.addChild(fTIControl);

            fTIControl = new ButtonControl(Str.t[705], 4);
            fTIControl.setActionId(37);
            fTIControl.setCheck(!RallaLin.s_rallalin.usingMetricSystem());
            fTIControl.setCommands(PanelController.id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
            layout.addChild(fTIControl);

            return layout;
        }

        /// <summary>
        /// Builds the night-time optimization choice the same way: two check buttons with opposite
        /// states taken from usingNightTimeOptimization and distinct action ids.
        /// </summary>
        private Layout createNightTimeSettings()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(PanelController.id2cmd(new int[] { 26, 13 }));
            layout.addText(Str.t[317]);

            var fTIControl = new ButtonControl(Str.t[25], 4);
            fTIControl.setActionId(42);
            fTIControl.setCheck(RallaLin.s_rallalin.usingNightTimeOptimization());
            fTIControl.setCommands(PanelController.id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
            layout.addChild(fTIControl);

            fTIControl = new ButtonControl(Str.t[20], 4);
            fTIControl.setActionId(43);
            fTIControl.setCheck(!RallaLin.s_rallalin.usingNightTimeOptimization());
            fTIControl.setCommands(PanelController.id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
            layout.addChild(fTIControl);

            return layout;
        }
    }
}
