/*
 * Drives the small-display screens of the activity: a settings selector, lone-worker timer choice
 * and alarm, shake, no-movement and man-down switches with their sensitivity and device-location
 * pickers, the lone-worker status bar and a dialog. Each screen's Open method sets GetTeloWindow,
 * stops the animation and draws the top line. It then fills the centre, second-centre and bottom
 * texts through its Set...Info method and refreshes the button icons through SetRightLeftIco.
 * Arrow handlers step a value and redraw: either the local _teloSelectSettings field or a setting
 * kept in MainController.Instance.Settings. Green handlers act or open a deeper screen, and Red
 * handlers go back one level. Lone-worker screens share the static LoneWorker state and a single
 * static tick subscription held in _lwTickTelo.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;

namespace GartaRo
{
    public partial class AppActivity : NFCReader
    {
        #region 7.11.2022 Земля и Небо interface

        #region Select Settings

        /// <summary>
        /// Redraws the settings selector with the current item's title, an optional subtitle and an
        /// "n/total" counter. Positions are numbered in a fixed order, and only the items this
        /// device has are counted.
        /// </summary>
        private void DrawSelectSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string center = string.Empty;
                string bot = string.Empty;

                // Running counter. Each present item takes the next number, and the final value is
                // the total shown after the slash.
                int selectN = 0;

                // Items this device lacks keep the default of 1. They are never shown, because the
                // arrow handlers step past them.
                int selectNSettings = 1;
                int selectNExit = 1;
                int selectNBack = 1;
                int selectNTTS = 1;
                int selectNLog = 1;
                int selectNLanguage = 1;

                // Language, TTS, Settings and Logs are always present, so they get positions 1 to
                // 4.
                selectN++;
                selectNLanguage = selectN;
                selectN++;
                selectNTTS = selectN;
                selectN++;
                selectNSettings = selectN;
                selectN++;
                selectNLog = selectN;

                // Back is counted only on the RG190, AP100 and 160x120 device flags, and Exit on
                // those or the N120. On an N120 alone the total is 5 and Exit reads 5/5. On an
                // RG190 Back reads 5/6 and Exit 6/6. On other devices the total is 4.
                if (AppData.NovatelN120 || AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120)
                {
                    if (AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120)
                    {
                        selectN++;
                        selectNBack = selectN;
                    }
                    selectN++;
                    selectNExit = selectN;
                }

                // Logs, Back and Exit leave this empty, so drawing it clears the subtitle left by
                // the previous item.
                string center2 = string.Empty;

                switch (_teloSelectSettings)
                {
                    case TypeTeloSelectSettings.Language:
                        center = Localize.CurrentLanguage.Language.ToUpper();
                        center2 = Localize.CurrentLanguage.SettingsList_Language;
                        bot = selectNLanguage.ToString() + "/" + selectN.ToString();
                        break;
                    case TypeTeloSelectSettings.TTS:
                        center = "TTS";
                        bot = selectNTTS.ToString() + "/" + selectN.ToString();
                        // The subtitle shows the stored text-to-speech switch as On or Off, so it
                        // reflects a toggle made by the green button.
                        center2 = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.TextToSpeech) ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
                        break;
                    case TypeTeloSelectSettings.Settings:
                        center = Localize.CurrentLanguage.Settings.ToUpper();
                        bot = selectNSettings.ToString() + "/" + selectN.ToString();
                        center2 = "Android";
                        break;
                    case TypeTeloSelectSettings.Logs:
                        center = Localize.CurrentLanguage.Menu_Logs.ToUpper();
                        bot = (selectNLog).ToString() + "/" + selectN.ToString();
                        break;
                    case TypeTeloSelectSettings.Back:
                        center = Localize.CurrentLanguage.Home.ToUpper();
                        bot = selectNBack.ToString() + "/" + selectN.ToString();
                        break;
                    case TypeTeloSelectSettings.Exit:
                        center = Localize.CurrentLanguage.Menu_Disconnect.ToUpper();
                        bot = selectNExit.ToString() + "/" + selectN.ToString();
                        break;
                }

                // All three lines are drawn on every call, so each call fully replaces what the
                // previous item showed.
                DrawTelloCenter(center);
                DrawTelloCenter2(center2);
                DrawTelloBot(bot);
            });
        }

        // Select Left              / Right
        // Языки                    / TTS
        // TTS                      / Настройки
        // Настройки                / Лог
        // Лог                      / Назад
        // Назад                    / Выход
        // Выход                    / Языки 
        private void SelectSettings_LeftSecond()
        {
            // The selection is left unchanged here. The screen is only redrawn with the current
            // item.
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (_teloSelectSettings)
                {
                    case TypeTeloSelectSettings.Language:
                        break;
                }

                DrawSelectSettings();
            });
        }

        /// <summary>
        /// Red leaves the selector. It resets the selection to Language first, so the next visit
        /// starts at position 1.
        /// </summary>
        private void SelectSettings_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _teloSelectSettings = TypeTeloSelectSettings.Language;

                // With a single menu there is no menu list to return to, so control goes straight
                // to the main screen.
                if (GetCountMenu == 1)
                {
                    OpenTeloMain();
                }
                else
                {
                    OpenTeloMenu();
                }
            });
        }

        /// <summary>
        /// Acts on the current item. Language has no case, so green does nothing while it is
        /// selected.
        /// </summary>
        private void SelectSettings_Green()
        {
            switch (_teloSelectSettings)
            {
                case TypeTeloSelectSettings.Settings:
                    NavigationUi.Instance.OpenSettings();
                    break;
                case TypeTeloSelectSettings.Logs:
                    OpenTeloSelectLogs();
                    break;
                case TypeTeloSelectSettings.TTS:
                    // Reads the switch, stores the inverse, then redraws so the subtitle shows the
                    // new On or Off value.
                    bool setOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.TextToSpeech);
                    MainController.Instance.Settings.ValueSetting(SwitchElemetnName.TextToSpeech, !setOn);
                    DrawSelectSettings();
                    break;
                case TypeTeloSelectSettings.Back:
                    // Back hides the app, while Exit leaves for the login screen.
                    HideApp();
                    break;
                case TypeTeloSelectSettings.Exit:
                    ExitToLogin();
                    break;
            }
        }

        // Select Left              / Right
        // Языки                    / TTS
        // TTS                      / Настройки
        // Настройки                / Лог
        // Лог                      / Назад
        // Назад                    / Выход
        // Выход                    / Языки 
        private void SelectSettings_RightArr()
        {
            // Steps forward through Language, TTS, Settings, Logs, Back, Exit and then wraps to
            // Language. If it lands on an item this device lacks, it calls itself again to step
            // once more. Only the innermost call draws, because the outer call returns.
            switch (_teloSelectSettings)
            {
                case TypeTeloSelectSettings.Language:
                    _teloSelectSettings = TypeTeloSelectSettings.TTS;
                    break;
                case TypeTeloSelectSettings.TTS:
                    _teloSelectSettings = TypeTeloSelectSettings.Settings;
                    break;
                case TypeTeloSelectSettings.Settings:
                    _teloSelectSettings = TypeTeloSelectSettings.Logs;
                    break;
                case TypeTeloSelectSettings.Logs:
                    _teloSelectSettings = TypeTeloSelectSettings.Back;

                    // Back exists only for the RG190, AP100 and 160x120 flags. Example: with none
                    // of these and no 160x120 display, Logs steps to Back, skips to Exit, skips
                    // again and lands on Language. Exit always wraps unconditionally, so the
                    // recursion ends.
                    if (!(AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120))
                    {
                        SelectSettings_RightArr();
                        return;
                    }
                    break;
                case TypeTeloSelectSettings.Back:
                    _teloSelectSettings = TypeTeloSelectSettings.Exit;

                    // Exit is kept only when the 160x120 display flag is set.
                    if (!AppData.DisplayEnable_160_120)
                    {
                        SelectSettings_RightArr();
                        return;
                    }
                    break;
                case TypeTeloSelectSettings.Exit:
                    _teloSelectSettings = TypeTeloSelectSettings.Language;
                    break;
            }

            DrawSelectSettings();
        }

        private void SelectSetings_LeftArr()
        {
            // Mirror of the right arrow, stepping backwards with wrap from Language to Exit. The
            // same skips apply. Example: with neither Back nor Exit available, Language passes
            // Exit and Back and lands on Logs.
            switch (_teloSelectSettings)
            {
                case TypeTeloSelectSettings.Language:
                    _teloSelectSettings = TypeTeloSelectSettings.Exit;

                    if (!AppData.DisplayEnable_160_120)
                    {
                        SelectSetings_LeftArr();
                        return;
                    }
                    break;
                case TypeTeloSelectSettings.TTS:
                    _teloSelectSettings = TypeTeloSelectSettings.Language;
                    break;
                case TypeTeloSelectSettings.Settings:
                    _teloSelectSettings = TypeTeloSelectSettings.TTS;
                    break;
                case TypeTeloSelectSettings.Logs:
                    _teloSelectSettings = TypeTeloSelectSettings.Settings;
                    break;
                case TypeTeloSelectSettings.Back:
                    _teloSelectSettings = TypeTeloSelectSettings.Logs;
                    break;
                case TypeTeloSelectSettings.Exit:
                    _teloSelectSettings = TypeTeloSelectSettings.Back;

                    if (!(AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120))
                    {
                        SelectSetings_LeftArr();
                        return;
                    }
                    break;
            }

            DrawSelectSettings();
        }

        #endregion

        #region LoneWorker

        /// <summary>
        /// The chosen lone-worker timer index. It reads and writes LoneWorker.LWChoosed directly
        /// and adds no range check of its own.
        /// </summary>
        private int IndexLW
        {
            get
            {
                return LoneWorker.LWChoosed;
            }
            set
            {
                LoneWorker.LWChoosed = value;
            }
        }

        /// <summary>
        /// Icons for the timer-choice screen: ok on the left, closed on the right, the
        /// next/previous arrows shown and the second left slot hidden.
        /// </summary>
        private void LW_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = true;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_ok.png";
                file_Right += "telo_closed.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the timer-choice screen. GetTeloWindow is set first, so the later icon refresh
        /// draws for this screen.
        /// </summary>
        private void OpenTeloLW()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.LW;

                StopAnimation();
                DrawTelloTop();
                SetLWInfo();
                SetRightLeftIco();
            });
        }

        private string LW_TopText => Localize.CurrentLanguage.LoneWorker;

        /// <summary>
        /// Shows the chosen duration in minutes and a one-based position among the timers. Example:
        /// IndexLW 0 with three timers gives "1/3".
        /// </summary>
        private void SetLWInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DrawTelloCenter(LoneWorker.LWMin.ToString());
                DrawTelloCenter2(Localize.CurrentLanguage.Min);

                string indexBot = (IndexLW + 1).ToString() + "/" + LoneWorker.Timers.Count.ToString();

                DrawTelloBot(indexBot);

                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Moves to the previous timer and redraws. The new index comes back from LoneWorker when
        /// the screen is redrawn.
        /// </summary>
        private void LW_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexLW--;
                SetLWInfo();
            });
        }

        /// <summary>
        /// Moves to the next timer and redraws, like the left arrow.
        /// </summary>
        private void LW_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexLW++;
                SetLWInfo();
            });
        }

        /// <summary>
        /// Starts or reopens the timer, then switches to the alarm screen that follows its ticks.
        /// </summary>
        private void LW_Green()
        {
            OpenLW();
            OpenTeloLWAlarm();
        }

        /// <summary>
        /// Returns to the safety selection without starting a timer.
        /// </summary>
        private void LW_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloSelectSafety();
            });
        }

        /// <summary>
        /// Icons for the running-timer screen. The two left slots are enabled only when the
        /// registered service allows lone worker together with stop, or together with reset. The
        /// closed icon depends on the display flag.
        /// </summary>
        private void LWAlarm_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left = "Telo/";
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStop;
                bool gLeft_2 = AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWReset;
                bool gRight = true;

                file_Left += "telo_cancel.png";
                file_Left_2 += "telo_refresh.png";
                string telo_closedFile = AppData.DisplayEnable_160_120 ? "telo_closed.png" : "telo_closed_1.png";
                file_Right += telo_closedFile;

                bool gLeft_2_2 = false;
                DrawNextPrew(gLeft_2_2);
                // The file names are passed as written: SetStateLeft gets the refresh icon,
                // SetStateLeft2 the closed icon and SetStateRight the cancel icon, each with its
                // own slot's flag.
                SetStateLeft(gLeft, file_Left_2);
                SetStateLeft2(gLeft_2, file_Right);
                SetStateRight(gRight, file_Left);
            });
        }

        /// <summary>
        /// Stops the timer and leaves the alarm screen. The tick handler is removed first, so no
        /// tick redraws this screen during or after the stop.
        /// </summary>
        private void LWAlarm_LeftSecond()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LWTickActionTelo = null;
                MainController.Instance.LW.StopLW(true);
                NavigationUi.Instance.AppActivityMain.OnBackPressed();

                OpenPrev();
                HomeNotification();
            });
        }

        private void TimerTick(string text)
        {
        }

        /// <summary>
        /// Opens the alarm screen. It subscribes SetLWAlarmInfo to the timer ticks and blanks the
        /// texts, which stay empty until the first tick arrives.
        /// </summary>
        private void OpenTeloLWAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.LWAlarm;

                //Stop all time life event
                LWTickActionTelo = null;
                // Assigning through the setter replaces any handler added earlier, so repeated
                // opens never stack subscriptions.
                LWTickActionTelo = SetLWAlarmInfo;

                StopAnimation();
                DrawTelloTop();
                DrawTelloCenter(string.Empty);
                DrawTelloCenter2(string.Empty);
                DrawTelloBot(string.Empty);

                SetRightLeftIco();
            });
        }

        private string LWAlarm_TopText => Localize.CurrentLanguage.LoneWorker;

        /// <summary>
        /// Tick handler. It stays subscribed until LWTickActionTelo is reassigned, so it draws only
        /// while the alarm screen is current and ignores ticks on any other screen.
        /// </summary>
        private void SetLWAlarmInfo(string text, LWStateType lWState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow == TypeTeloWindow.LWAlarm)
                {
                    // The tick text goes to the centre, with the lone-worker label underneath and
                    // the counter line cleared.
                    DrawTelloCenter(text);
                    DrawTelloCenter2(Localize.CurrentLanguage.LoneWorker);
                    DrawTelloBot(string.Empty);
                    SetRightLeftIco();
                }
            });
        }

        /// <summary>
        /// Green raises the hardware push-to-talk event with the start mode, the same way a
        /// physical press would. Subscribers receive it only if any are attached.
        /// </summary>
        private void LWAlarm_Green()
        {
            EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.Start);
        }

        /// <summary>
        /// Leaves the alarm screen but, unlike the second left button, does not stop the timer. The
        /// bar keeps updating through LWTick.
        /// </summary>
        private void LWAlarm_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LWTickActionTelo = null;
                NavigationUi.Instance.AppActivityMain.OnBackPressed();

                OpenPrev();
                HomeNotification();
            });
        }

        /// <summary>
        /// Set-only static holder for the single screen handler on EventManager.LWTick. Each
        /// assignment removes the previous handler before adding the new one, and null only
        /// removes. Because the backing field is static, all instances share one subscription.
        /// </summary>
        protected static Action<string, LWStateType> LWTickActionTelo
        {
            set
            {
                if (_lwTickTelo != null)
                {
                    EventManager.LWTick -= _lwTickTelo;
                }

                if (value != null)
                {
                    EventManager.LWTick += value;
                }

                _lwTickTelo = value;
            }
        }

        #endregion

        #region Shake

        /// <summary>
        /// Icons for the shake screen: settings on the left, closed on the right, arrows shown,
        /// second left slot hidden.
        /// </summary>
        private void Shake_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = true;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_setting.png";
                file_Right += "telo_closed.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the shake screen using the shared open sequence.
        /// </summary>
        private void OpenTeloShake()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Shake;

                StopAnimation();
                DrawTelloTop();
                SetShakeInfo();
                SetRightLeftIco();
            });
        }

        private string Shake_TopText => Localize.CurrentLanguage.Shake;

        /// <summary>
        /// The state reads On only when the registered service offers shake and the stored switch
        /// is on; otherwise it reads Off. The counter is "2/2" for On and "1/2" for Off.
        /// </summary>
        private void SetShakeInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DrawTelloCenter(Localize.CurrentLanguage.State);

                bool isOn = false;

                if (AppData.CurrentRegisterService.Shake)
                {
                    isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
                }

                DrawTelloCenter(Localize.CurrentLanguage.State);
                DrawTelloCenter2(isOn ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);

                string indexBot = isOn ? "2" : "1";
                indexBot = indexBot + "/" + 2.ToString();

                DrawTelloBot(indexBot);

                SetRightLeftIco();
            });
        }

        /// <summary>
        /// With two states both arrows toggle the switch. If the service lacks shake the stored
        /// value still flips, but the screen keeps showing Off.
        /// </summary>
        private void Shake_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, !isOn);

                SetShakeInfo();
            });
        }

        /// <summary>
        /// Same toggle as the left arrow, so either direction reaches the other state.
        /// </summary>
        private void Shake_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, !isOn);

                SetShakeInfo();
            });
        }

        /// <summary>
        /// Opens the shake sensitivity picker.
        /// </summary>
        private void Shake_Green()
        {
            OpenTeloShakeSettings();
        }

        /// <summary>
        /// Returns to the safety selection.
        /// </summary>
        private void Shake_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloSelectSafety();
            });
        }

        #endregion

        #region NM

        /// <summary>
        /// Icons for the no-movement screen. The left icon is hidden, and the arrows and close icon
        /// are shown.
        /// </summary>
        private void NM_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = false;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_ok.png";
                file_Right += "telo_closed.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the no-movement screen using the shared open sequence.
        /// </summary>
        private void OpenTeloNM()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.NoMovements;

                StopAnimation();
                DrawTelloTop();
                SetNMInfo();
                SetRightLeftIco();
            });
        }

        private string NM_TopText => Localize.CurrentLanguage.Menu_NoMovements;

        /// <summary>
        /// Same rule as the shake screen: On only if the service offers no-movement and the stored
        /// switch is on. The counter is "2/2" or "1/2".
        /// </summary>
        private void SetNMInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = false;

                if (AppData.CurrentRegisterService.NoMovements)
                {
                    isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
                }

                DrawTelloCenter(Localize.CurrentLanguage.State);
                DrawTelloCenter2(isOn ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);
                string indexBot = isOn ? "2" : "1";
                indexBot = indexBot + "/" + 2.ToString();
                DrawTelloBot(indexBot);
                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Toggles the stored no-movement switch and redraws the state.
        /// </summary>
        private void NM_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, !isOn);

                SetNMInfo();
            });
        }

        /// <summary>
        /// Same toggle as the left arrow.
        /// </summary>
        private void NM_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, !isOn);

                SetNMInfo();
            });
        }

        private void NM_Green()
        {
        }

        /// <summary>
        /// Returns to the safety selection.
        /// </summary>
        private void NM_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloSelectSafety();
            });
        }
        #endregion

        #region MandDown
        /// <summary>
        /// Icons for the man-down screen: settings on the left, closed on the right, arrows shown.
        /// </summary>
        private void MD_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = true;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_setting.png";
                file_Right += "telo_closed.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the man-down screen using the shared open sequence.
        /// </summary>
        private void OpenTeloMD()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Mandown;

                StopAnimation();
                DrawTelloTop();
                SetMDInfo();
                SetRightLeftIco();
            });
        }

        private string MD_TopText => Localize.CurrentLanguage.ManDown;

        /// <summary>
        /// On only when the service offers man-down and the stored switch is on. The counter is
        /// "2/2" for On and "1/2" for Off.
        /// </summary>
        private void SetMDInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = false;

                if (AppData.CurrentRegisterService.ManDown)
                {
                    isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
                }

                DrawTelloCenter2(isOn ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);

                DrawTelloCenter(Localize.CurrentLanguage.State);
                string indexBot = isOn ? "2" : "1";
                indexBot = indexBot + "/" + 2.ToString();
                DrawTelloBot(indexBot);
                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Toggles the stored man-down switch and redraws.
        /// </summary>
        private void MD_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, !isOn);

                SetMDInfo();
            });
        }

        /// <summary>
        /// Same toggle as the left arrow.
        /// </summary>
        private void MD_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOn = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, !isOn);

                SetMDInfo();
            });
        }

        /// <summary>
        /// Opens the device-location picker for man-down.
        /// </summary>
        private void MD_Green()
        {
            OpenTeloMDSettings();
        }

        /// <summary>
        /// Returns to the safety selection.
        /// </summary>
        private void MD_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloSelectSafety();
            });
        }
        #endregion MandDown

        #region Man Down Settings

        /// <summary>
        /// Icons for the device-location picker: the left icon is hidden, arrows are shown and
        /// cancel is on the right.
        /// </summary>
        private void MDSettings_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = false;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_setting.png";
                file_Right += "telo_cancel.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the device-location picker using the shared open sequence.
        /// </summary>
        private void OpenTeloMDSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.MandownSettings;

                StopAnimation();
                DrawTelloTop();
                SetMDSettingsInfo();
                SetRightLeftIco();
            });
        }

        private string MDSettings_TopText => Localize.CurrentLanguage.ManDown;

        /// <summary>
        /// Maps the stored pocket mode to a label and a position out of 4: Low 1, High 2, Medium 3,
        /// VeryHigh 4. Example: Medium shows "3/4" with the horizontal label. Any other value shows
        /// "1/4" with an empty label.
        /// </summary>
        private void SetMDSettingsInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string indexBot = "1";
                string indexCenter = string.Empty;

                switch (MainController.Instance.Settings.GetSetInThePocketMode)
                {
                    case InThePocketMode.Low:
                        indexBot = "1";
                        indexCenter = Localize.CurrentLanguage.SettingsList_InThePocketHybridItem;
                        break;
                    case InThePocketMode.High:
                        indexBot = "2";
                        indexCenter = Localize.CurrentLanguage.SettingsList_InThePocketVerticalItem;
                        break;
                    case InThePocketMode.Medium:
                        indexBot = "3";
                        indexCenter = Localize.CurrentLanguage.SettingsList_InThePocketHorizontalItem;
                        break;
                    case InThePocketMode.VeryHigh:
                        indexCenter = Localize.CurrentLanguage.SettingsList_InThePocketNoneItem;
                        indexBot = "4";
                        break;
                }

                string sens = indexBot + "/4";

                DrawTelloCenter2(indexCenter);
                DrawTelloCenter(Localize.CurrentLanguage.DeviceLocation);

                DrawTelloBot(sens);

                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Steps to the previous position with wrap. Example: Low at 1/4 goes to VeryHigh at 4/4.
        /// </summary>
        private void MDSettings_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (MainController.Instance.Settings.GetSetInThePocketMode)
                {
                    case InThePocketMode.Low:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.VeryHigh;
                        break;

                    case InThePocketMode.High:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.Low;
                        break;

                    case InThePocketMode.Medium:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.High;
                        break;

                    case InThePocketMode.VeryHigh:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.Medium;
                        break;
                }

                SetMDSettingsInfo();
            });
        }

        /// <summary>
        /// Steps to the next position with wrap: Low, High, Medium, VeryHigh, then back to Low. The
        /// stored mode changes right away.
        /// </summary>
        private void MDSettings_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (MainController.Instance.Settings.GetSetInThePocketMode)
                {
                    case InThePocketMode.Low:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.High;
                        break;

                    case InThePocketMode.High:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.Medium;
                        break;

                    case InThePocketMode.Medium:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.VeryHigh;
                        break;

                    case InThePocketMode.VeryHigh:
                        MainController.Instance.Settings.GetSetInThePocketMode = InThePocketMode.Low;
                        break;
                }
                SetMDSettingsInfo();
            });
        }

        private void MDSettings_Green()
        {
        }

        /// <summary>
        /// Cancel goes back to the man-down screen, which redraws from the stored values.
        /// </summary>
        private void MDSettings_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloMD();
            });
        }

        #endregion

        #region End Shake Settings

        /// <summary>
        /// Icons for the shake sensitivity picker: the left icon is hidden, arrows are shown and
        /// cancel is on the right.
        /// </summary>
        private void ShakeSettings_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string file_Left_2 = "Telo/";
                string file_Right = "Telo/";

                bool gLeft = false;
                bool gLeft_2 = true;
                bool gRight = true;

                file_Left_2 += "telo_setting.png";
                file_Right += "telo_cancel.png";

                string file_Left_2_2 = "Telo/";
                bool gLeft_2_2 = false;

                SetStateLeft2(gLeft_2_2, file_Left_2_2);
                DrawNextPrew(gLeft_2);
                SetStateLeft(gLeft, file_Left_2);
                SetStateRight(gRight, file_Right);
            });
        }

        /// <summary>
        /// Opens the sensitivity picker using the shared open sequence.
        /// </summary>
        private void OpenTeloShakeSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.ShakeSettings;

                StopAnimation();
                DrawTelloTop();
                SetShakeSettingsInfo();
                SetRightLeftIco();
            });
        }

        private string ShakeSettings_TopText => Localize.CurrentLanguage.Shake;

        /// <summary>
        /// Maps the stored sensitivity to a label and a position out of 5, from VeryHigh at 1 to
        /// VeryLow at 5. Example: Low shows "4/5". Any other value shows "1/5" with an empty label.
        /// </summary>
        private void SetShakeSettingsInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string indexBot = "1";
                string indexCenter = string.Empty;

                switch (MainController.Instance.Settings.GetSetShakeDetection)
                {
                    case ShakeDetectionType.VeryHigh:
                        indexBot = "1";
                        indexCenter = Localize.CurrentLanguage.SettingsList_VeryHigh;
                        break;

                    case ShakeDetectionType.High:
                        indexBot = "2";
                        indexCenter = Localize.CurrentLanguage.SettingsList_High;
                        break;

                    case ShakeDetectionType.Medium:
                        indexBot = "3";
                        indexCenter = Localize.CurrentLanguage.SettingsList_Medium;
                        break;

                    case ShakeDetectionType.Low:
                        indexCenter = Localize.CurrentLanguage.SettingsList_Low;
                        indexBot = "4";
                        break;
                    case ShakeDetectionType.VeryLow:
                        indexCenter = Localize.CurrentLanguage.SettingsList_VeryLow;
                        indexBot = "5";
                        break;
                }

                string sens = indexBot + "/5";

                DrawTelloCenter(Localize.CurrentLanguage.Sensitivity);
                DrawTelloCenter2(indexCenter);

                DrawTelloBot(sens);

                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Left moves to the next position, unlike the location picker: VeryHigh to High and on to
        /// VeryLow, which wraps back to VeryHigh.
        /// </summary>
        private void ShakeSettings_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (MainController.Instance.Settings.GetSetShakeDetection)
                {
                    case ShakeDetectionType.VeryHigh:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.High;
                        break;

                    case ShakeDetectionType.High:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.Medium;
                        break;

                    case ShakeDetectionType.Medium:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.Low;
                        break;

                    case ShakeDetectionType.Low:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.VeryLow;
                        break;

                    case ShakeDetectionType.VeryLow:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.VeryHigh;
                        break;
                }

                SetShakeSettingsInfo();
            });
        }

        /// <summary>
        /// Right moves to the previous position, and VeryHigh at 1/5 wraps to VeryLow at 5/5.
        /// </summary>
        private void ShakeSettings_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (MainController.Instance.Settings.GetSetShakeDetection)
                {
                    case ShakeDetectionType.VeryHigh:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.VeryLow;
                        break;

                    case ShakeDetectionType.High:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.VeryHigh;
                        break;

                    case ShakeDetectionType.Medium:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.High;
                        break;

                    case ShakeDetectionType.Low:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.Medium;
                        break;

                    case ShakeDetectionType.VeryLow:
                        MainController.Instance.Settings.GetSetShakeDetection = ShakeDetectionType.Low;
                        break;
                }

                SetShakeSettingsInfo();
            });
        }

        private void ShakeSettings_Green()
        {
        }

        /// <summary>
        /// Cancel goes back to the shake screen.
        /// </summary>
        private void ShakeSettings_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenTeloShake();
            });
        }

        #endregion

        #endregion

        #region 06/07/2022

        /// <summary>
        /// Reopens the timer only when it is running. It passes 0 with the Start state, so no new
        /// duration is sent.
        /// </summary>
        protected void OpenStartedLW()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (LoneWorker.LWState == LWStateType.Start)
                    OpenLW(0, LWStateType.Start);
                else if (LoneWorker.LWState == LWStateType.Stop)
                {
                }
            });
        }

        /// <summary>
        /// The status bar is hidden when no timer state is set or the tick text is empty. The text
        /// is assigned in every case, so it is ready when the bar shows again.
        /// </summary>
        protected void LWTick(string val, LWStateType lWState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _barLW.Visibility = (LoneWorker.LWState == LWStateType.None) || (string.IsNullOrEmpty(val)) ? ViewStates.Gone : ViewStates.Visible;
                _textLW.Text = val;
            });
        }

        /// <summary>
        /// Tapping the bar text reopens the timer only if it is running.
        /// </summary>
        private void LWTextClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenStartedLW();
            });
        }
        #region LWAlert

        /// <summary>
        /// Raises the chosen timer index by one and refreshes the text. This method adds no bound
        /// of its own.
        /// </summary>
        private void LWPlus()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LoneWorker.LWChoosed++;

                SetTextLW();
            });
        }

        /// <summary>
        /// A running timer is shown as it is. Otherwise the chosen duration, LWChooseSec, is started
        /// in the ServerRun (Init) state, which sends the start to the server.
        /// </summary>
        private void OpenLW()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // LW_Green also opens the alarm screen after this. In the running case
                // OpenTeloLWAlarm therefore runs twice, and each call replaces the tick handler
                // rather than adding one.
                if (LoneWorker.LWState == LWStateType.Start)
                {
                    OpenStartedLW();
                    OpenTeloLWAlarm();
                }
                else
                    OpenLW(LoneWorker.LWChooseSec, LWStateType.ServerRun);
            });
        }

        /// <summary>
        /// Lowers the chosen timer index by one and refreshes the text, like the plus button.
        /// </summary>
        private void LWMinus()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LoneWorker.LWChoosed--;

                SetTextLW();
            });
        }

        #endregion LWAlert
        #endregion

        #region Dialog

        private string Dilalog_TopText => "TRBOnet Mobile";

        /// <summary>
        /// The dialog layout is shown only in simplified mode while ShowDialogWindow is set; in
        /// every other case it is hidden.
        /// </summary>
        private void Dialog_SetRightLeftIco()
        {
            if (!AppData.SimplifiedMode)
            {
                TeloDialogLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                if (ShowDialogWindow)
                {
                    TeloDialogLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    TeloDialogLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Runs the neutral callback if one is set, then closes the dialog. The dialog closes even
        /// when no callback is set.
        /// </summary>
        private void Dialog_LeftSecond()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ActionDialogNetral?.Invoke();
                HideDialog();
            });
        }

        /// <summary>
        /// Runs the no callback if one is set, then closes the dialog.
        /// </summary>
        private void Dialog_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ActionDialogNo?.Invoke();
                HideDialog();
            });
        }

        /// <summary>
        /// Runs the ok callback if one is set, then closes the dialog.
        /// </summary>
        private void Dialog_Green()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ActionDialogOk?.Invoke();
                HideDialog();
            });
        }

        /// <summary>
        /// Scrolls the dialog text up by 5 pixels, clamped at the top. Example: ScrollY 3 goes to
        /// 0.
        /// </summary>
        private void Dialog_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int savePosition = ScrollViewDialog.ScrollY;
                savePosition -= 5;

                if (savePosition < 0)
                    savePosition = 0;

                ScrollViewDialog.ScrollTo(0, savePosition);
            });
        }

        /// <summary>
        /// Scrolls down by 5 pixels. No upper limit is applied here.
        /// </summary>
        private void Dialog_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int savePosition = ScrollViewDialog.ScrollY;
                savePosition += 5;

                ScrollViewDialog.ScrollTo(0, savePosition);
            });
        }

        /// <summary>
        /// Clears the dialog flag and refreshes the icons. It is public, so other code can close
        /// the dialog as well.
        /// </summary>
        public void HideDialog()
        {
            ShowDialogWindow = false;
            SetRightLeftIco();
        }

        #endregion
    }
}
