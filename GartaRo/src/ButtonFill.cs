/*
 * A press-and-hold confirmation button built from a FrameLayout and a ProgressBar. While the
 * finger stays down, a 10 ms timer counts down Left and SecLeft on the main thread, grows the
 * button, fills the bar, and vibrates and raises TickSec every IntervalVibrate ms. When Left
 * reaches zero it raises Completed. Lifting or cancelling the touch resets the countdown and
 * raises Cancel. The usual call order is the constructor, then InitEvent to bind the views and the
 * completion action, then Unregister to detach.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.OS;
using Java.Lang;
using System;
using AndroidBase;

namespace GartaRo
{
    public class ButtonFill
    {
        /// <summary>
        /// Used both as the timer period and as the amount subtracted from each counter per tick,
        /// so the countdown assumes ticks arrive on schedule.
        /// </summary>
        private const double IntervalTick = 10; //ms

        private System.Timers.Timer _timerUpdate;

        private ProgressBar _progressBar;
        private FrameLayout _btn;

        /// <summary>
        /// Left is the milliseconds remaining of TimerValue; SecLeft is the milliseconds until the
        /// next TickSec and vibration.
        /// </summary>
        private double Left;
        private double SecLeft;
        private double TimerValue;
        /// <summary>
        /// A negative value turns off vibration; TickSec still fires.
        /// </summary>
        private double IntervalVibrate = 1000; //ms

        private int Size = 64;

        private double ScaleMin = 1; //1x
        private double ScaleMax = 3; //3x

        public Action<int> Tick;
        public Action TickSec;
        public Action Completed;
        public Action Cancel;

        /// <summary>
        /// size is in dp and is scaled by display density; min and max are the button's scale
        /// factors at 0% and 100% progress.
        /// </summary>
        public ButtonFill(long durationMS, double intervalVibrate, int size, double min, double max)
        {
            TimerValue = durationMS;
            IntervalVibrate = intervalVibrate;
            Size = size;
            ScaleMin = min;
            ScaleMax = max;

            // Creates the timer but does not start it; only Start does.
            Init();
        }

        /// <summary>
        /// Moves the touch handler from any previous button to the new one. Tick and Completed are
        /// rebuilt, so earlier subscribers are dropped, while Cancel and TickSec are kept.
        /// </summary>
        public void InitEvent(ProgressBar progressBar, FrameLayout btn, Action action)
        {
            _progressBar = progressBar;

            if (_btn is not null)
                _btn.Touch -= BtnEvent;

            _btn = btn;

            if (_btn is not null)
                _btn.Touch += BtnEvent;

            Tick = null;
            Tick += SetProgress;

            Completed = null;

            if (action is not null)
            {
                Completed += action;
            }
        }

        private void SetProgress(int valueProgress)
        {
            if (_progressBar is not null)
            {
                // Values under 5% are shown as 0, which also snaps the button back to the parent
                // bottom at base size.
                if (valueProgress < 5)
                {
                    valueProgress = 0;
                    _progressBar.SecondaryProgress = 0;
                }
                else
                {
                    _progressBar.SecondaryProgress = 100;
                }
                _progressBar.Progress = valueProgress;
            }

            if (_btn is not null)
            {
                // The cast requires the button to sit inside a RelativeLayout.
                RelativeLayout.LayoutParams layoutParams = (RelativeLayout.LayoutParams)_btn.LayoutParameters;

                int valueSize = 0;
                if (valueProgress == 0)
                {
                    layoutParams.AddRule(LayoutRules.AlignParentBottom);
                    valueSize = (int)(Size * NavigationUi.Instance.DisplayDensity);
                }
                else
                {
                    layoutParams.RemoveRule(LayoutRules.AlignParentBottom);
                    // Size grows linearly from ScaleMin to ScaleMax. For example, Size 64, min 1,
                    // max 3, progress 50 and density 2 give 64 × (1 + 2 × 0.5) × 2 = 256 px.
                    valueSize = (int)(Size * (ScaleMin + (((ScaleMax - ScaleMin) * valueProgress) / 100)) * NavigationUi.Instance.DisplayDensity);
                }
                layoutParams.Height = valueSize;
                layoutParams.Width = valueSize;

                _btn.LayoutParameters = layoutParams;
                _btn.Invalidate();
            }
        }

        public void SetTimer(long durationMS)
        {
            // Keeps the elapsed time when the duration changes. For example, TimerValue 3000 with
            // Left 1000 means 2000 ms have passed; a new duration of 5000 gives Left 3000.
            Left = durationMS - (TimerValue - Left);
            TimerValue = durationMS;
        }

        public void Unregister()
        {
            if (_btn is not null)
                _btn.Touch -= BtnEvent;

            Tick = null;
            Tick += SetProgress;
            // Tick ends up null, so the Tick(0) queued by the Stop below does nothing.
            Tick = null;

            TickSec = null;
            Completed = null;

            Stop();

            Cancel = null;
        }

        private void Init()
        {
            if (_timerUpdate is null)
            {
                _timerUpdate = new System.Timers.Timer(IntervalTick);
                _timerUpdate.Elapsed += (sender, e) =>
                {
                    // Ignores ticks after completion that arrive before Stop has halted the timer.
                    if (_completed)
                        return;

                    MainThread.Work(() =>
                    {
                        Left -= IntervalTick;
                        SecLeft -= IntervalTick;

                        // Start sets SecLeft to 0, so the first tick fires TickSec and a vibration
                        // at once, then again every IntervalVibrate ms.
                        if (SecLeft <= 0)
                        {
                            TickSec?.Invoke();

                            if (IntervalVibrate >= 0)
                                MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.PTTVibration);

                            SecLeft = IntervalVibrate;
                        }

                        if (Left <= 0)
                        {
                            _completed = true;
                            Completed?.Invoke();

                            if (IntervalVibrate >= 0)
                                MainController.Instance.SoundControl.Vibrate(500, SwitchElemetnName.PTTVibration);

                            // Stop sets Left back to TimerValue, so the percentage computed next
                            // is 0 and the button returns to base size right after completing.
                            Stop();
                        }

                        // Percent elapsed: Left 1500 of TimerValue 3000 gives (1 - 0.5) × 100 =
                        // 50.
                        var val = (int)((1 - (Left / TimerValue)) * 100);
                        Tick?.Invoke(val);
                    });
                };
            }

            Tick?.Invoke(0);
        }

        public void BtnEvent(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    Start();
                    break;
                case MotionEventActions.Up:
                    Stop();
                    // Cancel is raised on every release, including after Completed has already
                    // fired.
                    Cancel?.Invoke();
                    break;
                case MotionEventActions.Cancel:
                    Stop();
                    Cancel?.Invoke();
                    break;
            }
        }

        bool _completed = false;
        public void Start()
        {
            _completed = false;

            MainThread.Work(() =>
            {
                Tick?.Invoke(0);
            });

            // Stop resets both counters and halts any running timer before the restart.
            Stop();

            // Overrides the IntervalVibrate value that Stop just wrote, so the first tick fires
            // TickSec at once.
            SecLeft = 0;

            _timerUpdate.Start();
        }

        public void Stop()
        {
            Left = TimerValue;
            SecLeft = IntervalVibrate;

            if (_timerUpdate is not null)
            {
                _timerUpdate.Stop();
            }

            MainThread.Work(() =>
            {
                Tick?.Invoke(0);
            });
        }
    }
}
