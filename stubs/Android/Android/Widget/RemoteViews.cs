// Stand-in for the Android platform (Mono.Android): android.widget.RemoteViews (a home-screen widget's or a
// custom notification's views, described by calls). The calls are kept, nothing is shown.
using System.Collections.Generic;
using Android.App;

namespace Android.Widget
{
    public class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
            Package = packageName;
            LayoutId = layoutId;
        }

        public string Package { get; }

        public int LayoutId { get; }

        /// <summary>The text set on each view id.</summary>
        public Dictionary<int, string> Texts { get; } = new Dictionary<int, string>();

        /// <summary>The click intent set on each view id.</summary>
        public Dictionary<int, PendingIntent> Clicks { get; } = new Dictionary<int, PendingIntent>();

        public void SetTextViewText(int viewId, string text) => Texts[viewId] = text;

        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) => Clicks[viewId] = pendingIntent;

        public void SetImageViewResource(int viewId, int srcId) { }

        public void SetImageViewBitmap(int viewId, Android.Graphics.Bitmap bitmap) { }

        public void SetViewVisibility(int viewId, Android.Views.ViewStates visibility) { }

        public void SetInt(int viewId, string methodName, int value) { }

        public void SetTextColor(int viewId, Android.Graphics.Color color) { }
    }
}
