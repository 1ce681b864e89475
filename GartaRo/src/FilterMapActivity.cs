/*
 * Shows the map filter dialog and moves its six flags between the shared DataValues store and the
 * inherited filter fields. OpenDialog picks a layout by screen orientation before handing it to
 * the base dialog. GetDateValues loads the map flags from DataValues, and SetDateValues writes the
 * same six back and then refreshes the map window.
 */
using Android.Content.PM;

namespace GartaRo
{
    //-------------------------------------------------------------------------------
    public class FilterMapActivity : FilterActivityBase
    {
        //---------------------------------------------------------------------------
        static FilterMapActivity _instance;
        /// <summary>
        /// Lazily creates one shared instance on first read; the setter lets callers replace or
        /// clear it, and a null here is rebuilt on the next get.
        /// </summary>
        public static FilterMapActivity Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FilterMapActivity();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        //---------------------------------------------------------------------------
        public override void OpenDialog(int id = 0)
        {
            CurrentWinwow = TypeWindow.FilterMap;
            // The incoming id is overwritten: any orientation other than Portrait or
            // ReversePortrait, such as a landscape one, picks HorzFilter, and either portrait mode
            // picks Filter.
            id = (AppActivity.Orientation != ScreenOrientation.Portrait && AppActivity.Orientation != ScreenOrientation.ReversePortrait) ? Resource.Layout.HorzFilter : Resource.Layout.Filter;
            base.OpenDialog(id);
        }

        //---------------------------------------------------------------------------
        protected override void GetDateValues()
        {
            ONGPSON = DataValues.Instance.MapFilterONGPSON;
            ONGPSOFF = DataValues.Instance.MapFilterONGPSOFF;
            OFF = DataValues.Instance.MapFilterOFF;
            ALARM = DataValues.Instance.MapFilterAlarm;
            RADIOBEACONON = DataValues.Instance.MapFilterRadioBeacon;
            BEACONON = DataValues.Instance.MapFilterBeacon;
        }

        //---------------------------------------------------------------------------
        protected override void SetDateValues()
        {
            // Each flag goes back to the Map* property it was loaded from in GetDateValues, so the
            // two methods stay symmetric.
            DataValues.Instance.MapFilterOFF = OFF;
            DataValues.Instance.MapFilterONGPSON = ONGPSON;
            DataValues.Instance.MapFilterONGPSOFF = ONGPSOFF;
            DataValues.Instance.MapFilterAlarm = ALARM;
            DataValues.Instance.MapFilterRadioBeacon = RADIOBEACONON;
            DataValues.Instance.MapFilterBeacon = BEACONON;

            // Runs only after all six flags are stored, so the map redraws with the new filter.
            MapsActivity.NewInstance().UpdateWindow();
        }
    }
}
