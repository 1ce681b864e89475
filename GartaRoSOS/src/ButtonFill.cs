/*
 * Drives a hold-to-activate button: while the button is pressed, a 10 ms timer drains a duration
 * and fills a progress bar from 0 to 100. Touch Down starts the fill, and Up or Cancel resets it
 * and raises Cancel. A separate counter gives a short vibration and raises TickSec at a fixed
 * interval while held. When the duration runs out, it raises Completed, gives a long vibration and
 * resets. InitEvent binds the progress bar, the button and the completion action, and Unregister
 * releases them.
 */
using System;
using System.Timers;
using Android.Views;
using Android.Widget;
using AndroidBase;

namespace GartaRo
{
    //  Таймер заполенения кнопки тревоги по удержанию
    public class ButtonFill
    {
        /// <summary>
        /// Created once in the constructor and reused across every press, since Stop only pauses
        /// it.
        /// </summary>
        private Timer _timerUpdate;
        /// <summary>
        /// Milliseconds of hold still needed. Stop resets it to TimerValue.
        /// </summary>
        private double Left;
        /// <summary>
        /// Milliseconds until the next TickSec and vibration. Stop sets it to 0, so the first 10 ms
        /// step of a press fires at once.
        /// </summary>
        private double SecLeft;
        private double TimerValue;
        /// <summary>
        /// Receives the fill percentage, 0 to 100. InitEvent replaces all handlers with
        /// SetProgress.
        /// </summary>
        public Action<int> Tick;
        public Action TickSec;
        public Action Completed;
        public Action Cancel;
        /// <summary>
        /// Timer step in milliseconds. Every counter here is reduced by this amount per elapsed
        /// event.
        /// </summary>
        private const double IntervalTick = 10;
        /// <summary>
        /// Spacing of the short vibrations in milliseconds. A negative value turns off both the
        /// short and the long vibration.
        /// </summary>
        private double IntervalVibrate = 1000;
        private ProgressBar _progressBar;
        private FrameLayout _btn;
        /// <summary>
        /// Set on completion so that elapsed events still queued after the timer stops do nothing
        /// until the next Start.
        /// </summary>
        private bool _completed;

        /// <summary>
        /// Takes the full hold time in milliseconds and prepares the timer at once, so Start can be
        /// called right away.
        /// </summary>
        public ButtonFill(long durationMS, double intervalVibrate = 1000)
        {
            TimerValue = durationMS;
            IntervalVibrate = intervalVibrate;
            Init();
        }
        /// <summary>
        /// Moves the touch handler from any earlier button to the new one, so the same ButtonFill
        /// never listens to two buttons. Tick and Completed are replaced, while TickSec and Cancel
        /// keep their handlers.
        /// </summary>
        public void InitEvent(ProgressBar progressBar, FrameLayout btn, Action action)
        {
            _progressBar = progressBar;
            if (_btn != null)
            {
                _btn.Touch -= BtnEvent;
            }
            _btn = btn;
            if (_btn != null)
            {
                _btn.Touch += BtnEvent;
            }
            Tick = null;
            Tick += SetProgress;
            Completed = null;
            if (action != null)
            {
                Completed += action;
            }
            
        }
        private void SetProgress(int valueProgress)
        {
            if (_progressBar != null)
            {
                _progressBar.Progress = valueProgress;
            }
        }
        /// <summary>
        /// Keeps the time already held when the duration changes. For example, with TimerValue 3000
        /// and Left 1000 (2000 ms held), a new 5000 gives Left 3000.
        /// </summary>
        public void SetTimer(long durationMS)
        {
            Left = durationMS - (TimerValue - Left);
            TimerValue = durationMS;
        }

        /// <summary>
        /// Detaches from the button and clears every callback, then Stop resets the counters. No
        /// later touch or tick reaches the old handlers.
        /// </summary>
        public void Unregister()
        {
            if (_btn != null)
            {
                _btn.Touch -= BtnEvent;
            }
            Tick = null;
            Tick += SetProgress;
            Tick = null;
            TickSec = null;
            Completed = null;
            Stop();
            Cancel = null;
        }
        void Init()
        {
            if (_timerUpdate == null)
            {
                _timerUpdate = new Timer(IntervalTick);
                _timerUpdate.Elapsed += delegate
                {
                    // Drops elapsed events that arrive after completion. The timer thread may
                    // already have queued them before Stop.
                    if (_completed)
                    {
                        return;
                    }
                    MainThread.Work(() =>
                    {
                        Left -= IntervalTick;
                        SecLeft -= IntervalTick;
                        if (SecLeft <= 0)
                        {                            
                            TickSec?.Invoke();
                            //Формирование сигнала при зажатии
                            if (IntervalVibrate >= 0)
                            {
                                MainController.Instance.SoundControl.Vibrate(100);
                            }
                            SecLeft = IntervalVibrate;
                        }

                        // Completion raises Completed first. Stop then puts Left back to
                        // TimerValue, so the percentage computed below for this step is 0 and the
                        // bar empties.
                        if (Left <= 0)
                        {
                            _completed = true;
                            Completed?.Invoke();
                            if (IntervalVibrate >= 0)
                            {
                                MainController.Instance.SoundControl.Vibrate(500);
                            }
                            Stop();
                        }

                        // Percentage of the hold already done. For example, TimerValue 3000 and
                        // Left 1500 give (1 - 0.5) * 100 = 50.
                        int value = (int)((1 - (Left / TimerValue)) * 100);
                        Tick?.Invoke(value);
                    });
                };
            }
            // Empties the progress display once at construction. This usually reaches no handler,
            // since Tick is bound later by InitEvent.
            Tick?.Invoke(0);
        }
        /// <summary>
        /// Finger down starts the fill. Lifting the finger or a cancelled gesture resets it and
        /// raises Cancel. Moves are ignored, so sliding within the press keeps the fill going.
        /// </summary>
        public void BtnEvent(Android.Views.MotionEventActions action)
        {
            switch (action)
            {
                case MotionEventActions.Down:
                    {
                        Start();
                    }
                    break;
                case MotionEventActions.Up:
                    {
                        Stop();
                        Cancel?.Invoke();
                    }
                    break;
                case MotionEventActions.Cancel:
                    Stop();
                    Cancel?.Invoke();
                    break;
                case MotionEventActions.Move:
                    break;
                default:
                    break;
            }
        }
        public void BtnEvent(object sender, View.TouchEventArgs e)
        {
            BtnEvent(e.Event.Action);
        }

        
        //Запуск внешнего таймера
        public void Start()
        {
            // Clears the completion guard before restarting. Stop resets the counters, then the
            // timer starts from a full duration.
            _completed = false;
            MainThread.Work(() => { Tick?.Invoke(0); });
            Stop();
            _timerUpdate.Start();
        }
        ///Остановка внешнего таймера
        public void Stop()
        {
            // Resets to the full duration with the vibration counter at zero, and pauses the timer
            // without disposing it so Start can reuse it.
            Left = TimerValue;
            SecLeft = 0;
            if (_timerUpdate != null)
            {
                _timerUpdate.Stop();
            }
            MainThread.Work(() => { Tick?.Invoke(0); });
        }
    }
}
