/*
 * Runs the simplified screen on Telo devices. Hardware keys are mapped to left, right, arrow and
 * digit actions. The right button and the icon refresh are routed, by the current screen kind, to
 * per-screen handlers. That screen kind comes from GetTeloWindow, where an open PTT session or the
 * alarm activity overrides the stored _typeTeloWindow; OpenPrev reopens the stored screen once
 * those end. Status-bar helpers choose Wi-Fi, cellular, battery and connection-problem images by
 * building asset paths under "Telo/". The dispatcher and talk-group screens keep a digit filter,
 * rebuild a keyed list that matches it, step through that list with a wrapping index and set
 * CurrentItem, which the accept handlers pass to TeloOpenPtt.
 */
using AndroidBase;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using System;
using System.Linq;
using System.Threading;
using Java.Lang;
using Exception = Java.Lang.Exception;
using Environment = Android.OS.Environment;
using System.IO;
using Android.Nfc.Tech;
using Android.Graphics;
using Android.Text;
using Color = Android.Graphics.Color;
using Android.Provider;
using Android.Media;
using Android.Bluetooth;
using Android.Net;
using Android.Text.Method;
using Path = System.IO.Path;
using Java.Util;
using System.Text.RegularExpressions;
using static GartaRo.AppActivity;
using System.Net.Mail;
using Android.Animation;

namespace GartaRo
{
    public partial class AppActivity:NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, IDialogInterfaceOnKeyListener
    {
        #region Весь обработчик

