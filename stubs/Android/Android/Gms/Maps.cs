// Stand-in for Google Play Services maps (Android.Gms.Maps). There is no map: GetMapAsync hands the callback a
// GoogleMap that keeps its markers, camera and settings and draws nothing; a marker added or moved prints one
// line. With MyLocationEnabled a location fix shows the own position (one line) and raises MyLocationChange.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; } = GoogleMap.MapTypeNormal;
        public GoogleMapOptions InvokeMapType(int mapType) { MapType = mapType; return this; }
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeRotateGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeScrollGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeMapToolbarEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeZoomGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeTiltGesturesEnabled(bool enabled) => this;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
        internal Func<CameraPosition, CameraPosition> Apply { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(c => cameraPosition);
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomIn() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom + 1, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomOut() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom - 1, c.Tilt, c.Bearing));
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; }
        public bool RotateGesturesEnabled { get; set; }
        public bool ScrollGesturesEnabled { get; set; }
        public bool ZoomGesturesEnabled { get; set; }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0;
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        public class MyLocationChangeEventArgs : EventArgs
        {
            public MyLocationChangeEventArgs(Android.Locations.Location location) { Location = location; }
            public Android.Locations.Location Location { get; }
        }

        public class MyLocationButtonClickEventArgs : EventArgs
        {
            public MyLocationButtonClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }
            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class InfoWindowCloseEventArgs : EventArgs
        {
            public InfoWindowCloseEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        readonly List<Marker> _markers = new List<Marker>();

        internal GoogleMap(int mapType) { MapType = mapType; }

        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;
        public event EventHandler<MyLocationButtonClickEventArgs> MyLocationButtonClick;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<InfoWindowCloseEventArgs> InfoWindowClose;
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<MapClickEventArgs> MapClick;

        public int MapType { get; set; }

        Action<Android.Locations.Location> _myLocation;

        /// <summary>The own position layer: while on, each location fix is shown and raises MyLocationChange.</summary>
        public bool MyLocationEnabled
        {
            get => _myLocation != null;
            set
            {
                if (value == (_myLocation != null))
                    return;
                if (value)
                    AndroidHost.Locations.AddOther(_myLocation = fix =>
                    {
                        AndroidHost.Device.Show("map: own position " + new LatLng(fix.Latitude, fix.Longitude));
                        MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(fix));
                    });
                else
                {
                    AndroidHost.Locations.RemoveOther(_myLocation);
                    _myLocation = null;
                }
            }
        }

        public bool TrafficEnabled { get; set; }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);

        public UiSettings UiSettings { get; } = new UiSettings();

        public float MaxZoomLevel => 21;

        public float MinZoomLevel => 2;

        internal IReadOnlyList<Marker> Markers => _markers;

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(this, options);
            _markers.Add(m);
            AndroidHost.Device.Show("map: marker \"" + m.Title + "\" at " + m.Position);
            return m;
        }

        internal void Removed(Marker m) => _markers.Remove(m);

        public void Clear() => _markers.Clear();

        public bool SetMapStyle(MapStyleOptions style) => true;

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Apply(CameraPosition);

        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);

        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback) => MoveCamera(update);

        public void SetPadding(int left, int top, int right, int bottom) { }

        public interface ICancelableCallback : IJavaObject
        {
            void OnCancel();
            void OnFinish();
        }
    }

    /// <summary>The map's fragment: an empty view; GetMapAsync gives the callback its GoogleMap on the main thread.</summary>
    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        GoogleMap _map;
        int _mapType = GoogleMap.MapTypeNormal;

        public static SupportMapFragment NewInstance() => new SupportMapFragment();

        public static SupportMapFragment NewInstance(GoogleMapOptions options) => new SupportMapFragment { _mapType = options?.MapType ?? GoogleMap.MapTypeNormal };

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState) => new Android.Widget.FrameLayout(inflater.Context);

        public void GetMapAsync(IOnMapReadyCallback callback) => Looper.MainLooper.Enqueue(() => callback?.OnMapReady(_map ??= new GoogleMap(_mapType)), 0, null);
    }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => 0;
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object, IParcelable
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString() => "lat/lng: (" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
    }

    public sealed class CameraPosition : Java.Lang.Object, IParcelable
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; set; }

        public float Zoom { get; set; }

        public float Tilt { get; set; }

        public float Bearing { get; set; }

        public static CameraPosition FromLatLngZoom(LatLng target, float zoom) => new CameraPosition(target, zoom, 0, 0);

        public sealed class Builder : Java.Lang.Object
        {
            LatLng _target = new LatLng(0, 0);
            float _zoom, _tilt, _bearing;

            public Builder() { }

            public Builder(CameraPosition previous)
            {
                if (previous == null)
                    return;
                _target = previous.Target; _zoom = previous.Zoom; _tilt = previous.Tilt; _bearing = previous.Bearing;
            }

            public Builder Target(LatLng location) { _target = location; return this; }
            public Builder Zoom(float zoom) { _zoom = zoom; return this; }
            public Builder Tilt(float tilt) { _tilt = tilt; return this; }
            public Builder Bearing(float bearing) { _bearing = bearing; return this; }
            public CameraPosition Build() => new CameraPosition(_target, _zoom, _tilt, _bearing);
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        internal Android.Graphics.Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0;
        public const float HueBlue = 240;
        public const float HueGreen = 120;

        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(null);
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor(null);
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(null);
    }

    public sealed class MapStyleOptions : Java.Lang.Object
    {
        MapStyleOptions(string json) { Json = json; }
        internal string Json { get; }
        public static MapStyleOptions LoadRawResourceStyle(Context context, int resourceId) => new MapStyleOptions(null);
    }

    public sealed class MarkerOptions : Java.Lang.Object, IParcelable
    {
        internal LatLng PositionValue;
        internal string TitleValue, SnippetValue;
        internal BitmapDescriptor IconValue;
        internal float ZIndexValue;
        internal bool VisibleValue = true;

        public MarkerOptions SetPosition(LatLng latlng) { PositionValue = latlng; return this; }
        public MarkerOptions SetTitle(string title) { TitleValue = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { SnippetValue = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { IconValue = icon; return this; }
        public MarkerOptions Anchor(float u, float v) => this;
        public MarkerOptions InfoWindowAnchor(float u, float v) => this;
        public MarkerOptions Visible(bool visible) { VisibleValue = visible; return this; }
        public MarkerOptions InvokeZIndex(float zIndex) { ZIndexValue = zIndex; return this; }
        public LatLng Position => PositionValue;
        public string Title => TitleValue;
        public string Snippet => SnippetValue;
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap _map;
        static int _next;

        internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions o)
        {
            _map = map;
            Id = "m" + System.Threading.Interlocked.Increment(ref _next);
            Position = o?.PositionValue;
            Title = o?.TitleValue;
            Snippet = o?.SnippetValue;
            ZIndex = o?.ZIndexValue ?? 0;
            Visible = o?.VisibleValue ?? true;
        }

        public string Id { get; }
        LatLng _position;

        public LatLng Position
        {
            get => _position;
            set
            {
                bool moved = _position != null && value != null && (value.Latitude != _position.Latitude || value.Longitude != _position.Longitude);
                _position = value;
                if (moved)
                    AndroidHost.Device.Show("map: marker \"" + Title + "\" moved to " + value);
            }
        }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; }
        public float ZIndex { get; set; }
        public float Rotation { get; set; }
        public float Alpha { get; set; } = 1;
        public Java.Lang.Object Tag { get; set; }
        public bool IsInfoWindowShown { get; private set; }

        public void SetIcon(BitmapDescriptor iconDescriptor) { }
        public void SetAnchor(float anchorU, float anchorV) { }
        public void SetInfoWindowAnchor(float anchorU, float anchorV) { }
        public void ShowInfoWindow() => IsInfoWindowShown = true;
        public void HideInfoWindow() => IsInfoWindowShown = false;
        public void Remove() => _map?.Removed(this);
    }
}
