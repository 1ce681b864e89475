// Stand-in for the Android platform (Mono.Android): android.renderscript, as the app's blur uses it. There is
// no GPU script engine here: the blur copies its input unchanged.
using Android.Content;

namespace Android.Renderscripts
{
    public class RenderScript : Java.Lang.Object
    {
        public static RenderScript Create(Context ctx) => new RenderScript();

        public void Destroy() { }
    }

    public class Element : Java.Lang.Object
    {
        public static Element U8_4(RenderScript rs) => new Element();
    }

    public class Allocation : Java.Lang.Object
    {
        internal Android.Graphics.Bitmap Bitmap;

        public static Allocation CreateFromBitmap(RenderScript rs, Android.Graphics.Bitmap b) => new Allocation { Bitmap = b };

        public void CopyTo(Android.Graphics.Bitmap b) { }

        public void Destroy() { }
    }

    public class ScriptIntrinsicBlur : Java.Lang.Object
    {
        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) => new ScriptIntrinsicBlur();

        public void SetRadius(float radius) { }

        public void SetInput(Allocation ain) { }

        public void ForEach(Allocation aout) { }

        public void Destroy() { }
    }
}
