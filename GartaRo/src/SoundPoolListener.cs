/*
 * Plays each sample as soon as SoundPool finishes loading it, at lower volume while the session
 * voice has SCO started.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Google.Android.Material.Tabs;

namespace GartaRo
{
    public class SoundPoolListener : Java.Lang.Object, SoundPool.IOnLoadCompleteListener
    {
        public void OnLoadComplete(SoundPool soundPool, int sampleId, int status)
        {
            float volume = 1.0f;
            try
            {
                // Volume drops to 0.3 while SessionVoice.StartSco is true; if reading it throws,
                // the 1.0 default stays.
                volume = (MainController.Instance.SessionVoice.StartSco ? 0.3f : 1.0f);
            }
            catch
            {
            }
            soundPool.Play(sampleId, volume, volume, 100, 0, 1.0f);
        }
    }
}
