/*
 * Turns platform audio focus changes into the FocusChanged event: a transient loss raises false, a
 * transient gain raises true, and every other kind of change raises nothing.
 */
using System;
using Android.Content;
using Android.Media;
using Java.Lang;

namespace AndroidBase
{
	public class MyAudioFocusListener : Java.Lang.Object, AudioManager.IOnAudioFocusChangeListener
	{
		public event EventHandler<bool> FocusChanged;

		public void OnAudioFocusChange(AudioFocus focusChange)
		{
			if (focusChange == AudioFocus.LossTransient)
			{
				if (FocusChanged != null)
					FocusChanged(this, false);
			}
			else if (focusChange == AudioFocus.GainTransient)
			{
				if (FocusChanged != null)
					FocusChanged(this, true);
			}
		}
	}
}
