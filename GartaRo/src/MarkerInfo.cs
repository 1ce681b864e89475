/*
 * Plain data holders for map markers: one pairs a key with a title for click handling, the other
 * links a map marker to its user, key, map text and icon.
 */
using System.Collections.Concurrent;
using Android.Gms.Maps.Model;
using Android.Media;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using Java.Util;

namespace GartaRo
{
    public class MarkerClickInfoType
    {
        public string UniqueKey;
        public string Title;
    }

    public class MarkerInfo
    {
        public Marker CurrentMarker;
        public string UserName;
        public string UniqueKey;
        public string MapInfo = string.Empty;
        public IcoInfoType IcoInfo;
    }
}
