/*
 * Keeps a Quick Settings tile in step with whether TRBOSOSService has a live static Instance. A
 * tap opens LoadingActivity when there is no Instance. When the panel shows the tile, its state is
 * read from Instance. After any click the tile is set Active, whether or not the launched activity
 * has brought the service up yet.
 */
using Android.App;
using Android.Content;
using Android.Service.QuickSettings;
using AndroidX.Core.Content;

namespace GartaRo
{
    [Service(Name = "com.trbonet.trbosos.MyQSTileService", Label = "@string/app_name", Permission = "android.permission.BIND_QUICK_SETTINGS_TILE", Icon = "@drawable/tile_service_ico", Exported = true)]
    [IntentFilter(new[] { "android.service.quicksettings.action.QS_TILE" })]
    public class MyQSTileService : TileService
    {
        public MyQSTileService()
        {
        }

        public override void OnTileAdded()
        {
            base.OnTileAdded();
        }

        public override void OnStartListening()
        {
            base.OnStartListening();

            var ourTile = base.QsTile;
            // A null Instance means Inactive and anything else means Active; the change is only
            // shown once UpdateTile is called.
            ourTile.State = (TRBOSOSService.Instance == null) ? TileState.Inactive : TileState.Active;
            ourTile.UpdateTile();
        }

        public override void OnStopListening()
        {
            base.OnStopListening();
        }

        public override void OnTileRemoved()
        {
            base.OnTileRemoved();
        }

        public override void OnClick()
        {
            base.OnClick();

            if (TRBOSOSService.Instance == null)
            {
                var intent = new Intent(ApplicationContext, typeof(LoadingActivity));
                // NewTask is required because the activity is started from the application context
                // rather than from an activity.
                intent.AddFlags(ActivityFlags.NewTask);

                ApplicationContext.StartActivity(intent);
            }

            var ourTile = base.QsTile;
            // This is set even on the launch path, before the service exists, so the tile shows
            // Active straight after a tap.
            ourTile.State = TileState.Active;
            ourTile.UpdateTile();
        }
    }
}
