/*
 * Connects the LoneWorker timer logic to this app by routing main-thread dispatch, sounds,
 * vibration, notifications and alarm sending through MainController.Instance and
 * NotificationController.Instance. Every override runs inside TryCatchMethod.ActionTryCatch. The
 * start, reset and stop senders first send a LoneWorkerStart alarm tagged with a text, and call
 * the base method only when that send succeeds. They return false if the send fails or throws.
 */
using System;

namespace GartaRo
{
    public class LoneWorkerMain : LoneWorker
    {
        protected override void MainThread(Action method)
        {
            MainController.Instance.OnMainThread(method);
        }

        /// <summary>
        /// The app alarm sound plays first, then the base behavior runs; a null SoundControl skips
        /// only the sound.
        /// </summary>
        protected override void PlayAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl?.PlayAlarm();
                base.PlayAlarm();
            });
        }

        /// <summary>
        /// Besides the error sound, this shows an OK dialog with the localized "action unavailable"
        /// text before the base step runs.
        /// </summary>
        protected override void PlayError()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl?.PlayErrorNotify();
                MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                base.PlayError();
            });
        }

        protected override void ShowCheckInTimerNotification(string message)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.ShowCheckInTimerNotification(message);
            });
        }

        /// <summary>
        /// Returns the base stop result, false when it fails or throws; the notification and alarm
        /// window are cleared only after a successful base stop.
        /// </summary>
        public override bool StopLW(bool send)
        {
            bool flag = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                flag = base.StopLW(send);
                if(flag)
                {
                    NotificationController.Instance.HideCheckInTimerNotification();
                    if(AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
                        MainController.Instance.AlarmCallAlert.CloseWindow();
                }
            });
            return flag;
        }

        /// <summary>
        /// Casts the pre-alarm time from settings to int for the base class.
        /// </summary>
        protected override int GetSetPreAlarmTime => (int)MainController.Instance.Settings.GetSetPreAlarmTime;

        protected override bool SendStartLW()
        {
            bool flag = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Sends LWMin, cast to int, together with the "start" tag.
                flag = MainController.Instance.SendTypeAlarm(SendingType.LoneWorkerStart, "start", (int)LWMin);
                if (flag)
                    base.SendStartLW();
            });
            return flag;
        }

        protected override bool SendResetLW()
        {
            bool flag = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Reset uses the same LoneWorkerStart sending type and differs only by its "reset"
                // tag and the missing numeric value.
                flag = MainController.Instance.SendTypeAlarm(SendingType.LoneWorkerStart, "reset");
                if (flag)
                    base.SendResetLW();
            });
            return flag;
        }

        protected override void SendCompletedLW()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Unlike the other senders, this one runs the base step first and always. It then
                // hands the "alarm" send to SendWaitAlarm with LoneWorkerAlert as its type, and it
                // returns no result.
                base.SendCompletedLW();
                MainController.Instance.SendWaitAlarm(()=> {
                    return MainController.Instance.SendTypeAlarm(SendingType.LoneWorkerStart, "alarm");
                }, SendingType.LoneWorkerAlert);
            });
        }

        protected override bool SendStopLW()
        {
            bool flag = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                flag = MainController.Instance.SendTypeAlarm(SendingType.LoneWorkerStart, "stop");
                if (flag)
                    base.SendStopLW();
            });
            return flag;
        }

        protected override void Vibrate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Passes 100 and the vibrate_lw setting name to the vibration call.
                MainController.Instance.SoundControl?.Vibrate(100, SwitchElemetnName.vibrate_lw);
            });
        }
    }
}
