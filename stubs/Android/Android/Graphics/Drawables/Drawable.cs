// Stand-in for the Android platform (Mono.Android): android.graphics.drawable. Drawables keep their
// colours, tint and bounds; drawing records nothing.
namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public int? Tint { get; private set; }

        public PorterDuff.Mode? TintMode { get; private set; }

        public Rect Bounds { get; private set; } = new Rect();



        public virtual void SetTint(int tintColor) => Tint = tintColor;

        public virtual void SetTintMode(PorterDuff.Mode tintMode) => TintMode = tintMode;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void Draw(Canvas canvas) { }

        public virtual int Alpha { get; set; } = 255;

        public int IntrinsicWidth => Bounds.Width() > 0 ? Bounds.Width() : -1;

        public int IntrinsicHeight => Bounds.Height() > 0 ? Bounds.Height() : -1;

        public Drawable Mutate() => this;

        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public void ClearColorFilter() { }

    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }


    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }

        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }

        public void SetColor(int argb) => Color = new Color(argb);

        public void SetColor(Color color) => Color = color;
    }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();
    }
}
