/*
 * Runs the emergency-mode alarm countdown as one static, shared one-second timer. Start sets the
 * remaining time and a tick interval taken from AppData.TimeEmergencyLocation, and asks
 * LocationService for locations at that interval. Each second the remaining time and a separate
 * tick counter go down. Tick is raised each time the tick counter runs out, and Completed is
 * raised when the remaining time reaches zero. On completion, Changed switches location requests
 * back to AppData.TimeLocation. While a PTT or monitor session is active, the countdown is held at
 * 10 seconds so it cannot finish during the session.
 */
using System;
using System.Timers;
using AndroidBase;
using GartaRo;

namespace GartaRo
{
    //оповещения для экстренного режима
    public static class AlarmTimer
    {
        /// <summary>
        /// Raised when the countdown reaches zero in the timer callback, and also by Start(0).
        /// </summary>
        public static event Action Completed;
        /// <summary>
        /// Raised each time LeftTick runs out, but only while AlarmButtonState is set or LWTimer is
        /// running.
        /// </summary>
        public static event Action Tick;


        /// <summary>
        /// The single shared timer, or null after Stop. Changed treats a non-null value as a
        /// countdown in progress.
        /// </summary>
        static Timer _timerUpdate;
        /// <summary>
        /// Public flag that gates Tick and Changed. Start(0) and the completion branch set it back
        /// to false.
        /// </summary>
        public static bool AlarmButtonState = false;
        /// <summary>
        /// Milliseconds left in the countdown, and -1 after Stop. State reports true only while it
        /// is above zero.
        /// </summary>
        static double Left;
        /// <summary>
        /// Milliseconds until the next Tick. It is reloaded from TickValue each time it reaches
        /// zero.
        /// </summary>
        static double LeftTick;
        
        /// <summary>
        /// The tick spacing in milliseconds, fixed by Init at no less than 1000.
        /// </summary>
        static double TickValue;
        const long IntervalTick = 1000;

        
        
        /// <summary>
        /// Drops every subscriber to both events before stopping, so no handler fires after this
        /// call.
        /// </summary>
        public static void Unregister()
        {
            Tick = null;
            Completed = null;
            Stop();
            
        }
        /// <summary>
        /// Builds the timer only when none exists. Start calls Stop just before this, so each Start
        /// gets a new timer and a new TickValue.
        /// </summary>
        static void Init(long interval)
        {
            if (_timerUpdate == null)
            {
               
                int timerTick = 1000;
                // Tick spacing below the one-second timer step could never be reached, so it is
                // raised to 1000 ms.
                if (interval < timerTick)
                {
                    interval = timerTick;
                }
                
                TickValue = interval;
                LeftTick = TickValue;
                
                // The timer itself always fires every 1000 ms. The longer spacing between Tick
                // events comes only from counting LeftTick down.
                _timerUpdate = new Timer((double)timerTick);
                _timerUpdate.Elapsed += delegate
                {
                    MainThread.Work(() =>
                    {
                        Left -= timerTick;
                        LeftTick -= timerTick;

                        // With 10 s or less left and a PTT or monitor session still open (its id
                        // is not -1), both counters are pinned at 10000. The countdown stays there
                        // until both sessions end.
                        if (Left <= 10000)
                        {
                            if (AppData.PTTData.PTTSessionId != -1 || AppData.MonitorSessionId != -1)
                            {
                                Left = 10000;
                                LeftTick = 10000;
                            }
                        }

                        if (Left <= 0)
                        {                            
                            // Stop nulls _timerUpdate before Changed runs, so Changed takes its
                            // first branch and restores the normal location interval.
                            Stop();
                            Changed(AppData.TimeLocation, AppData.TimeEmergencyLocation);
                            Completed?.Invoke();
                            AlarmButtonState = false;
                            if (AlarmButtonState || LWTimer.State)
                            {
                                Tick?.Invoke();
                            }
                        }
                        else
                        {
                            // For example, with TickValue 5000, LeftTick reaches zero on every
                            // fifth one-second step, so Tick fires every 5 s.
                            if (LeftTick <= 0)
                            {                                                               
                                if (AlarmButtonState || LWTimer.State)
                                {                                                              
                                    Tick?.Invoke();
                                }
                                LeftTick = TickValue;                                
                            }

                        }
                    }
                    );
                };
            }
        }
        
        /// <summary>
        /// Passes the interval in milliseconds on to LocationService for its alarm-mode location
        /// updates.
        /// </summary>
        private static void SetLocationInterval(long interval)
        {
            LocationService.Instance.GetLocationAlarm(interval);
        }

        //Вызов оповещения об изменении параметров
        public static void Changed(long locationInterval, long emerganceInterval)
        {
            // With the alarm off, a zero emergency interval, or no running timer, only the normal
            // location interval is applied. Otherwise Start(-1) restarts with the time left and
            // the new emergency interval.
            if (!AlarmButtonState || emerganceInterval == 0 || _timerUpdate == null)
            {
                SetLocationInterval(locationInterval);
            }
            else
            {
                Start(-1);
            }
        }

        //Запуск внешнего таймера
        public static void Start(long timevSec)
        {
            // Zero cancels the alarm: it clears the button flag, stops the countdown and reports
            // completion.
            if (timevSec == 0)
            {
                
                AlarmButtonState = false;
                Stop();
                Completed?.Invoke();
            }
            else
            {
                // timevSec is in seconds; for example, 60 gives left = 60000 ms.
                long left = timevSec * IntervalTick;
                if (timevSec == -1)
                {
                    // -1 continues the current countdown from its remaining Left, and only
                    // recomputes the interval.
                    left = (long)Left;
                }
                else
                {
                    // A new duration shorter than the time already left is ignored, so a running
                    // countdown is never shortened.
                    if (Left > left)
                    {                        
                        return;
                    }
                }
                long location =  AppData.TimeEmergencyLocation;
                if (location < IntervalTick)
                {
                    location = IntervalTick;
                }

                // Stop sets Left to -1, which is safe here because the remaining time is already
                // captured in left.
                Stop();
                
                long interval = location;
                // The tick interval never exceeds the whole countdown. For example, a 5000 ms
                // emergency interval with 3000 ms left gives a 3000 ms interval.
                if (interval > left)
                {
                    interval = left;
                }
                Init(interval);

                SetLocationInterval(interval);
                Left = left;
                // Stop then Start restarts the newly built timer from a full one-second step.
                _timerUpdate.Stop();
                _timerUpdate.Start();
                
            }

        }

        static void StopTimer()
        {
            if (_timerUpdate != null)
            {
                _timerUpdate.Stop();
                _timerUpdate = null;
            }
        }

        //Состояние таймера
        public static bool State
        {
            get
            {
                // True only while Left is positive. Stop sets it to -1 and completion drives it to
                // zero or below.
                if (Left > 0)
                {
                    return true;
                }
                return false;
            }
        }
        
        //Остановка внешнего таймера
        public static void Stop()
        {
            // StopTimer already nulls the timer, so the second assignment below repeats it. Both
            // counters at -1 make State read false.
            StopTimer();
            Left = -1;
            LeftTick = -1;
            _timerUpdate = null;
        }
        
    }

   
}
