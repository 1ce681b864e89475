/*
 * Holds one process-wide Android Context, null until code assigns it.
 */
namespace AndroidBase
{
    public class BaseContextApp
    {
        public static Android.Content.Context? AppContext = null;
    }
}
