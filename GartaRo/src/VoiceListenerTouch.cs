/*
 * Drives press-and-hold voice recording on the message box's send button. A press starts
 * recording. A left slide fades the cancel hint and discards the recording past a distance
 * threshold. An upward slide shrinks the lock view and, past a threshold, locks the recording so
 * it keeps going after release. OnTouch owns the gesture state (State, Locked and the offsets) and
 * calls into MessageBoxController to record, send or cancel, while MessageBoxActivity.Instance
 * supplies every view that is animated or shown. Cancelling plays a short animation and posts
 * Reset 500 ms later; StopHandler removes that pending Reset when a new press begins.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using System;
using Android.Views;
using Android.Views.Animations;
using AndroidX.Core.Content;
using static Android.Views.ViewGroup;

namespace GartaRo
{
    public class VoiceListenerTouch : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// Finger position captured at Down; each Move measures its offsets from it.
        /// </summary>
        private float mPrevX, mPrevY;
        private float currX, currY;
        /// <summary>
        /// Non-negative distances the finger has moved left (X) and up (Y) since Down; offsetY is
        /// capped at LockOffset once locked.
        /// </summary>
        private float offsetX, offsetY;
        /// <summary>
        /// Left-slide distance, in pixels, that discards the recording: half the screen width minus
        /// 26 dp. For example, a width of 1080 at density 3 gives 540 - 78 = 462.
        /// </summary>
        private int RemoveAudioOffset
        {
            get
            {
                var val = NavigationUi.Instance.CurrentScreenWidth / 2 - 26 * NavigationUi.Instance.DisplayDensity;
                return (int)val;
            }
        }
        /// <summary>
        /// A left slide beyond this distance (115 pixels in the 462 example) is treated as a cancel
        /// gesture rather than a lock gesture.
        /// </summary>
        private int MinRemoveOffset
        {
            get
            {
                return RemoveAudioOffset / 4;
            }
        }
        private int MaxLockSize
        {
            get
            {
                return (int)(150 * NavigationUi.Instance.DisplayDensity);
            }
        }
        private int MinLockSize
        {
            get
            {
                return (int)(48 * NavigationUi.Instance.DisplayDensity);
            }
        }
        private int LockAlfaOffset
        {
            get
            {
                return (int)(76 * NavigationUi.Instance.DisplayDensity);
            }
        }
        /// <summary>
        /// Upward slide, in pixels, that locks recording; at density 3 it is 306. LockAlfaOffset
        /// (228 at that density) is where the lock arrow fully fades out.
        /// </summary>
        private int LockOffset
        {
            get
            {
                return (int)(102 * NavigationUi.Instance.DisplayDensity);
            }
        }

        private MessageBoxController _boxController;
        /// <summary>
        /// True from a Down that started recording until the matching Up, Cancel or reset; Up and
        /// Move ignore the gesture while it is false.
        /// </summary>
        bool State = false;
        private Handler _mHandler = new Handler(Looper.MainLooper);
        /// <summary>
        /// When true, recording continues after the finger lifts and a later tap on the button
        /// sends it.
        /// </summary>
        public bool Locked = false;
        private AnimationDrawable _animationLogo;
        private Action _myRunnable;
        private Animation _animScale,
            _animHide, _animShow;
        /// <summary>
        /// The animations are loaded once from the current context on first use and reused
        /// afterwards.
        /// </summary>
        private Animation AnimScale
        {
            get
            {
                if (_animScale == null) _animScale = AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.ScaleAnimation);
                return _animScale;
            }
        }
        private Animation AnimHide
        {
            get
            {
                if (_animHide == null) _animHide = AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.AnimationHide);
                return _animHide;
            }
        }
        private Animation AnimShow
        {
            get
            {
                if (_animShow == null)
                {
                    _animShow = AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.AnimationShow);
                }
                return _animShow;
            }
        }
        private MessageBoxActivity Box { get { return MessageBoxActivity.Instance; } }
        /// <summary>
        /// Resets the UI first, then wires the cancel button to discard the recording. Each
        /// instance adds its own Click handler to that button.
        /// </summary>
        public VoiceListenerTouch(MessageBoxController boxController)
        {
            _boxController = boxController;
            Reset();
            Box.CancelButton.Click += (sender, e) => RemoveRecord();
        }
        /// <summary>
        /// The hide and show animations each install a listener holding the other's start method,
        /// so the record image can alternate between them. ClearAnimation detaches both listeners
        /// to end the cycle.
        /// </summary>
        protected void AnimatiomHideStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ImageRecord.ClearAnimation();
                AnimHide.SetAnimationListener(new MyAnimationListener(AnimatiomShowStart));
                AnimHide.FillAfter = true;
                Box.ImageRecord.StartAnimation(AnimHide);
            });
        }
        protected void AnimatiomShowStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ImageRecord.ClearAnimation();
                AnimShow.SetAnimationListener(new MyAnimationListener(AnimatiomHideStart));
                AnimShow.FillAfter = true;
                Box.ImageRecord.StartAnimation(AnimShow);
            });
        }
        private void ScaleAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ButtonSend.ClearAnimation();
                AnimScale.FillAfter = true;
                Box.ButtonSend.StartAnimation(AnimScale);
            });
        }
        /// <summary>
        /// Discards the recording and deletes its file through CancelRecord(true). It then forces
        /// the cancel text and arrow to alpha 0 and plays the cancel animation for the current
        /// theme. Reset is posted 500 ms later so the animation can be seen before the box returns
        /// to normal.
        /// </summary>
        private void RemoveRecord()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl.Vibrate(50, SwitchElemetnName.VibroInMessages);
                var micImg = Box.ImageRecord;
                CancelRecord(true);
                micImg.Alpha = 1;
                SetAlpaTextCancel(RemoveAudioOffset);

                micImg.SetImageResource(MainController.Instance.NightMode ? Resource.Animation.mic_canceled_anim : Resource.Animation.CancelAudioAnimLight);

                _animationLogo = (AnimationDrawable)micImg.Drawable;
                _animationLogo?.Start();

                Box.ButtonSend.SetImageResource(Resource.Drawable.send);

                _myRunnable = new Action(Reset);
                _mHandler.PostDelayed(_myRunnable, 500);

                Box.SendLayout.TranslationX = 0;
            });
        }
        /// <summary>
        /// Alpha falls linearly from 1 at no slide to 0 at RemoveAudioOffset and is clamped at 0
        /// beyond that. With 462, a slide of 231 gives 0.5.
        /// </summary>
        private void SetAlpaTextCancel(float val)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var _alfa = (RemoveAudioOffset - val) / RemoveAudioOffset;
                if (_alfa < 0) _alfa = 0;
                Box.TextCancel.Alpha = _alfa;
                Box.ArrowCancel.Alpha = _alfa;
            });
        }
        private void SetAlpaLock(float val)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var _alfa = (LockAlfaOffset - val) / LockAlfaOffset;
                if (_alfa < 0) _alfa = 0;
                Box.ArrowLock.Alpha = _alfa;
            });
        }
        /// <summary>
        /// Tracks the upward slide. The lock view height is MaxLockSize minus offsetY, never below
        /// MinLockSize; at density 3 a 100 pixel slide gives 450 - 100 = 350. Once offsetY passes
        /// LockOffset, the slide locks: offsetY is capped, the cancel hint and input are hidden,
        /// and the lock icon changes with a single vibration. Sliding back below the threshold
        /// unlocks and restores the plain icon. The lock layout is shifted up by offsetY so it
        /// follows the finger.
        /// </summary>
        private void MoveLocked()
        {
            var lockParams = Box.LockView.LayoutParameters;
            var _size = MaxLockSize - offsetY;
            SetAlpaLock(offsetY);
            if (offsetY > LockOffset)
            {
                offsetY = LockOffset;
                if (!Locked)
                {
                    Box.ButtonLock.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.lock_micBtn : Resource.Drawable.lock_LightmicBtn);
                    MainController.Instance.SoundControl.Vibrate(50, SwitchElemetnName.VibroInMessages);
                }
                Box.CancelLayout.Visibility = ViewStates.Gone;
                Box.HideInput();
                _size = MinLockSize;
                Locked = true;
            }
            else
            {
                Box.CancelLayout.Visibility = ViewStates.Visible;

                if (_size < MinLockSize) _size = MinLockSize;
                if (Locked)
                {
                    Box.ButtonLock.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.micBtn : Resource.Drawable.LightmicBtn);
                }
                Locked = false;
            }
            lockParams.Height = (int)_size;
            Box.LockView.LayoutParameters = lockParams;
            Box.LockLayout.TranslationY = (int)-offsetY;

            Box.LockLayout.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// With send true, the UI returns to its idle state. Otherwise only the record image is
        /// hidden and its animation cleared, leaving the rest of the layout as it is.
        /// </summary>
        public void StopRecord(bool send)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopAnimation();
                StopHandler();
                _boxController.StopRecord(send);
                if (send) Reset();
                else
                {
                    Box.ImageRecord.Visibility = ViewStates.Gone;
                    ClearAnimation();
                }
            });
        }
        private void ResetButton()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ButtonSend.ClearAnimation();
                Box.ButtonSend.ScaleX = 1;
                Box.ButtonSend.ScaleY = 1;
                Box.SendLayout.TranslationX = 0;
            });
        }
        /// <summary>
        /// Puts the message box back in its idle, unlocked state: input visible, record and cancel
        /// UI hidden, icons restored for the current theme.
        /// </summary>
        private void Reset()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ResetButton();
                Box.CancelButton.Visibility = ViewStates.Gone;
                Box.LockLayout.Visibility = ViewStates.Gone;
                Box.ButtonSend.SetImageResource(Resource.Drawable.send);
                Box.ButtonLock.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.micBtn : Resource.Drawable.LightmicBtn);
                Box.SendLayout.TranslationX = 0;
                Box.LayoutMessage.Visibility = ViewStates.Visible;
                Box.ImageRecord.Visibility = ViewStates.Gone;
                Box.CancelLayout.Visibility = ViewStates.Gone;
                Locked = false;
                State = false;
            });
        }
        private void ClearAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AnimHide.SetAnimationListener(null);
                AnimShow.SetAnimationListener(null);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ImageRecord.Animation?.Cancel();
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                Box.ImageRecord.ClearAnimation();
            });
        }
        private void StopAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_animationLogo != null)
                {
                    _animationLogo.Stop();
                    ClearAnimation();
                    Box.ImageRecord.SetImageResource(Resource.Drawable.record);
                }
            });
        }
        private void StopHandler()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_myRunnable != null) _mHandler?.RemoveCallbacks(_myRunnable);
            });
        }
        /// <summary>
        /// Clears the gesture state, stops pending work and animations, resets the UI, then has the
        /// controller cancel, deleting the file when removeFile is true.
        /// </summary>
        public void CancelRecord(bool removeFile)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                State = false;
                StopAnimation();
                StopHandler();
                Reset();
                ClearAnimation();
                ResetButton();
                _boxController?.CancelRecord(removeFile);
            });
        }
        /// <summary>
        /// Returning true from Down keeps this listener receiving the Move and Up events of the
        /// same gesture. Returning false ends that gesture for the listener.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    {
                        // When released while locked, recording keeps going: the button switches
                        // to the ok image and the cancel button appears, and the next Down sends
                        // it.
                        if (!State) return false;

                        State = false;
                        if (Locked)
                        {
                            ResetButton();
                            Box.CancelButton.Visibility = ViewStates.Visible;
                            Box.ButtonSend.SetImageResource(Resource.Drawable.ok);
                            Box.LockLayout.Visibility = ViewStates.Gone;
                            return false;
                        }
                        StopRecord(true);
                    }
                    break;

                case MotionEventActions.Down:
                    {
                        // If audio messages are unavailable, a press sends the typed message
                        // instead and no recording starts.
                        if (!MessageBoxActivity.AudioMessageAvailable)
                        {
                            _boxController.SendMessage(false);
                            State = false;
                            return false;
                        }
                        if (!NavigationUi.Instance.GetAudioPermission())
                        {

                            return false;
                        }
                        // A press while locked finishes and sends the locked recording instead of
                        // starting a new one.
                        if (Locked)
                        {
                            State = false;
                            StopRecord(true);
                            return false;
                        }

                        // Any leftover cancel animation or delayed Reset from an earlier discard
                        // is stopped before the new recording starts.
                        StopAnimation();
                        ClearAnimation();
                        StopHandler();

                        State = true;
                        var lockParams = Box.LockView.LayoutParameters;
                        lockParams.Height = MaxLockSize;
                        Box.LockView.LayoutParameters = lockParams;

                        Box.CancelButton.Visibility = ViewStates.Gone;
                        Box.ImageRecord.SetImageResource(Resource.Drawable.record);
                        Box.ButtonSend.SetImageResource(Resource.Drawable.send);
                        Box.LayoutMessage.Visibility = ViewStates.Gone;
                        Box.CancelLayout.Visibility = ViewStates.Visible;
                        Box.ImageRecord.Visibility = ViewStates.Visible;

                        SetAlpaTextCancel(0);
                        AnimatiomHideStart();
                        ScaleAnimation();
                        _boxController.RecordAudio();

                        mPrevX = e.GetX();
                        mPrevY = e.GetY();
                    }
                    break;

                case MotionEventActions.Move:
                    {
                        if (!MessageBoxActivity.AudioMessageAvailable || !State)
                        {
                            Box.SendLayout.TranslationX = 0;
                            return false;
                        }
                        Box.TextCancel.Visibility = ViewStates.Visible;
                        currX = e.GetX();
                        currY = e.GetY();

                        // Subtracting SendLayout's current translation accounts for the shift
                        // already applied to that layout. Negative values are clamped to 0, so
                        // sliding right or down counts as no movement.
                        offsetY = mPrevY - currY - Box.SendLayout.TranslationY;
                        offsetX = mPrevX - currX - Box.SendLayout.TranslationX;
                        if (offsetY < 0) offsetY = 0;
                        if (offsetX < 0) offsetX = 0;
                        SetAlpaTextCancel(offsetX);
                        // A left slide beyond MinRemoveOffset overrides the lock gesture: it
                        // unlocks and either discards (past RemoveAudioOffset) or keeps the cancel
                        // hint shown. Smaller left slides leave the vertical slide to MoveLocked.
                        if (offsetX > MinRemoveOffset)
                        {
                            Locked = false;
                            if (offsetX > RemoveAudioOffset)
                            {
                                RemoveRecord();
                                return false;
                            }
                            else
                            {
                                Box.CancelLayout.Visibility = ViewStates.Visible;
                                Box.LockLayout.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            MoveLocked();
                        }
                        Box.SendLayout.TranslationX = (int)-offsetX;
                    }
                    break;
            }
            return true;
        }
    }
}
