using Android.Locations;

namespace GartaRo
{
    public class LocationWithoutService : LocationBase 
    {
        public override void OnLocationChangedEvent(GeoPosition pos)
        {
            // In passive mode positions from this listener are not stored as the current position.
            if (MainController.Instance.Settings.GetSetLocationModeType != LocationModeType.passive)
            {
                AppData.CurrentPosition = pos;
            }
        }
    }
}
