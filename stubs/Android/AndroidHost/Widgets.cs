// Stand-in for the Android platform: the host's side of the system UI around the app: the quick-settings panel
// with the app's tile, and the home screen with the app's widget. What a tile or a widget shows is printed one
// line each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Service.QuickSettings;

namespace AndroidHost
{
    public static class Widgets
    {
        static readonly List<int> _placed = new List<int>();
        static Android.Widget.RemoteViews _shown;

        static Type AppType(Type baseType) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && a != typeof(Widgets).Assembly)
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .FirstOrDefault(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);

        /// <summary>The person taps the app's quick-settings tile: the system binds the tile service, the panel shows
        /// (OnStartListening), the click (OnClick), the panel closes (OnStopListening). False when the app has no tile.</summary>
        public static bool ClickTile()
        {
            var type = AppType(typeof(TileService));
            if (type == null)
                return false;
            var connection = new TileConnection(type);
            Application.Context.BindService(new Intent(Application.Context, type).SetAction(TileService.ActionQsTile), connection, Bind.AutoCreate);
            return true;
        }

        sealed class TileConnection : Java.Lang.Object, IServiceConnection
        {
            readonly Type _type;
            public TileConnection(Type type) { _type = type; }

            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                var tile = (TileService)Services.Get(_type);
                tile.OnStartListening();
                tile.OnClick();
                tile.OnStopListening();
            }

            public void OnServiceDisconnected(ComponentName name) { }
        }

        /// <summary>The app's widget on the home screen: placed (the first time) and updated with APPWIDGET_UPDATE to the
        /// app's widget provider. False when the app has no widget.</summary>
        public static bool UpdateWidget()
        {
            var type = AppType(typeof(AppWidgetProvider));
            if (type == null)
                return false;
            lock (_placed)
                if (_placed.Count == 0)
                    _placed.Add(1);
            var intent = new Intent(Application.Context, type).SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, _placed.ToArray());
            Application.Context.SendBroadcast(intent);
            return true;
        }

        /// <summary>A tap on a view of the widget (by id name): its click intent is sent. False when that view has none.</summary>
        public static bool ClickWidget(string idName)
        {
            var views = _shown;
            int id = Application.Context.Resources.GetIdentifier(idName, "id", Application.Context.PackageName);
            if (views == null || !views.Clicks.TryGetValue(id, out var click))
                return false;
            click.Send();
            return true;
        }

        internal static int[] Placed
        {
            get { lock (_placed) return _placed.ToArray(); }
        }

        internal static void Show(Android.Widget.RemoteViews views)
        {
            _shown = views;
            var texts = views.Texts.Select(t => (Layouts.NameOf("Id", t.Key) ?? t.Key.ToString()) + " \"" + t.Value + "\"");
            var clicks = views.Clicks.Keys.Select(k => Layouts.NameOf("Id", k) ?? k.ToString());
            Device.Show("Widget: " + string.Join(", ", texts) + (views.Clicks.Count > 0 ? "; taps: " + string.Join(", ", clicks) : ""));
        }
    }
}
