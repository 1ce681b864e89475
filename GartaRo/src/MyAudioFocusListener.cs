/*
 * Adapts Android audio focus callbacks into a .NET FocusChanged event that carries true on
 * transient gain and false on transient loss.
 */
using Android.Media;
using Android.Runtime;
using Android.Views;
using System;

namespace GartaRo
{
    public class MyAudioFocusListener : Java.Lang.Object, AudioManager.IOnAudioFocusChangeListener
    {
        public event EventHandler<bool> FocusChanged;
        /// <summary>
        /// Only transient focus changes raise the event. Permanent loss, permanent gain and ducking
        /// fall through the switch with no effect.
        /// </summary>
        public void OnAudioFocusChange(Android.Media.AudioFocus focusChange)
        {
            switch (focusChange)
            {

                case AudioFocus.LossTransient:
                    {
                        if (FocusChanged != null)
                        {
                            FocusChanged(this, false);
                        }
                        break;
                    }
                case AudioFocus.GainTransient:
                    {
                        if (FocusChanged != null)
                        {
                            FocusChanged(this, true);
                        }
                        break;
                    }

            }
        }
    }
}
