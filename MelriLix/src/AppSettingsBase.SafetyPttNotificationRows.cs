/*
 * Builds the flat lists of settings rows for the logs, safety, push-to-talk, notification, theme
 * and audio-filter sections, each row a TypeElementSettingsInfo. Each section method starts a new
 * list and adds a header or description row. It then adds that section's child rows only when the
 * matching SwitchElemetnHeader value is in ActiveSettings, so that collection decides what appears
 * under each heading. Safety and PttButtons are composed from smaller builders whose results are
 * appended in a fixed order, and several sections also depend on AppData.CurrentRegisterService
 * flags, AppData.SimplifiedMode, HasFlash or HasVibrate. All text is read from
 * Localize.CurrentLanguage when a method runs, so a list built earlier keeps the text it was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;


public partial class AppSettingsBase
{
    /// <summary>
    /// Builds the Logs section: a header row always, then seven action rows only while Logs is in
    /// ActiveSettings, plus an eighth when AppData.SimplifiedMode is set. Example: Logs active and
    /// simplified mode off gives 1 header + 4 switches + 3 buttons = 8 rows, simplified mode on
    /// gives 9, and Logs inactive gives the header alone.
    /// </summary>
    public  List<TypeElementSettingsInfo> LogsElements()
    {
        // The header row sits in the initializer so it is present whatever ActiveSettings holds;
        // it points at no window and no switch name.
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>()
        {
            new TypeElementSettingsInfo()
            {
                // Header true with Description false is the flag pair every top-level section
                // title in this file uses; the sub-group description rows flip both.
                Header = true,
                Description = false,
                HeaderType = SwitchElemetnHeader.Logs,
                ElementText = Localize.CurrentLanguage.SettingsList_Logs,
                DetailText = "",
                CurrentOpenWindow = TypeWindowSettings.None,
                CurrentSwitchElemetn = SwitchElemetnName.None,
            }
        };

        // Only the Logs entry in ActiveSettings gates the rows below; no service flag is checked
        // for this section.
        if (ActiveSettings.Contains(SwitchElemetnHeader.Logs))
        {
            // The four switches come first, each tied to the Logs window and indented to Level_2;
            // they differ only in SwitchElemetnName and texts, which is what tells the rows apart.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogRecvSignaling,
                ElementText = Localize.CurrentLanguage.SettingsList_LogMessageRecv,
                DetailText = Localize.CurrentLanguage.SettingsList_LogMessageRecvDetaile,
                OffsetItem = OffsetLevelType.Level_2
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogSendSignaling,
                ElementText = Localize.CurrentLanguage.SettingsList_LogMessageSend,
                DetailText = Localize.CurrentLanguage.SettingsList_LogMessageSendDetaile,
                OffsetItem = OffsetLevelType.Level_2
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogDiagnostic,
                ElementText = Localize.CurrentLanguage.SettingsList_LogDiagnostic,
                DetailText = Localize.CurrentLanguage.SettingsList_LogDiagnosticDetaile,
                OffsetItem = OffsetLevelType.Level_2
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogError,
                ElementText = Localize.CurrentLanguage.SettingsList_LogError,
                DetailText = Localize.CurrentLanguage.SettingsList_LogErrorDetaile,
                OffsetItem = OffsetLevelType.Level_2
            });

            // From here the rows are buttons with no detail text, and their labels are upper-cased
            // at build time with ToUpper, which follows the current culture.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Button,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogSend,
                ElementText = Localize.CurrentLanguage.Settings_SendLogs.ToUpper(),
                DetailText = "",
                OffsetItem = OffsetLevelType.Level_2
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Button,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogSave,
                ElementText = Localize.CurrentLanguage.Settings_SaveLogs.ToUpper(),
                DetailText = "",
                OffsetItem = OffsetLevelType.Level_2
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Logs,
                CurrentElement = TypeElementInput.Button,
                HeaderType = SwitchElemetnHeader.Logs,
                CurrentSwitchElemetn = SwitchElemetnName.LogDeviceInfo,
                ElementText = Localize.CurrentLanguage.DeviceInfo.ToUpper(),
                DetailText = "",
                OffsetItem = OffsetLevelType.Level_2
            });
            // In simplified mode the OpenSettings button is appended last, so it always follows
            // the three log buttons.
            if (AppData.SimplifiedMode)
            {
                menuElement.Add(new TypeElementSettingsInfo()
                {
                    CurrentOpenWindow = TypeWindowSettings.Logs,
                    CurrentElement = TypeElementInput.Button,
                    HeaderType = SwitchElemetnHeader.Logs,
                    CurrentSwitchElemetn = SwitchElemetnName.OpenSettings,
                    ElementText = Localize.CurrentLanguage.Settings_OpenSettings.ToUpper(),
                    DetailText = "",
                    OffsetItem = OffsetLevelType.Level_2
                });
            }
        }

        // A new list is built on every call, so a caller may change it without affecting later
        // builds.
        return menuElement;
    }
    /// <summary>
    /// Builds the Safety section, which yields nothing at all, not even a header, unless at least
    /// one of Shake, ManDown or NoMovements is set on AppData.CurrentRegisterService. Example:
    /// ManDown only, with Safety, InThePocket and PreAlarmTime active but Shake and PreAlarmEffect
    /// not, yields 1 header + 5 pocket rows + 0 shake rows + 5 pre-alarm time rows + 1 pre-alarm
    /// effect description + 1 auto-close switch = 13 rows.
    /// </summary>
    public List<TypeElementSettingsInfo> Safety()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        // PreAlarmTime and PreAlarmEffect repeat this same three-flag test, so once it passes here
        // those two builders always contribute at least their description rows.
        if (!AppData.CurrentRegisterService.Shake && !AppData.CurrentRegisterService.ManDown && !AppData.CurrentRegisterService.NoMovements)
        {
            // An empty list rather than null is returned, so a caller can pass it to AddRange
            // unchanged; the other early returns below follow the same rule.
            return menuElement;
        }

        menuElement.Add(new TypeElementSettingsInfo()
        {
            Header = true,
            Description = false,
            HeaderType = SwitchElemetnHeader.Safety,
            ElementText = Localize.CurrentLanguage.SettingsList_Safety.ToUpper(),
            DetailText = "",
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
        });
        // The sub-builders are appended in a fixed order: pocket mode, shake sensitivity,
        // pre-alarm time, pre-alarm effect, then the auto-close switch. Each applies its own
        // service flag and its own ActiveSettings check, so with NoMovements alone the pocket and
        // shake groups add nothing.
        if (ActiveSettings.Contains(SwitchElemetnHeader.Safety))
        {
            // ToArray copies each sub-list before AddRange; the rows keep the order each builder
            // produced.
            menuElement.AddRange(InThePocketList().ToArray());
            menuElement.AddRange(Shake().ToArray());
            menuElement.AddRange(PreAlarmTime().ToArray());
            menuElement.AddRange(PreAlarmEffect().ToArray());

            // The auto-close switch depends only on the Safety entry in ActiveSettings and on the
            // guard at the top, not on which of the three flags passed it.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Safety,
                CurrentSwitchElemetn = SwitchElemetnName.AutoCloseMandown,
                CurrentOpenWindow = TypeWindowSettings.Safety,
                ElementText = Localize.CurrentLanguage.SettingsList_AutoCloseMandown,
                DetailText = Localize.CurrentLanguage.SettingsList_AutoCloseMandownDetails,
                OffsetItem = OffsetLevelType.Level_2
            });
        }
        return menuElement;
    }
    /// <summary>
    /// Builds the in-the-pocket choice, present only when the ManDown service is registered: a
    /// description row, then four radio rows when InThePocket is in ActiveSettings.
    /// </summary>
    protected List<TypeElementSettingsInfo> InThePocketList() 
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        // Only ManDown matters here; Shake or NoMovements alone leave this group out even though
        // the Safety section itself is shown.
        if (!AppData.CurrentRegisterService.ManDown)
        {
            return menuElement;
        }
        // This description row carries InThePocket as its HeaderType, so it is the sub-heading
        // whose ActiveSettings entry gates the radios; its detail joins two localized strings with
        // a period and a space, so texts A and B give "A. B".
        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.InThePocket,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.Menu_ManDown.ToUpper(),
            DetailText = Localize.CurrentLanguage.SettingsList_InThePocketItem + ". " + Localize.CurrentLanguage.SettingsList_InThePocketDetail,
        });

        // If InThePocket is missing from ActiveSettings, only the description row is returned and
        // the group takes one row.
        if (ActiveSettings.Contains(SwitchElemetnHeader.InThePocket))
        {
            // The four radios share HeaderType and the InThePocketMode window and differ only in
            // CurrentSwitchElemetn (vertical, horizontal, hybrid, none) and texts; nothing here
            // marks which one is selected.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.InThePocket,
                CurrentSwitchElemetn = SwitchElemetnName.InThePocketVertical,
                CurrentOpenWindow = TypeWindowSettings.InThePocketMode,
                ElementText = Localize.CurrentLanguage.SettingsList_InThePocketVerticalItem,
                DetailText = Localize.CurrentLanguage.SettingsList_InThePocketVerticalDetail
            });

            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.InThePocket,
                CurrentSwitchElemetn = SwitchElemetnName.InThePocketHorizontal,
                CurrentOpenWindow = TypeWindowSettings.InThePocketMode,
                ElementText = Localize.CurrentLanguage.SettingsList_InThePocketHorizontalItem,
                DetailText = Localize.CurrentLanguage.SettingsList_InThePocketHorizontalDetail
            });

            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.InThePocket,
                CurrentSwitchElemetn = SwitchElemetnName.InThePocketHybrid,
                CurrentOpenWindow = TypeWindowSettings.InThePocketMode,
                ElementText = Localize.CurrentLanguage.SettingsList_InThePocketHybridItem,
                DetailText = Localize.CurrentLanguage.SettingsList_InThePocketHybridDetail
            });

            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.InThePocket,
                CurrentSwitchElemetn = SwitchElemetnName.InThePocketNone,
                CurrentOpenWindow = TypeWindowSettings.InThePocketMode,
                ElementText = Localize.CurrentLanguage.SettingsList_InThePocketNoneItem,
                DetailText = Localize.CurrentLanguage.SettingsList_InThePocketNoneDetail
            });
        }

        return menuElement;
    }
    /// <summary>
    /// Builds the shake-detection group, present only when the Shake service is registered: a
    /// description row, then five sensitivity radios ordered from very high to very low when Shake
    /// is in ActiveSettings.
    /// </summary>
    protected List<TypeElementSettingsInfo> Shake()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        // Only the Shake flag is checked, so ManDown or NoMovements alone leave this group empty.
        if (!AppData.CurrentRegisterService.Shake)
        {
            return menuElement;
        }
        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.Shake,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_ShakeDetect.ToUpper(),
            DetailText = Localize.CurrentLanguage.SettingsList_ShakeDetectDetail,
        });

        if (ActiveSettings.Contains(SwitchElemetnHeader.Shake))
        {
            // All five radios reuse the same detail text and the Shake window; only the
            // SwitchElemetnName and the level label tell them apart, so an added level needs its
            // own SwitchElemetnName value.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Shake,
                CurrentSwitchElemetn = SwitchElemetnName.Shake_VeryHigh,
                CurrentOpenWindow = TypeWindowSettings.Shake,
                ElementText = Localize.CurrentLanguage.SettingsList_VeryHigh,
                DetailText = Localize.CurrentLanguage.SettingsList_ShakeSensivityDetail,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Shake,
                CurrentSwitchElemetn = SwitchElemetnName.Shake_High,
                CurrentOpenWindow = TypeWindowSettings.Shake,
                ElementText = Localize.CurrentLanguage.SettingsList_High,
                DetailText = Localize.CurrentLanguage.SettingsList_ShakeSensivityDetail,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Shake,
                CurrentSwitchElemetn = SwitchElemetnName.Shake_Medium,
                CurrentOpenWindow = TypeWindowSettings.Shake,
                ElementText = Localize.CurrentLanguage.SettingsList_Medium,
                DetailText = Localize.CurrentLanguage.SettingsList_ShakeSensivityDetail,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Shake,
                CurrentSwitchElemetn = SwitchElemetnName.Shake_Low,
                CurrentOpenWindow = TypeWindowSettings.Shake,
                ElementText = Localize.CurrentLanguage.SettingsList_Low,
                DetailText = Localize.CurrentLanguage.SettingsList_ShakeSensivityDetail,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Shake,
                CurrentSwitchElemetn = SwitchElemetnName.Shake_VeryLow,
                CurrentOpenWindow = TypeWindowSettings.Shake,
                ElementText = Localize.CurrentLanguage.SettingsList_VeryLow,
                DetailText = Localize.CurrentLanguage.SettingsList_ShakeSensivityDetail,
            });
        }

        return menuElement;
    }
    /// <summary>
    /// Builds the pre-alarm effect group under the same three-flag guard as Safety: a description
    /// row, then three switches for vibrate, sound and flash when PreAlarmEffect is in
    /// ActiveSettings.
    /// </summary>
    protected List<TypeElementSettingsInfo> PreAlarmEffect()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        if (!AppData.CurrentRegisterService.Shake && !AppData.CurrentRegisterService.ManDown && !AppData.CurrentRegisterService.NoMovements)
        {
            return menuElement;
        }
        // The description row is added before the ActiveSettings check, so once the guard passes
        // the group always has at least this row.
        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.PreAlarmEffect,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_PreAlarmEffect.ToUpper(),
            DetailText = Localize.CurrentLanguage.SettingsList_PreAlarmEffectDetail,
        });

        if (ActiveSettings.Contains(SwitchElemetnHeader.PreAlarmEffect))
        {
            // These are Switch rows, unlike the Radio rows of the time and shake groups, and each
            // carries its own SwitchElemetnName under the PreAlarmEffect window.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.PreAlarmEffect,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmEffectVibrate,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmEffect,
                ElementText = Localize.CurrentLanguage.SettingsList_Vibrate,
                DetailText = Localize.CurrentLanguage.SettingsList_VibrateDetail
            });

            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.PreAlarmEffect,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmEffectSound,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmEffect,
                ElementText = Localize.CurrentLanguage.SettingsList_Sound,
                DetailText = Localize.CurrentLanguage.SettingsList_SoundDetail
            });

            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.PreAlarmEffect,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmEffectFlash,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmEffect,
                ElementText = Localize.CurrentLanguage.SettingsList_FlashBlinking,
                DetailText = Localize.CurrentLanguage.SettingsList_FlashDetails
            });
        }

        return menuElement;
    }
    /// <summary>
    /// Builds the theme choice: the description row is added with no service guard, and the system,
    /// light and dark radios follow only when Theme is in ActiveSettings.
    /// </summary>
    protected List<TypeElementSettingsInfo> NighModeSettings()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();

        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.Theme,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_AppthemeItem.ToUpper(),
            DetailText = Localize.CurrentLanguage.SettingsList_AppthemeDetail,
        });

        if (ActiveSettings.Contains(SwitchElemetnHeader.Theme))
        {
            // The three radios share the Theme window and the same detail text; only the
            // SwitchElemetnName and label differ.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Theme,
                CurrentSwitchElemetn = SwitchElemetnName.ThemeSystem,
                CurrentOpenWindow = TypeWindowSettings.Theme,
                ElementText = Localize.CurrentLanguage.SettingsList_AppthemeSystem,
                DetailText = Localize.CurrentLanguage.SettingsList_AppthemeInfo,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Theme,
                CurrentSwitchElemetn = SwitchElemetnName.ThemeLight,
                CurrentOpenWindow = TypeWindowSettings.Theme,
                ElementText = Localize.CurrentLanguage.SettingsList_AppthemeLight,
                DetailText = Localize.CurrentLanguage.SettingsList_AppthemeInfo,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.Theme,
                CurrentSwitchElemetn = SwitchElemetnName.ThemeNight,
                CurrentOpenWindow = TypeWindowSettings.Theme,
                ElementText = Localize.CurrentLanguage.SettingsList_AppthemeDark,
                DetailText = Localize.CurrentLanguage.SettingsList_AppthemeInfo,
            });
        }
        return menuElement;
    }
    /// <summary>
    /// Builds the pre-alarm time choice under the shared three-flag guard: a description row, then
    /// four radios for 5, 10, 20 and 30 seconds when PreAlarmTime is in ActiveSettings.
    /// </summary>
    protected List<TypeElementSettingsInfo> PreAlarmTime()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        if (!AppData.CurrentRegisterService.Shake && !AppData.CurrentRegisterService.ManDown && !AppData.CurrentRegisterService.NoMovements)
        {
            return menuElement;
        }

        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.PreAlarmTime,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_PreAlarmTime.ToUpper(),
            DetailText = Localize.CurrentLanguage.SettingsList_PreAlarmTimeDetail,
        });

        if (ActiveSettings.Contains(SwitchElemetnHeader.PreAlarmTime))
        {
            // The number in each label is a literal and only the unit word is localized, so with a
            // Seconds text of "s" this row reads "5 s"; besides the label, the SwitchElemetnName
            // is what distinguishes the four rows.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PreAlarmTime,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmTime_5,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmTime,
                ElementText = "5 " + Localize.CurrentLanguage.Seconds,
                DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PreAlarmTime,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmTime_10,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmTime,
                ElementText = "10 " + Localize.CurrentLanguage.Seconds,
                DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PreAlarmTime,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmTime_20,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmTime,
                ElementText = "20 " + Localize.CurrentLanguage.Seconds,
                DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PreAlarmTime,
                CurrentSwitchElemetn = SwitchElemetnName.PreAlarmTime_30,
                CurrentOpenWindow = TypeWindowSettings.PreAlarmTime,
                ElementText = "30 " + Localize.CurrentLanguage.Seconds,
                DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval
            });
        }

        return menuElement;
    }
    /// <summary>
    /// The base class reports true; a subclass can override it to report false.
    /// </summary>
    protected virtual bool SupportBle => true;
    /// <summary>
    /// Returns the two push-to-talk mode radios, PTTPressRelease then PTTOne, with no header and no
    /// ActiveSettings check; PttButtons decides whether they are included.
    /// </summary>
    protected List<TypeElementSettingsInfo> PttMode()
    {
        // Both rows use the Ptt window and the PTTMode header value, which is the same value the
        // description row in PttButtons carries.
        List<TypeElementSettingsInfo> listElement = new List<TypeElementSettingsInfo>
        {
            new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Ptt,
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PTTMode,
                CurrentSwitchElemetn = SwitchElemetnName.PTTPressRelease,
                ElementText = Localize.CurrentLanguage.SettingsOneClickMode_PressRelease,
                DetailText = Localize.CurrentLanguage.SettingsOneClickMode_PressReleaseDetail
            },
            new TypeElementSettingsInfo()
            {
                CurrentOpenWindow = TypeWindowSettings.Ptt,
                CurrentElement = TypeElementInput.Radio,
                HeaderType = SwitchElemetnHeader.PTTMode,
                CurrentSwitchElemetn = SwitchElemetnName.PTTOne,
                ElementText = Localize.CurrentLanguage.SettingsOneClickMode_One,
                DetailText = Localize.CurrentLanguage.SettingsOneClickMode_OneDetail
            }
        };

        return listElement;
    }
    /// <summary>
    /// Builds the push-to-talk section with two nested gates: the header row always, the PTTMode
    /// description row only when PttButtons is in ActiveSettings, and the two PttMode radios only
    /// when PTTMode is also present. Example: both present gives 4 rows, while PTTMode present but
    /// PttButtons absent gives just the header, because the inner check is never reached.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> PttButtons()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>()
        {
            new TypeElementSettingsInfo()
            {
                Header = true,
                Description = false,
                HeaderType = SwitchElemetnHeader.PttButtons,
                ElementText = Localize.CurrentLanguage.SettingsPTTMain.ToUpper(),
                DetailText = "",
                CurrentOpenWindow = TypeWindowSettings.None,
                CurrentSwitchElemetn = SwitchElemetnName.None,
            }
        };

        if (ActiveSettings.Contains(SwitchElemetnHeader.PttButtons))
        {
            // This description row carries HeaderType PTTMode, not PttButtons, so it is the nested
            // sub-heading whose own ActiveSettings entry controls the radios.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.None,
                HeaderType = SwitchElemetnHeader.PTTMode,
                Header = false,
                Description = true,
                CurrentOpenWindow = TypeWindowSettings.None,
                CurrentSwitchElemetn = SwitchElemetnName.None,
                ElementText = Localize.CurrentLanguage.SettingsOneClickMode.ToUpper(),
                DetailText = Localize.CurrentLanguage.SettingsOneClickModeDetail,
            });

            if (ActiveSettings.Contains(SwitchElemetnHeader.PTTMode))
            {
                menuElement.AddRange(PttMode());
            }
        }

        return menuElement;
    }
    /// <summary>
    /// Builds the Notifications section: a header always; when Notifications is in ActiveSettings
    /// it adds the PushNotification rows, then flash and vibrate switches if HasFlash and
    /// HasVibrate are true, then three fixed switches. Example: inactive gives 1 row, and active
    /// gives 4 to 6 rows plus whatever PushNotification returns.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> NotificationsElements()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>()
        {
            new TypeElementSettingsInfo()
            {
                // Unlike the other section headers, this one sets neither CurrentOpenWindow nor
                // CurrentSwitchElemetn, so both keep whatever defaults TypeElementSettingsInfo
                // gives them.
                Header = true,
                HeaderType = SwitchElemetnHeader.Notifications,
                Description = false,
                ElementText = Localize.CurrentLanguage.SettingsList_NOTIFICATIONS,
                DetailText = ""
            }
        };

        // PushNotification runs first, so any rows a subclass supplies sit directly under the
        // header.
        if (ActiveSettings.Contains(SwitchElemetnHeader.Notifications))
        {
            menuElement.AddRange(PushNotification());
            // HasFlash and HasVibrate are each read once per build, so a change in either shows
            // only when the list is built again.
            if (HasFlash)
            {
                // The notification rows set no CurrentOpenWindow, in contrast to the Logs and
                // Safety rows, and are told apart by their SwitchElemetnName.
                menuElement.Add(new TypeElementSettingsInfo()
                {
                    CurrentElement = TypeElementInput.Switch,
                    HeaderType = SwitchElemetnHeader.Notifications,
                    OffsetItem = OffsetLevelType.Level_2,
                    CurrentSwitchElemetn = SwitchElemetnName.Flashing,
                    ElementText = Localize.CurrentLanguage.SettingsList_FlashBlinking,
                    DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableFlashBlinking,
                });
            }

            if (HasVibrate)
            {
                menuElement.Add(new TypeElementSettingsInfo()
                {
                    CurrentElement = TypeElementInput.Switch,
                    HeaderType = SwitchElemetnHeader.Notifications,
                    CurrentSwitchElemetn = SwitchElemetnName.Vibrate,
                    OffsetItem = OffsetLevelType.Level_2,
                    ElementText = Localize.CurrentLanguage.SettingsList_Vibrate,
                    DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableAppVibrate,
                });
            }

            // The silent-mode, job-status and toast switches are added without any capability
            // check and always after the optional flash and vibrate rows.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Notifications,
                CurrentSwitchElemetn = SwitchElemetnName.SilentModeNotification,
                OffsetItem = OffsetLevelType.Level_2,
                ElementText = Localize.CurrentLanguage.SettingsList_SilentMode,
                DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableAllSound,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Notifications,
                CurrentSwitchElemetn = SwitchElemetnName.JobStatus,
                OffsetItem = OffsetLevelType.Level_2,
                ElementText = Localize.CurrentLanguage.SettingsList_JobStatusConfirmation,
                DetailText = Localize.CurrentLanguage.SettingsList_ShowJobStatusUpdateConfirmations,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Notifications,
                CurrentSwitchElemetn = SwitchElemetnName.ToastNotification,
                OffsetItem = OffsetLevelType.Level_2,
                ElementText = Localize.CurrentLanguage.SettingsList_GroupPTTNotification,
                DetailText = Localize.CurrentLanguage.SettingsList_GroupPTTNotificationDetail,
            });
        }

        return menuElement;
    }
    /// <summary>
    /// The base version returns an empty list whether or not MapsElements is in ActiveSettings; an
    /// override is how map rows get into the list.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> MapType()
    {
        var menuElement = new List<TypeElementSettingsInfo>();

        if (ActiveSettings.Contains(SwitchElemetnHeader.MapsElements))
        {
        }

        return menuElement;
    }
    /// <summary>
    /// Builds the audio filter group: a description row always, then five switches for echo
    /// cancellation, voice activity detection, noise suppression, gain control and comfort noise
    /// when Filters is in ActiveSettings.
    /// </summary>
    private List<TypeElementSettingsInfo> AudioFilters()
    {
        List<TypeElementSettingsInfo> menuElement = new List<TypeElementSettingsInfo>();
        // Because this row is added unconditionally, the group yields one row when Filters is
        // inactive and six when it is active.
        menuElement.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.Filters,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_FILTERS,
            DetailText = Localize.CurrentLanguage.SettingsList_FILTERSText,
        });

        if (ActiveSettings.Contains(SwitchElemetnHeader.Filters))
        {
            // The filter switches set neither CurrentOpenWindow nor OffsetItem, so both keep the
            // TypeElementSettingsInfo defaults, unlike the Level_2 rows of the Logs and
            // Notifications sections.
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Filters,
                CurrentSwitchElemetn = SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC,
                ElementText = Localize.CurrentLanguage.SettingsList_AEC,
                DetailText = Localize.CurrentLanguage.SettingsList_AECText,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Filters,
                CurrentSwitchElemetn = SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD,
                ElementText = Localize.CurrentLanguage.SettingsList_VAD,
                DetailText = Localize.CurrentLanguage.SettingsList_VADText,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Filters,
                CurrentSwitchElemetn = SwitchElemetnName.AudioNoiseSuppression_ANS,
                ElementText = Localize.CurrentLanguage.SettingsList_ANS,
                DetailText = Localize.CurrentLanguage.SettingsList_ANSText,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Filters,
                CurrentSwitchElemetn = SwitchElemetnName.AutomaticGainControl_AGC,
                ElementText = Localize.CurrentLanguage.SettingsList_AGC,
                DetailText = Localize.CurrentLanguage.SettingsList_AGCText,
            });
            menuElement.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Filters,
                CurrentSwitchElemetn = SwitchElemetnName.ComfortNoiseGenerator_CNG,
                ElementText = Localize.CurrentLanguage.SettingsList_CNG,
                DetailText = Localize.CurrentLanguage.SettingsList_CNGText,
            });
        }

        return menuElement;
    }
    /// <summary>
    /// Base hook for extra rows placed first in the Notifications content; it returns a new empty
    /// list, so the base section goes straight to the flash row or the fixed switches.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> PushNotification()
    {
        return new List<TypeElementSettingsInfo>();
    }
    /// <summary>
    /// Being expression-bodied, this property builds a new row on every read and reads the
    /// localized texts at that moment, so changes made to one returned instance do not carry over
    /// to the next read.
    /// </summary>
    protected virtual TypeElementSettingsInfo NightModeItem =>
            new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Appearance,
                OffsetItem = OffsetLevelType.Level_2,
                CurrentSwitchElemetn = SwitchElemetnName.NightMode,
                ElementText = Localize.CurrentLanguage.SettingsList_NightMode,
                DetailText = Localize.CurrentLanguage.SettingsList_NightModeText,
            };
    /// <summary>
    /// Also built anew on each read; a Level_2 switch row under the Appearance header value that a
    /// subclass can override to change or replace.
    /// </summary>
    protected virtual TypeElementSettingsInfo SortedGroup =>    
            new  TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Appearance,
                OffsetItem = OffsetLevelType.Level_2,
                CurrentSwitchElemetn = SwitchElemetnName.SortedGroup,
                ElementText = Localize.CurrentLanguage.SettingsList_SortedGroup,
                DetailText = Localize.CurrentLanguage.SettingsList_SortedGroupDetail,
            };
}
