/*
 * Holds one media session, created lazily and shared through a static property, bound to the
 * running service's application context. The callback methods have empty bodies, and
 * RequestAudioFocus returns false without asking for focus.
 */
using Android.Content;
using Android.Media;
using Android.Views;
using Java.Net;

namespace GartaRo
{
    public class MediaCall : Android.Support.V4.Media.Session.MediaSessionCompat.Callback
    {
        public void onPlay()
        {
            
        }

        public void onPause()
        {

        }

        public void onStop()
        {

        }

        static Android.Support.V4.Media.Session.MediaSessionCompat _mediaSession;
        public static Android.Support.V4.Media.Session.MediaSessionCompat MediaSession
        {
            get
            {
                // The session is created on first access, so TRBOnetMobileService.Instance must
                // already exist by then.
                if (_mediaSession == null)
                    _mediaSession = new Android.Support.V4.Media.Session.MediaSessionCompat(TRBOnetMobileService.Instance.ApplicationContext, "TRBOnetMobileService");
                return _mediaSession;
            }
        }

        public static bool RequestAudioFocus()
        {
            return false;
        }


    }
}
