/*
 * Shows a countdown alarm dialog that either sends an alarm or, for a lone-worker pre-alarm, hides
 * itself when the time runs out. ShowAlarmDialog plays a sound, then on the main thread picks
 * button labels and actions, sets the shared _counter and shows the dialog through
 * InitDialogWindow. A one-second timer stored in the static _timerMandown then ticks the count
 * down. Each tick rebuilds a missing dialog and refreshes its text, and the zero tick takes the
 * final action. _timerMandown also acts as a guard, so that only one countdown exists at a time.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Runtime;
using Android.Content.PM;
using Android.Content;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.AppCompat.App;
using System.Timers;
using Android.Provider;
using AndroidX.Core.App;
using Android.Media;
using System.Threading;
using Android.Bluetooth;
using Android.Nfc;
namespace GartaRo
{
    public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, IDialogInterfaceOnKeyListener
    {
        public enum MenuButtonType
        {
            /// <summary>
            /// None is 0, so a default-initialised value of this enum is None.
            /// </summary>
            Menu = 1,
            Back = 2,
            None = 0,
        }

        public static void ShowAlarmDialog(SendingType alarm)
        {
            // Played on the calling thread before any work is queued, so it sounds even when the
            // guard below drops the call.
            MainController.Instance.SoundControl.PlayAlarmFailDetect(AlarmSound.NoConnection);
            Action actionCancelAlarm = null;
            Action actionNetralAlarm = null;
            AndroidBase.MainThread.Work(() =>
            {
                // While a countdown timer exists, further calls play the sound but build no second
                // dialog.
                if (_timerMandown != null)
                    return;
                string okText = Localize.CurrentLanguage.Text_Send.ToUpper();
                string cancel = Localize.CurrentLanguage.Cancel.ToUpper();
                string netral = string.Empty;
                Action sendAlarm;
                if (alarm != SendingType.PreLWEmergency)
                {
                    sendAlarm = () => SendMandown(alarm);
                    actionCancelAlarm = () => StopLoneWorkerAlarm();
                }
                else
                {
                    okText = Localize.CurrentLanguage.Reset.ToUpper();
                    cancel = Localize.CurrentLanguage.Stop.ToUpper();
                    netral = Localize.CurrentLanguage.Back.ToUpper();
                    // Lone-worker service flags control the labels: with LW off both labels become
                    // the literal "null", while LWStop or LWReset being off affects only its own
                    // label.
                    if (!AppData.CurrentRegisterService.LW)
                    {
                        cancel = "null";
                        okText = "null";
                    }
                    else
                    {
                        if (!AppData.CurrentRegisterService.LWStop)
                        {
                            cancel = "null";
                        }
                        if (!AppData.CurrentRegisterService.LWReset)
                        {
                            okText = "null";
                        }
                    }
                    sendAlarm = () => SendMandown(SendingType.PreLWEmergency);

                    actionCancelAlarm = () => StopLoneWorkerAlarm();
                    actionNetralAlarm = () => HideMandown();
                }
                // Starts from the pre-alarm setting; for PreLWEmergency it is capped at the
                // lone-worker seconds left. For example, a setting of 30 with 12 seconds left
                // gives 12.
                _counter = (int)MainController.Instance.Settings.GetSetPreAlarmTime;
                if (alarm == SendingType.PreLWEmergency)
                {
                    if (_counter > LoneWorker.LWLeftSec)
                        _counter = (int)LoneWorker.LWLeftSec;
                }

                // The app is opened only when no main activity exists and the OpenWhenAlarm
                // setting is on.
                if (NavigationUi.Instance.AppActivityMain == null)
                {
                    if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.OpenWhenAlarm, null) == true)
                    {
                        TRBOnetMobileService.Instance.OpenApp("", "");
                    }
                }
                EventManager.OpenApp?.Invoke();
                string title = string.Empty, text = string.Empty;

                GetInfoAlarm(alarm, ref text, ref title);

                MainController.Instance.SoundControl.PlayAlarmFailDetect(AlarmSound.PreLW);

                _showMandown = false;

                InitDialogWindow(alarm, title, text, sendAlarm, okText, cancel, actionCancelAlarm, netral, actionNetralAlarm);

                _timerMandown = new System.Timers.Timer(1000);

                // Simplified mode with a live main activity sets _showMandown; each tick below
                // then also redraws the dialog there.
                if (AppData.SimplifiedMode &&
                    NavigationUi.Instance.AppActivityMain != null)
                    _showMandown = true;


                _timerMandown.Elapsed += new ElapsedEventHandler((sender, e) =>
                {
                    // Decremented on the timer thread before the check. A start of 3 reaches the
                    // zero branch on the third tick, about three seconds in.
                    _counter--;
                    // If the dialog is gone, for example after being dismissed, it is rebuilt on
                    // the main thread.
                    if (Mandown == null)
                        AndroidBase.MainThread.Work(() =>
                        {
                            InitDialogWindow(alarm, title, text, sendAlarm, okText, cancel, actionCancelAlarm, netral, actionNetralAlarm);
                        });
                    if (!(_counter > 0))
                    {
                        if (alarm == SendingType.PreLWEmergency)
                        {
                            AndroidBase.MainThread.Work(() =>
                            {
                                actionNetralAlarm?.Invoke();
                                HideMandown();
                            });
                        }
                        else
                        {
                            // Unlike the other branch, the alarm is sent straight from the timer
                            // thread.
                            sendAlarm?.Invoke();
                        }
                    }
                    else
                    {
                        ///change preAlarm time counter
                        AndroidBase.MainThread.Work(() =>
                        {
                            // Title and text are refreshed on every tick, and the new title is
                            // pushed into the existing dialog.
                            GetInfoAlarm(alarm, ref text, ref title);

                            Mandown?.SetTitle(title);
                            if (AppData.SimplifiedMode &&
                                NavigationUi.Instance.AppActivityMain != null)
                            {
                                InitDialogWindow(alarm, title, text, sendAlarm, okText, cancel, actionCancelAlarm, netral, actionNetralAlarm);

                                NavigationUi.Instance.AppActivityMain.DrawDialog(title, text, okText, cancel, netral, sendAlarm, actionCancelAlarm, actionNetralAlarm);
                            }
                        });
                    }
                });
                _timerMandown.Start();
            });
        }
    }
}
