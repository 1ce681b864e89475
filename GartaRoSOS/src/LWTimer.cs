/*
 * Runs a static countdown set in minutes and stepped once per second, raising Tick with the
 * milliseconds left after each step and at Start and Reset. When the countdown reaches zero it
 * raises Completed and stops the timer, but keeps the timer object. State keeps reading true until
 * Stop releases the timer. AlarmTimer reads State to decide whether its own Tick events fire.
 */
using System;
using System.Timers;
using AndroidBase;

namespace GartaRo
{
    public static class LWTimer
    {
        public static event Action Completed;
        public static event Action<double> Tick;


        static Timer _timerUpdate;
        /// <summary>
        /// Milliseconds left. It is public and reset to TimerValue by Start and Reset.
        /// </summary>
        public static double Left;
        /// <summary>
        /// Full countdown length in milliseconds, kept so Reset can start over.
        /// </summary>
        static double TimerValue;
        const long IntervalTick = 1000;
        public static void Unregister()
        {
            Tick = null;
            Completed = null;
            Stop();
        }
        static void Init()
        {
            if (_timerUpdate == null)
            {
                // One-second step. Every subtraction from Left uses the same IntervalTick.
                _timerUpdate = new Timer((double)IntervalTick);
                _timerUpdate.Elapsed += delegate
                {
                    MainThread.Work(() =>
                    {
                        Left -= IntervalTick;

                        // Left is clamped to zero so the final Tick reports exactly 0. StopTimer
                        // only pauses the timer, so State stays true.
                        if (Left <= 0)
                        {
                            Left = 0;
                            Completed?.Invoke();
                            Tick?.Invoke(Left);
                            StopTimer();
                        }
                        else
                        {
                            Tick?.Invoke(Left);
                        }
                    }
                    );
                };
            }
        }
        //Перезапустить обратный отчет
        public static void Reset()
        {
            // Needs a prior Start, because it uses _timerUpdate directly. It restarts the
            // one-second step and the full countdown.
            _timerUpdate.Stop();
            _timerUpdate.Start();
            Left = TimerValue;
            Tick?.Invoke(Left);
        }
        //Запуск внешнего таймера
        public static void Start(long timerMin)
        {
            // Init creates the timer only when none exists, so repeated Start calls reuse it.
            Init();
            if (timerMin <= 0)
            {
                return;
            }
            // Minutes to milliseconds. For example, 5 gives 5 * 1000 * 60 = 300000.
            TimerValue = timerMin * IntervalTick * 60;
            Left = TimerValue;
            StopTimer();
            Tick?.Invoke(Left);
            _timerUpdate.Stop();
            _timerUpdate.Start();
        }
        //Состояние таймера
        public static double LeftValue
        {
            get 
            {
                // Returns -1 when no timer object exists, and otherwise the seconds left. For
                // example, Left 300000 gives 300.
                if (!State)
                {
                    return -1;
                }
                return Left/1000;
            }
        }

        //Остановка внешнего таймера
        public static bool Stop()
        {            
            // Returns whether there was a timer to release. Setting it to null is what makes State
            // read false.
            if (_timerUpdate != null)
            {
                StopTimer();
                _timerUpdate = null;
                return true;
            }
            return false;
        }

        //Состояние таймера
        public static bool State
        {
            get
            {
                if (_timerUpdate == null)
                {
                    return false;
                }
                return true;
            }
        }

        public static void TimerCompleted()
        {

            // Does not stop the timer, so the next one-second step takes Left below zero and runs
            // the completion branch.
            Left = 0;
        }

        static void StopTimer()
        {
            if (_timerUpdate != null)
            {
                _timerUpdate.Stop();
            }
        }

    }
}
