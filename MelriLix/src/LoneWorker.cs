/*
 * Runs a lone-worker check-in countdown that is kept in static state shared by every instance. A
 * one-second timer, through MainThread, takes 1000 ms off LWLeft and calls TimerTickLW.
 * TimerTickLW shows notifications during the last DurationEffectSec seconds, starts one
 * pre-check-in cue, and at zero stops the timer, marks the countdown Completed and plays the
 * alarm. The length comes from the server's LWTime when it is positive, otherwise from Timers
 * through LWChoosed. InitLW, ResetLW and StopLW go through virtual Send methods and play an error
 * sound when a send fails.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using System.Threading;




public class LoneWorker

{

    static System.Threading.Timer _timerLW;
    /// <summary>
    /// The notification window in seconds, measured only in the last minute because TimerTickLW
    /// also requires min == 0.
    /// </summary>
    protected double DurationEffectSec = 30;

    /// <summary>
    /// The countdown choices in minutes; LWChoosed indexes this list.
    /// </summary>
    public static readonly List<double> Timers = new List<double>()
	{
        2, 5, 10, 15, 20, 25, 30, 45, 60, 90
    };

    public static bool ServerLW => AppData.CurrentRegisterService.LWTime > 0;
    /// <summary>
    /// Milliseconds left in the countdown. It starts at 100000 until InitLW, ResetLW or StopLW
    /// reloads it from LWMS.
    /// </summary>
    public static double LWLeft = 100000;

    public static LWStateType LWState = LWStateType.Stop;
    public static bool StartOnServer = false;

    static int _LWChoosed;
    /// <summary>
    /// Ignored while the countdown is running. When the server sets LWTime, the index is left alone
    /// and LWMS becomes LWTime × 1000. Otherwise the index wraps: -1 becomes 9 (90 minutes) and 10
    /// becomes 0 (2 minutes), and index 2 gives LWMS = 10 × 60 × 1000 = 600000.
    /// </summary>
    public static int LWChoosed
    {
        get
        {
            return _LWChoosed;
        }
        set
        {
            if (LWState != LWStateType.Start)
            {
                if (AppData.CurrentRegisterService.LWTime > 0)
                {
                    LWMS = AppData.CurrentRegisterService.LWTime * 1000;
                    return;
                }
                _LWChoosed = value;
                if (_LWChoosed < 0)
                    _LWChoosed = Timers.Count - 1;
                else if (_LWChoosed >= Timers.Count)
                    _LWChoosed = 0;

                LWMS = (int)Timers[LWChoosed] * 60 * 1000;
            }
        }
    }

    public static int LWChooseSec => (int)(LWMin * 60);

    /// <summary>
    /// -1 marks an unset value; the first get derives it from LWMin.
    /// </summary>
    static int _lwMS = -1;
    public static int LWMS
    {
        get
        {
            if (_lwMS == -1)
                _lwMS = (int)(LWMin * 60 * 1000);
            return _lwMS;
        }
        set
        {
            _lwMS = value;
        }
    }

    public static double LWMin
    {
        get
		{
            // LWTime is in seconds; dividing by 60.0 keeps the fraction, so 90 s gives 1.5
            // minutes.
            if (AppData.CurrentRegisterService.LWTime > 0)
                return AppData.CurrentRegisterService.LWTime / 60.0;

            return Timers[LWChoosed];
        }
	}

    public static double LWLeftSec => LWLeft / 1000;

    /// <summary>
    /// The first tick comes after 1000 ms and then every 1000 ms. A new timer is built only when
    /// none exists, so calling this again never stacks timers. All tick work runs inside
    /// MainThread, whose base body is empty.
    /// </summary>
    public void StartTimerLW()
    {
        if (_timerLW == null)
        {
            _timerLW = new System.Threading.Timer((o) =>
            {
                MainThread(() =>
                {
                    LWLeft -= 1000;
                    TimerTickLW();
                });
            }, 0, 1000, 1000);
        }
    }

    /// <summary>
    /// Change(-1, -1) stops further callbacks before the timer is disposed. Setting the field to
    /// null lets the next StartTimerLW build a fresh timer.
    /// </summary>
    protected void StopTimerLW()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerLW?.Change(-1, -1);
            _timerLW?.Dispose();
            _timerLW = null;
        });
    }

    /// <summary>
    /// A threshold in seconds, compared with the seconds left in TimerTickLW.
    /// </summary>
    protected virtual int GetSetPreAlarmTime => (int)PreAlarmTimeType.sec_10;

    protected void StartPreCheckIn()
	{
        EventManager.PlayFail(AlarmEventType.CheckIn);
    }
    /// <summary>
    /// Makes sure StartPreCheckIn runs only once each time the countdown enters the notification
    /// window.
    /// </summary>
    bool _startPreCheckIn = false;

    /// <summary>
    /// The cast applies before the integer division, so 65000 ms gives min 1 and sec 5. A negative
    /// value such as -1000 gives min 0 and a sec of -1, which is clamped to 0.
    /// </summary>
    public void TimerTickLW()
    {
        int min = (int)LWLeft / 1000 / 60;
        int sec = (int)LWLeft / 1000 % 60;
        if (sec < 0) { sec = 0; }

        if (min == 0 && sec <= DurationEffectSec)
        {
            string str = String.Empty;
            if (sec <= GetSetPreAlarmTime)
            {
                if (!_startPreCheckIn)
                    StartPreCheckIn();
                _startPreCheckIn = true;
            }
            // The early return makes the last LWTick carry the Alert text rather than LWText.
            if (sec == 0)
            {
                StopTimerLW();

                SendCompletedLW();
                str = MainControllersBase.ReplaceText(Localize.CurrentLanguage.CheckInTimer) + ": " + Localize.CurrentLanguage.Alert;
                ShowCheckInTimerNotification(str);
                PlayAlarm();
                EventManager.LWTick?.Invoke(Localize.CurrentLanguage.Alert, LWState);
                return;
            }
            else if (sec <= 10)
                str = MainControllersBase.ReplaceText(Localize.CurrentLanguage.CheckInTimer) + ": " + $"{sec}";
            else
                str = MainControllersBase.ReplaceText(Localize.CurrentLanguage.CheckInTimer) + ": " + $"{sec}";

            ShowCheckInTimerNotification(str);
        }
		else
        {
            // Outside the window the flag is cleared, so a reset countdown can cue the
            // pre-check-in again.
            _startPreCheckIn = false;
        }

        EventManager.LWTick?.Invoke(LWText, LWState);
	}

    protected virtual void Vibrate()
    {
    }
    
    protected virtual void ShowCheckInTimerNotification(string message)
    {
    }

	protected virtual void SendCompletedLW()
    {
        LWState = LWStateType.Completed;
    }

    protected virtual bool SendStartLW()
    {
        LWState = LWStateType.Start;
        return true;
    }

    protected virtual void PlayAlarm()
    {
    }

    protected virtual void PlayError()
    {
    }
    
    /// <summary>
    /// With send set, the local stop happens only when SendStopLW succeeds. On failure the error
    /// sound plays, the timer keeps running and false is returned.
    /// </summary>
    public virtual bool StopLW(bool send)
    {
        if (send)
        {
            if (SendStopLW())
            {
                StopTimerLW();
                LWLeft = LWMS;
                LWState = LWStateType.Stop;
                EventManager.LWTick?.Invoke(LWText, LWState);
                return true;
            }
            else
            {
                PlayError();
            }
        }
        else
        {
            StopTimerLW();
            LWLeft = LWMS;
            LWState = LWStateType.Stop;
            EventManager.LWTick?.Invoke(LWText, LWState);
            return true;
        }
        return false;
    }
    public static string _LWText;
    /// <summary>
    /// Shows mm:ss while in Start, Reset or Init, and the Alert text when Completed or at 0:00. In
    /// any other state it returns the last text built.
    /// </summary>
    public static string LWText
    {
        get
        {
            int min = (int)LWLeft / 1000 / 60;
            int sec = (int)LWLeft / 1000 % 60;
            if (sec < 0) { sec = 0; }


            if (LWState == LWStateType.Start || LWState == LWStateType.Reset || LWState == LWStateType.Init)
            {
                _LWText = $"{min:00}" + ":" + $"{sec:00}";
            }
            else if (LWState == LWStateType.Completed || (min == 0 && sec == 0))
            {
                _LWText = Localize.CurrentLanguage.Alert;
            }
            return _LWText;
        }
    }

    /// <summary>
    /// Only a Completed countdown is hidden; it returns to Stop and sends an empty text.
    /// </summary>
    public void HideLW()
	{
        if (LWState == LWStateType.Completed)
        {
            LWState = LWStateType.Stop;
            EventManager.LWTick?.Invoke("", LWState);
        }
    }

    /// <summary>
    /// Works only while running. It reloads LWLeft, makes sure the timer exists, and ticks at once
    /// so listeners see the full time without waiting a second.
    /// </summary>
    public void ResetLW(bool send)
    {
        if (LWState == LWStateType.Start)
            if (send)
            {
                if (SendResetLW())
                {
                    LWLeft = LWMS;
                    StartTimerLW();
                    TimerTickLW();
                }
                else
                {
                    PlayError();
                }
            }
            else
            {
                LWLeft = LWMS;
                StartTimerLW();
                TimerTickLW();
            }
    }



    /// <summary>
    /// Only in Init state is LWLeft reloaded and the start sent. In any other state the timer
    /// resumes from the current LWLeft.
    /// </summary>
    public bool InitLW()
    {
        if (LWState == LWStateType.Init)
        {
            LWLeft = LWMS;
            if (!SendStartLW())
            {
                PlayError();
                return false;
            }
        }
        StartTimerLW();
        TimerTickLW();
        return true;
    }

    protected virtual void MainThread(Action method)
    {
    }

    /// <summary>
    /// The base Send methods only set the state and report success.
    /// </summary>
    protected virtual bool SendStopLW()
    {
        LWState = LWStateType.Stop;
        return true;
    }

    protected virtual bool SendResetLW()
    {
        LWState = LWStateType.Start;
        return true;
    }
}