        /// <summary>
        /// Right (close/back) button handler. An open dialog takes the press before any screen
        /// does. Otherwise the press goes to the handler of the screen reported by GetTeloWindow,
        /// so PTT and alarm handling win over whatever screen is stored.
        /// </summary>
        private void RightButtonClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ShowDialogWindow)
                {
                    // The dialog handler consumes the press, so the early return also skips the
                    // icon refresh at the end.
                    Dialog_Red();
                    return;
                }

                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.PTT: PTT_Red(); break;
                    case TypeTeloWindow.AlarmWindows: Alarm_Red(); break;
                    case TypeTeloWindow.Main: Main_Red(); break;
                    case TypeTeloWindow.SelectContact: SelectContact_Red(); break;
                    case TypeTeloWindow.SelectSettings: SelectSettings_Red(); break;
                    case TypeTeloWindow.SelectSafety: SelectSafety_Red(); break;
                    case TypeTeloWindow.SelectMenu: SelectMenu_Red(); break;
                    case TypeTeloWindow.SelectLogs: SelectLogs_Red(); break;
                    case TypeTeloWindow.Radio: Radios_Red(); break;
                    case TypeTeloWindow.Dispatcher: Dispatcher_Red(); break;
                    case TypeTeloWindow.Group: Group_Red(); break;
                    case TypeTeloWindow.Sip: Sip_Red(); break;
                    case TypeTeloWindow.LW: LW_Red(); break;
                    case TypeTeloWindow.LWAlarm: LWAlarm_Red(); break;
                    case TypeTeloWindow.Shake: Shake_Red(); break;
                    case TypeTeloWindow.Mandown: MD_Red(); break;
                    case TypeTeloWindow.Language: Language_Red(); break;
                    case TypeTeloWindow.ShakeSettings: ShakeSettings_Red(); break;
                    case TypeTeloWindow.MandownSettings: MDSettings_Red(); break;
                    case TypeTeloWindow.NoMovements: NM_Red(); break;
                }
                // Runs after every screen handler, because a handler may switch screens or change
                // a filter, and the soft-key icons must then match the new state.
                SetRightLeftIco();
            });
        }

        private void AlarmClosed() => OpenPrev();


        /// <summary>
        /// Reacts to the PTT box opening or closing. On close the stored screen is rebuilt through
        /// OpenPrev. On open only the top line is redrawn, because GetTeloWindow already reports
        /// PTT while the session lasts.
        /// </summary>
        private void PTTBOXOpened(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if(!state) OpenPrev();
                else DrawTelloTop();
            });
        }

        /// <summary>
        /// Marks the connection as lost and returns the user to the main screen with the problem
        /// icon shown. The _reconnectState flag it sets is what lets ConnectionRestored redraw the
        /// top line later.
        /// </summary>
        private void Reconnect()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _reconnectState = true;

                OpenTeloMain();

                SetRightLeftIco();

                DrawConnectionProblem(true);
            });
        }

        private void ConnectionRestored() => ConnectionRestored(false);

        /// <summary>
        /// Redraws the top line only after a Reconnect, or when force is true, and then clears the
        /// flag so repeated restore events don't redraw again. The soft-key icons are refreshed in
        /// every case.
        /// </summary>
        private void ConnectionRestored(bool force)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_reconnectState || force)
                {
                    DrawTelloTop();
                    _reconnectState = false;
                }

                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Sets the left, right, second-left and next/prev icons for the current screen. The guard
        /// returns only when every listed display flag is false and AllDevice160_120 is true. A
        /// null TeloAccept means the views are not yet bound. The dialog icons are applied first,
        /// and the per-screen handler then sets the icons again.
        /// </summary>
        private void SetRightLeftIco()
        {
            if (!AppData.TeloDisplayEnable && !AppData.KirisunEnable && !AppData.DisplayEnable_160_120 &&
                !AppData.RuggearRG190 && !AppData.AbellAp100 && AppData.AllDevice160_120)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if(TeloAccept == null) return;

                Dialog_SetRightLeftIco();

                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.AlarmWindows: Alarm_SetRightLeftIco(); break;
                    case TypeTeloWindow.PTT: PTT_SetRightLeftIco(); break;
                    case TypeTeloWindow.Main: Main_SetRightLeftIco(); break;
                    case TypeTeloWindow.Radio: Radios_SetRightLeftIco(); break;
                    case TypeTeloWindow.Group: Groups_SetRightLeftIco(); break;
                    case TypeTeloWindow.Dispatcher: Dispatchers_SetRightLeftIco(); break;
                    case TypeTeloWindow.SelectContact: SelectContact_SetRightLeftIco(); break;
                    case TypeTeloWindow.SelectSettings: SelectSettings_SetRightLeftIco(); break;
                    case TypeTeloWindow.SelectSafety: SelectSafety_SetRightLeftIco(); break;
                    case TypeTeloWindow.SelectMenu: Menu_SetRightLeftIco(); break;
                    case TypeTeloWindow.SelectLogs: SelectLogs_SetRightLeftIco(); break;
                    case TypeTeloWindow.Sip: Sip_SetRightLeftIco(); break;
                    case TypeTeloWindow.LW: LW_SetRightLeftIco(); break;
                    case TypeTeloWindow.Shake: Shake_SetRightLeftIco(); break;
                    case TypeTeloWindow.ShakeSettings: ShakeSettings_SetRightLeftIco(); break;
                    case TypeTeloWindow.Mandown: MD_SetRightLeftIco(); break;
                    case TypeTeloWindow.Language: Language_SetRightLeftIco(); break;
                    case TypeTeloWindow.MandownSettings: MDSettings_SetRightLeftIco(); break;
                    case TypeTeloWindow.NoMovements: NM_SetRightLeftIco(); break;
                    case TypeTeloWindow.LWAlarm: LWAlarm_SetRightLeftIco(); break;
                }
            });
        }


        /// <summary>
        /// Starts a PTT session when the item supports one. A call is the fallback. When neither is
        /// possible the error tone is played and nothing opens.
        /// </summary>
        private void TeloOpenPtt(MessageKeyType item)
        {
            if (AppData.HasPtt(item))
            {
                MainController.Instance.OpenPTT(item);
                return;
            }

            if (AppData.HasCall(item))
            {
                MainController.Instance.OpenCall(item, false);
                return;
            }

            MainController.Instance.PlayErrorPTT();
        }


        /// <summary>
        /// Sets the right soft-key icon from an asset path. Hidden uses Gone rather than Invisible,
        /// so the view gives up its layout space. The two left-key setters below work the same way
        /// on TeloAccept2 and TeloAccept.
        /// </summary>
        private void SetStateRight(bool stateRight, string pathRight)
        {
            if (stateRight)
            {
                TeloClose.SetImageDrawable(DataImages.GetIcoDrawable(pathRight, ResType.All, null));
                TeloClose.Visibility = ViewStates.Visible;
            }
            else
            {
                TeloClose.Visibility = ViewStates.Gone;
            }
        }

        private void SetStateLeft2(bool stateLeft, string pathLeft)
        {
            if (stateLeft)
            {
                TeloAccept2.SetImageDrawable(DataImages.GetIcoDrawable(pathLeft, ResType.All, null));
                TeloAccept2.Visibility = ViewStates.Visible;
            }
            else
            {
                TeloAccept2.Visibility = ViewStates.Gone;
            }
        }

        private void SetStateLeft(bool stateLeft, string pathLeft)
        {
            if (stateLeft)
            {
                TeloAccept.SetImageDrawable(DataImages.GetIcoDrawable(pathLeft, ResType.All, null));
                TeloAccept.Visibility = ViewStates.Visible;
            }
            else
            {
                TeloAccept.Visibility = ViewStates.Gone;
            }
        }


        /// <summary>
        /// Key-up handler, active only on a Telo device in simplified mode. It sets supportDevice
        /// so the caller knows the device is handled here, even for keys this method then ignores.
        /// Arrow down moves to the next item, arrow up to the previous one, Back acts as the right
        /// button, and digits, # and * are passed to ClickButton as text.
        /// </summary>
        private bool TeloOnKeyUp(Keycode keyCode, ref bool supportDevice)
        {
            try
            {
                if (!AppData.TelloDevice) { return false; }
                if (!AppData.SimplifiedMode) { return false; }
                supportDevice = true;

                EventManager.AddLog?.Invoke("Telo OnKeyUp=" + keyCode + " code=" + (int)keyCode, LogsState.the_User);

                switch (keyCode)
                {
                    case Keycode.DpadDown: RightArrClick(); return true;
                    case Keycode.DpadUp: LeftArrClick(); return true;
                    case Keycode.Back: RightButtonClick(); return true;
                    // The center key is always reported as consumed, but here it triggers the left
                    // button only on 160x120 displays.
                    case Keycode.DpadCenter: if (AppData.DisplayEnable_160_120) LeftButtonClick(); return true;
                    case Keycode.Num1: ClickButton("1"); return true;
                    case Keycode.Num2: ClickButton("2"); return true;
                    case Keycode.Num3: ClickButton("3"); return true;
                    case Keycode.Num4: ClickButton("4"); return true;
                    case Keycode.Num5: ClickButton("5"); return true;
                    case Keycode.Num6: ClickButton("6"); return true;
                    case Keycode.Num7: ClickButton("7"); return true;
                    case Keycode.Num8: ClickButton("8"); return true;
                    case Keycode.Num9: ClickButton("9"); return true;
                    case Keycode.Num0: ClickButton("0"); return true;
                    case Keycode.Pound: ClickButton("#"); return true;
                    case Keycode.Star: ClickButton("*"); return true;
                    default:
                        return false;
                }
            }
            catch
            {
                // Any exception is swallowed and reported as not handled, so the key falls through
                // to default processing.
                return false;
            }
        }

        /// <summary>
        /// Long press of the center key fires the secondary left action. The method returns false
        /// in every case, including after it has acted.
        /// </summary>
        private bool TelonOnKeyLongPress(Keycode keyCode, ref bool supportDevice)
        {
            try
            {
                if (!AppData.TelloDevice) { return false; }
                if (!AppData.SimplifiedMode) { return false; }
                supportDevice = true;

                switch (keyCode)
                {
                    case Keycode.DpadCenter: LeftButtonSecondClick(); break;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Consumes the key-down of each key that TeloOnKeyUp acts on, so those keys act on release
        /// and their default down behaviour (such as Back) doesn't also run. Unlike the up handler,
        /// this one has no try/catch.
        /// </summary>
        private bool TeloOnKeyDown(Keycode keyCode, ref bool supportDevice)
        {
            if (!AppData.TelloDevice) { return false; }
            if (!AppData.SimplifiedMode) { return false; }
            supportDevice = true;

            EventManager.AddLog?.Invoke("Telo OnKeyDown=" + keyCode + " code=" + (int)keyCode, LogsState.the_User);

            switch (keyCode)
            {
                case Keycode.DpadDown: return true;
                case Keycode.DpadUp: return true;
                case Keycode.Back: return true;
                case Keycode.DpadCenter: return true;
                case Keycode.Num1: return true;
                case Keycode.Num2: return true;
                case Keycode.Num3: return true;
                case Keycode.Num4: return true;
                case Keycode.Num5: return true;
                case Keycode.Num6: return true;
                case Keycode.Num7: return true;
                case Keycode.Num8: return true;
                case Keycode.Num9: return true;
                case Keycode.Num0: return true;
                case Keycode.Pound: return true;
                case Keycode.Star: return true;
            }

            return false;
        }
        /// <summary>
        /// Catches the center-key press before normal dispatch on any device, with no TelloDevice
        /// or SimplifiedMode check. It fires the left button on press and stops the event; all
        /// other events go to the base dispatcher.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.KeyCode == Keycode.DpadCenter && e.Action == KeyEventActions.Down)
            {
                LeftButtonClick();
                return true;
            }
            else return base.DispatchKeyEvent(e);
        }


        #endregion

        #region Work

        /// <summary>
        /// True only when the active connection interface reported by IpController is Wi-Fi. Any
        /// other interface, mobile data included, gives false.
        /// </summary>
        public bool WIFI
        {
            //Подключен по вайфаю
            get { return IpController.Instance.CurrentInterfaceType(this) == ConnectionInterface.Wifi; }
        }

        /// <summary>
        /// Shows the Wi-Fi icon only while connected over Wi-Fi, and only in simplified mode.
        /// StartTimerWifi is called on every draw, even when the icon ends up hidden.
        /// </summary>
        private void DrawWifi(SignalType signalType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SimplifiedMode) return;

                StartTimerWifi();

                if (!WIFI)
                {
                    TeloWifi.Visibility = ViewStates.Gone;
                }
                else
                {
                    TeloWifi.Visibility = ViewStates.Visible;


                    string path = "Telo/Network/";
                    switch (signalType)
                    {
                        case SignalType.SignalNot: path += "telo_nosignal"; break;
                        // Signal20 and Signal40 share the one-bar image, so the Wi-Fi icon has
                        // three strength levels plus no-signal.
                        case SignalType.Signal20: path += "telo_wifi1"; break;
                        case SignalType.Signal40: path += "telo_wifi1"; break;
                        case SignalType.Signal70: path += "telo_wifi2"; break;
                        case SignalType.Signal100: path += "telo_wifi3"; break;
                    }
                    path += ".png";

                    TeloWifi.SetImageDrawable(DataImages.GetIcoDrawable(path, ResType.All, null));
                }
            });
        }

        private void DrawSearch()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string path = "Telo/search.png";
                TeloSearch?.SetImageDrawable(DataImages.GetIcoDrawable(path, ResType.All, null));
            });
        }

        /// <summary>
        /// Draws the cellular network type and signal bars. GsmType.All hides the type icon and
        /// returns early, which also leaves the bar image unchanged. For example, Gsm with Signal70
        /// shows 2g.png and telo_connection3.png.
        /// </summary>
        private void DrawGps(SignalType signalType, GsmType gsmType)
        {
            if (!AppData.SimplifiedMode) return;

            StartTimerGSM();

            TryCatchMethod.ActionTryCatch(() =>
            {
                string path = "Telo/Network/";
                switch (gsmType)
                {
                    case GsmType.Gsm: path += "2g.png"; break;
                    case GsmType.GSM_3G: path += "3g.png"; break;
                    case GsmType.GSM_4G: path += "4g.png"; break;
                    case GsmType.All:
                        TeloNetwType.Visibility = ViewStates.Gone;
                        return;
                }

                TeloNetwType.Visibility = ViewStates.Visible;
                TeloNetwType.SetImageDrawable(DataImages.GetIcoDrawable(path, ResType.All, null));

                string path2 = "Telo/Network/";
                switch (signalType)
                {
                    // With no signal the type icon is hidden again after being made visible above,
                    // so this case must stay after the visibility line; the bars still switch to
                    // the no-signal image.
                    case SignalType.SignalNot:
                        path2 += "telo_nosignal";
                        TeloNetwType.Visibility = ViewStates.Gone;
                        break;
                    case SignalType.Signal20: path2 += "telo_connection1"; break;
                    case SignalType.Signal40: path2 += "telo_connection2"; break;
                    case SignalType.Signal70: path2 += "telo_connection3"; break;
                    case SignalType.Signal100: path2 += "telo_connection4"; break;
                }

                path2 += ".png";

                TeloNetw.SetImageDrawable(DataImages.GetIcoDrawable(path2, ResType.All, null));
            });
        }


        /// <summary>
        /// Picks a battery image from the level. The sign of level marks charging: the magnitude
        /// chooses the bars and only a positive value adds "_charger". For example, 95 gives
        /// telo_b4_charger, -40 gives telo_b2, and 0 gives telo_b1 with no charger mark.
        /// </summary>
        private void DrawBattery(int level)
        {
            if (!AppData.SimplifiedMode) return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Nothing is drawn while the battery view is missing or collapsed, so a hidden
                // indicator is never updated.
                if(TeloBatt == null || TeloBatt.Visibility == ViewStates.Gone) return;

                float level2 = System.Math.Abs((float)level);

                string path = "Telo/battery/";

                // The bands are strict: exactly 90 falls to b3, 50 to b2 and 15 to b1.
                if (level2 > 90)
                {
                    path += "telo_b4";
                }
                else if (level2 > 50)
                {
                    path += "telo_b3";
                }
                else if (level2 > 15)
                {
                    path += "telo_b2";
                }
                else
                {
                    path += "telo_b1";
                }

                if (level > 0)
                {
                    path += "_charger";
                }

                path += ".png";
                
                TeloBatt.SetImageDrawable(DataImages.GetIcoDrawable(path, ResType.All, null));
            });
        }

        /// <summary>
        /// Shows or hides the connection-problem icon. The image is set on every call, so it is in
        /// place before the view is shown.
        /// </summary>
        public void DrawConnectionProblem(bool show)
        {
            if (!AppData.SimplifiedMode) return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if(TeloConnPr == null) return;

                TeloConnPr.Visibility = show ? ViewStates.Visible : ViewStates.Gone;

                string path = "Telo/";
                path += "telo_problem";
                path += ".png";

                TeloConnPr.SetImageDrawable(DataImages.GetIcoDrawable(path, ResType.All, null));
            });
        }

        #endregion

        /// <summary>
        /// The screen kind that button and icon routing use. An open PTT box, or a PTT session id
        /// other than -1, reports PTT. Otherwise the alarm activity reports LWAlarm for a
        /// lone-worker source and AlarmWindows for any other. Only after both checks is the stored
        /// value returned.
        /// </summary>
        private TypeTeloWindow GetTeloWindow
        {
            get
            {
                if (AppData.PTTData.PttOpened || AppData.PTTData.PTTSessionId != -1) { return TypeTeloWindow.PTT; }
                else
                {
                    if (CurrentWindow == "AlarmCallAlertActivity")
                    {
                        //Лон ворк
                        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
                        {
                            return TypeTeloWindow.LWAlarm;
                        }

                        return TypeTeloWindow.AlarmWindows;
                    }

                    return _typeTeloWindow;
                }
            }
            // The setter only stores the value, so assigning a screen while PTT or an alarm is
            // active has no visible effect until that overlay ends.
            set
            {
                _typeTeloWindow = value;
            }
        }

        /// <summary>
        /// Rebuilds the screen stored in _typeTeloWindow. It reads the field, not GetTeloWindow, so
        /// that after PTT or an alarm closes the screen underneath comes back. PTT, alarm and the
        /// safety sub-screens (LW, Shake, NoMovements, Mandown) and Language are left as they are.
        /// </summary>
        private void OpenPrev()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (_typeTeloWindow)
                {
                    case TypeTeloWindow.PTT: break;
                    case TypeTeloWindow.AlarmWindows: break;
                    case TypeTeloWindow.Main: OpenTeloMain(); break;
                    case TypeTeloWindow.SelectContact: OpenTeloSelectContact(); break;
                    case TypeTeloWindow.SelectSettings: OpenTeloSelectSettings(); break;
                    case TypeTeloWindow.SelectSafety: OpenTeloSelectSafety(); break;
                    case TypeTeloWindow.SelectMenu:
                        // With only one menu entry, the menu screen is replaced by settings, so
                        // the single entry opens directly.
                        if (GetCountMenu == 1)
                        {
                            OpenTeloSelectSettings();
                        }
                        else
                        {
                            OpenTeloMenu();
                        }
                        break;
                    case TypeTeloWindow.SelectLogs: OpenTeloSelectLogs(); break;
                    case TypeTeloWindow.Radio: OpenTeloRadios(); break;
                    case TypeTeloWindow.Dispatcher: OpenTeloDispatcher(); break;
                    case TypeTeloWindow.Group: OpenTeloTalkGroup(); break;
                    case TypeTeloWindow.Sip: OpenTeloSip(); break;
                    case TypeTeloWindow.LW: break;
                    case TypeTeloWindow.Shake: break;
                    case TypeTeloWindow.NoMovements: break;
                    case TypeTeloWindow.Mandown: break;
                    case TypeTeloWindow.Language: break;

                    // A lone-worker alarm has no screen of its own to return to, so it falls back
                    // to the main screen.
                    case TypeTeloWindow.LWAlarm: OpenTeloMain(); break;
                }
            });
        }

        public void OpenSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.OpenSettings();
            });
        }
        #region Alarm

        /// <summary>
        /// Fixed product title used as the top text while an alarm is shown.
        /// </summary>
        private string Alarm_TopText
        {
            get
            {
                return "TRBOnet Mobile";
            }
        }

        /// <summary>
        /// Alarm soft keys. Right always closes, there is no second left key and no next/prev
        /// arrows, and the left icon reflects what accepting does: microphone for scan traffic,
        /// phone for phone calls, and OK for lone-worker and every other source.
        /// </summary>
        private void Alarm_SetRightLeftIco()
        {
            string pathRightClose = "Telo/";
            string pathLeft1 = "Telo/";
            string pathLeft2 = "Telo/";

            bool DrawLeft2 = false;

            bool DrawRight = true;
            bool DrawLeft1 = true;

            bool DrawNextButton = false;

            pathRightClose += "telo_closed.png";

            switch (AppData.AlarmSourse.CurrentWindow)
            {
                case TypeWindow.LW:
                    pathLeft1 += "telo_ok.png";
                    break;
                case TypeWindow.ScanIncoming:
                case TypeWindow.ScanCall:
                    pathLeft1 += "telo_microphone.png";
                    break;
                case TypeWindow.PhoneIncoming:
                case TypeWindow.PhoneCall:
                    pathLeft1 += "telo_phone.png";
                    break;
                default: 
                    pathLeft1 += "telo_ok.png"; break;
            }

            DrawNextPrew(DrawNextButton);

            SetStateLeft( DrawLeft1, pathLeft1);
            SetStateLeft2(DrawLeft2, pathLeft2);

            SetStateRight(DrawRight, pathRightClose);
        }

        /// <summary>
        /// Right button on an alarm. The main activity's back press dismisses the alarm, OpenPrev
        /// restores the stored screen, and HomeNotification runs last, in that order.
        /// </summary>
        private void Alarm_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.AppActivityMain.OnBackPressed();
                OpenPrev();
                HomeNotification();
            });
        }

        /// <summary>
        /// Accept on an alarm is passed on through the ButtonAcceptClick event; the subscriber
        /// decides what accepting does.
        /// </summary>
        private void Alarm_Green()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ButtonAcceptClick?.Invoke();
            });
        }

        /// <summary>
        /// A lone-worker alarm gets its own screen. Any other alarm shows the name on the first
        /// center line and the info text on the second, with an empty bottom line.
        /// </summary>
        private void DrawAlarm(string info, string name, string id)
        {
            if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
            {
                OpenTeloLWAlarm();
            }
            else
            {
                DrawTelloCenter(name);
                DrawTelloCenter2(info);
                DrawTelloBot(string.Empty);
                StopAnimation();
                DrawTelloTop();
                SetRightLeftIco();
            }
        }

        #endregion

        #region Dispatchers

        /// <summary>
        /// Position in Dispatchers that wraps around in both directions. With 3 entries, setting -1
        /// gives 2 and setting 3 gives 0. An empty list always gives 0, so the next/prev handlers
        /// can step freely.
        /// </summary>
        private int IndexDispatcher
        {
            set
            {
                if (Dispatchers.Count == 0)
                {
                    _indexDispatcher = 0;
                }
                else
                {
                    _indexDispatcher = value;
                    if (_indexDispatcher < 0)
                    {
                        _indexDispatcher = Dispatchers.Count - 1;
                    }
                    else if (_indexDispatcher >= Dispatchers.Count)
                    {
                        _indexDispatcher = 0;
                    }
                }
            }
            get
            {
                return _indexDispatcher;
            }
        }

        /// <summary>
        /// Shows the typed digit filter in place of the title whenever one has been entered.
        /// </summary>
        private string Dispatchers_TopText
        {
            get
            {
                return string.IsNullOrEmpty(_dispatcherInput) ? Localize.CurrentLanguage.Radio_Dispatchers : _dispatcherInput;
            }
        }

        /// <summary>
        /// Rebuilds Dispatchers from AppData.DispatcherList. Each entry is keyed by its SipId
        /// parsed as an int, and entries are read back by position through Values. An empty filter
        /// keeps all entries; otherwise SipId must contain the filter as a substring, so "2"
        /// matches both "12" and "205".
        /// </summary>
        private void CreateDispatcherList(string idFind)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dispatchers.Clear();

                if (string.IsNullOrEmpty(idFind))
                {
                    foreach (var item in AppData.DispatcherList)
                    {
                        int id = Convert.ToInt32(item.Value.SipId);
                        Dispatchers.Add(id, item.Value);
                    }
                }
                else
                {
                    foreach (var item in AppData.DispatcherList)
                    {
                        if (item.Value.SipId.Contains(idFind))
                        {
                            int id = Convert.ToInt32(item.Value.SipId);
                            Dispatchers.Add(id, item.Value);
                        }
                    }
                }

                // Each rebuild starts from the first match, because the old index may point past
                // the end of the shorter list.
                IndexDispatcher = 0;

                SetDispatcherContact();
            });
        }

        /// <summary>
        /// Opens the dispatcher list. The text lines are blanked and the icons refreshed before the
        /// list is built. _dispatcherInput is not cleared, so a filter typed earlier is still
        /// applied on reopening.
        /// </summary>
        private void OpenTeloDispatcher()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Dispatcher;

                StopAnimation();
                DrawTelloTop();
                DrawTelloCenter(string.Empty);
                DrawTelloCenter2(string.Empty);
                DrawTelloBot(string.Empty);
                SetRightLeftIco();

                CreateDispatcherList(_dispatcherInput);
            });
        }

        /// <summary>
        /// Dispatcher soft keys. The OK key appears only when there is a match and HasCallPTT is
        /// true. The right key is an erase icon while a filter is typed and a close icon otherwise,
        /// in step with what Dispatcher_Red does. The next/prev arrows show only when there is
        /// something to step through.
        /// </summary>
        private void Dispatchers_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool haveItems = Dispatchers.Count > 0;

                string pathRightClose = "Telo/";
                string pathLeft1 = "Telo/";
                string pathLeft2 = "Telo/";

                bool DrawLeft2 = false;
                bool DrawRight = true;

                bool DrawLeft1 = haveItems && HasCallPTT;

                bool DrawNextButton = haveItems;

                pathRightClose += _dispatcherInput.Length > 0 ? "erase.png" : "telo_closed.png";

                pathLeft1 += "telo_ok.png";

                DrawNextPrew(DrawNextButton);

                SetStateLeft( DrawLeft1, pathLeft1);
                SetStateLeft2(DrawLeft2, pathLeft2);

                SetStateRight(DrawRight, pathRightClose);
            });
        }

        /// <summary>
        /// CurrentItem is null when the list is empty, so accept does nothing on the "no matches"
        /// view.
        /// </summary>
        private void Dispatcher_Green()
        {
            if(CurrentItem != null)
            {
                TeloOpenPtt(CurrentItem);
            }

        }

        /// <summary>
        /// The search icon is visible exactly while a dispatcher filter is typed.
        /// </summary>
        private void TeloDispatcherFind()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloSearch.Visibility = _dispatcherInput.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        /// <summary>
        /// Right button works as backspace. An empty filter leaves for contact selection; otherwise
        /// the last digit is dropped and the list rebuilt, so "123" becomes "12".
        /// </summary>
        private void Dispatcher_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(_dispatcherInput))
                {
                    OpenTeloSelectContact();
                }
                else
                {
                    _dispatcherInput = _dispatcherInput.Substring(0, _dispatcherInput.Length - 1);
                    DrawTelloTop();
                    CreateDispatcherList(_dispatcherInput);
                }
            });
        }

        private void Dispatchers_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexDispatcher--;
                SetDispatcherContact();
            });
        }

        private void Dispatchers_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexDispatcher++;
                SetDispatcherContact();
            });
        }

        /// <summary>
        /// Shows the dispatcher at IndexDispatcher and makes it the CurrentItem. The second line
        /// holds the id and the quoted online state, and the bottom line holds the 1-based
        /// position, so index 1 of 5 shows "2/5". CurrentItem is cleared first, so an empty list
        /// leaves nothing to accept.
        /// </summary>
        private void SetDispatcherContact()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentItem = null;
               
                if (Dispatchers.Count > 0)
                {
                    RadioType Item = Dispatchers.Values[IndexDispatcher];

                    DrawTelloCenter(Item.UserName);

                    bool online = AppData.StateInfoByID(TypeSwich.Dispatcher, Item.SipId);

                    string state = "id: " + Item.SipId + " ";

                    state += "\"";
                    state += online ? Localize.CurrentLanguage.Menu_Online : Localize.CurrentLanguage.Menu_Offline;
                    state += "\"";

                    DrawTelloCenter2(state);

                    string indexAll = (IndexDispatcher + 1).ToString() + "/" + Dispatchers.Count.ToString();
                    DrawTelloBot(indexAll);
                    CurrentItem = new MessageKeyType() { TypeUser = TypeSwich.Dispatcher, UniqueKey = Item.SipId, UserName = Item.UserName };
                }
                else
                {
                    DrawTelloCenter(Localize.CurrentLanguage.NoMatches);
                    DrawTelloCenter2(string.Empty);
                    DrawTelloBot("0/0");
                }


                SetRightLeftIco();

            });
        }

        /// <summary>
        /// Adds a typed digit to the filter and rebuilds the list. Once the filter matches nothing,
        /// more digits are ignored, so the user must erase back to a matching filter before typing
        /// on.
        /// </summary>
        private void ClickButtonDispatcher(string number)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Dispatchers.Count == 0) return;

                _dispatcherInput += number;
                DrawTelloTop();

                CreateDispatcherList(_dispatcherInput);
            });
        }

        #endregion

        #region Group

        /// <summary>
        /// Wrapping position in Groups, with the same rules as IndexDispatcher: below 0 goes to the
        /// last entry, past the end goes to 0, and an empty list gives 0.
        /// </summary>
        private int IndexGroup
        {
            set
            {
                if (Groups.Count == 0)
                {
                    _indexGroup = 0;
                }
                else
                {
                    _indexGroup = value;
                    if (_indexGroup < 0)
                    {
                        _indexGroup = Groups.Count - 1;
                    }
                    else if (_indexGroup >= Groups.Count)
                    {
                        _indexGroup = 0;
                    }
                }
            }
            get
            {
                return _indexGroup;
            }
        }


        /// <summary>
        /// Shows the typed group filter, or the localized talk-group title when none is typed.
        /// </summary>
        private string Groups_TopText
        {
            get
            {
                return string.IsNullOrEmpty(_groupInput) ? Localize.CurrentLanguage.Radio_TalkGroups : _groupInput;
            }
        }

        /// <summary>
        /// This follows the same rebuild and filter rules as CreateDispatcherList. A non-numeric
        /// SipId throws, and the catch wrapper skips the rest. A repeated SipId keeps the first group.
        /// </summary>
        private void CreateGroupList(string idFind)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Groups.Clear();

                if (string.IsNullOrEmpty(idFind))
                {
                    foreach (var item in AppData.GroupList)
                    {
                        int id = Convert.ToInt32(item.Value.SipId);
                        if (!Groups.ContainsKey(id)) Groups.Add(id, item.Value);
                    }
                }
                else
                {
                    foreach (var item in AppData.GroupList)
                    {
                        if (item.Value.SipId.Contains(idFind))
                        {
                            int id = Convert.ToInt32(item.Value.SipId);
                            if (!Groups.ContainsKey(id)) Groups.Add(id, item.Value);
                        }
                    }
                }
                // Back to the first match after each rebuild, so the index stays within the new
                // list.
                IndexGroup = 0;

                SetGroupContact();
            });
        }

        /// <summary>
        /// Shows the talk group at IndexGroup and sets CurrentItem. Unlike dispatchers, the online
        /// lookup and the item's UniqueKey both use the key built from SipId and TargetSystem, so
        /// two groups with one SipId on different systems stay distinct. The server name is added
        /// to the state line.
        /// </summary>
        private void SetGroupContact()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentItem = null;

                if (Groups.Count > 0)
                {
                    RadioType Item = Groups.Values[IndexGroup];

                    DrawTelloCenter(Item.UserName);

                    string key = CustomizeData.CreateGroupKey(Item.SipId, Item.TargetSystem);
                    bool online = AppData.StateInfoByID(TypeSwich.TalkGroup, key);


                    string state = "id: " + Item.SipId + " ";

                    state += "\"";
                    state += online ? Localize.CurrentLanguage.Menu_Online : Localize.CurrentLanguage.Menu_Offline;
                    state += "\"";
                    state += " " + Item.ServerName;

                    DrawTelloCenter2(state);

                    string indexAll = (IndexGroup + 1).ToString() + "/" + Groups.Count.ToString();
                    DrawTelloBot(indexAll);

                    CurrentItem = new MessageKeyType() { TypeUser = TypeSwich.TalkGroup, UniqueKey = key, UserName = Item.UserName };
                }
                else
                {
                    DrawTelloCenter(Localize.CurrentLanguage.NoMatches);
                    DrawTelloCenter2(string.Empty);
                    DrawTelloBot("0/0");
                }

                SetRightLeftIco();

            });
        }

        /// <summary>
        /// Opens the talk-group screen. The lines are blanked and the icons refreshed before the
        /// list is built, and _groupInput is kept, so an earlier filter still applies.
        /// </summary>
        private void OpenTeloTalkGroup()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Group;


                StopAnimation();
                DrawTelloTop();
                DrawTelloCenter(string.Empty);
                DrawTelloCenter2(string.Empty);
                DrawTelloBot(string.Empty);
                SetRightLeftIco();

                CreateGroupList(_groupInput);
            });
        }

        /// <summary>
        /// Talk-group soft keys, chosen as on the dispatcher screen: OK needs a match and
        /// HasCallPTT, the right key erases while a filter is typed, and the arrows need items.
        /// </summary>
        private void Groups_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool haveItems = Groups.Count > 0;

                string pathRightClose = "Telo/";
                string pathLeft1 = "Telo/";
                string pathLeft2 = "Telo/";

                bool DrawLeft2 = false;
                bool DrawRight = true;

                bool DrawLeft1 = haveItems && HasCallPTT;

                bool DrawNextButton = haveItems;

                pathRightClose += _groupInput.Length > 0 ? "erase.png" : "telo_closed.png";

                pathLeft1 += "telo_ok.png";
                
                DrawNextPrew(DrawNextButton);

                SetStateLeft( DrawLeft1,  pathLeft1);
                SetStateLeft2(DrawLeft2, pathLeft2);

                SetStateRight(DrawRight, pathRightClose);
            });
        }

        /// <summary>
        /// Accept starts PTT or a call for the shown group. With no match CurrentItem is null and
        /// nothing happens.
        /// </summary>
        private void Group_Green()
        {
            if (CurrentItem != null)
            {
                TeloOpenPtt(CurrentItem);
            }
        }

        private void TeloGroupFind()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloSearch.Visibility = _groupInput.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        /// <summary>
        /// Backspace on the group filter. An empty filter returns to contact selection; otherwise
        /// one digit is dropped and the list rebuilt.
        /// </summary>
        private void Group_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(_groupInput))
                {
                    OpenTeloSelectContact();
                }
                else
                {
                    _groupInput = _groupInput.Substring(0, _groupInput.Length - 1);
                    DrawTelloTop();
                    CreateGroupList(_groupInput);
                }
            });
        }

        /// <summary>
        /// Steps to the previous group, wrapping from the first to the last, and redraws it.
        /// </summary>
        private void Groups_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexGroup--;
                SetGroupContact();
            });
        }

        private void Groups_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexGroup++;
                SetGroupContact();
            });
        }

        /// <summary>
        /// Appends a digit to the group filter. Input is ignored while nothing matches, so a filter
        /// never grows past its last match.
        /// </summary>
        private void ClickButtonGroup(string number)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Groups.Count == 0) return;

                _groupInput += number;
                DrawTelloTop();

                CreateGroupList(_groupInput);
            });
        }
        #endregion



        #region Main

        /// <summary>
        /// Fixed product title shown on the main screen's top line.
        /// </summary>
        private string Main_TopText
        {
            get
            {
                return "TRBOnet Mobile";
            }
        }

        #endregion
   


    }
}
