/*
 * Holds a string tag together with an Android image view.
 */
using Android.Widget;

namespace AndroidBase
{
    public class SavedSourseTypePair
    {
        public string Tag;
        public ImageView Image;
    }
}
