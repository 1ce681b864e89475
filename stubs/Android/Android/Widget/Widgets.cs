// Stand-in for the Android platform (Mono.Android): android.widget views. They keep their text and image.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public virtual string Text { get; set; } = "";

        public void SetText(string text) => Text = text;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }

        public int ImageResource { get; private set; }

        public Android.Graphics.Color? ColorFilter { get; private set; }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageResource = 0;
        }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = new BitmapDrawable(Context?.Resources, Android.Graphics.BitmapFactory.DecodeResource(Context?.Resources, resId));
        }

        public void SetImageBitmap(Android.Graphics.Bitmap bm) => SetImageDrawable(new BitmapDrawable(Context?.Resources, bm));

        public void SetColorFilter(Android.Graphics.Color color) => ColorFilter = color;
    }
}
