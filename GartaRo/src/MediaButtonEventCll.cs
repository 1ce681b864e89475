/*
 * A media session callback whose OnMediaButtonEvent returns false for every intent, skipping the
 * base handling, while play and pause just call the base.
 */
using Android.Content;
using Android.Views;
using Android.Support.V4.Media.Session;

namespace GartaRo
{
    public class MediaButtonEventCll : MediaSessionCompat.Callback
    {
        public MediaButtonEventCll()
        {
            
        }

        public override void OnPause()
        {
            base.OnPause();
        }
        public override void OnPlay()
        {
            base.OnPlay();
        }
        
        public override bool OnMediaButtonEvent(Intent mediaButtonIntent)
        {
            return false;
        }
    }
}
