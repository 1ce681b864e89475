/*
 * Shows the radio filter dialog and moves its flags between the shared DataValues store and the
 * inherited filter fields. OpenDialog picks a radio layout by orientation and passes it to the
 * base dialog. GetDateValues loads five radio flags and forces BEACONON to true. SetDateValues
 * stores those five back, leaving BEACONON unsaved, and then calls the radio controller.
 */
using Android.Content.PM;

namespace GartaRo
{
    //-------------------------------------------------------------------------------
    public class FilterRadioActivity : FilterActivityBase
    {
        //---------------------------------------------------------------------------
        static FilterRadioActivity _instance;
        /// <summary>
        /// One lazily created shared instance; assigning null makes the next read build a new one.
        /// </summary>
        public static FilterRadioActivity Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FilterRadioActivity();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        //---------------------------------------------------------------------------
        #region Overrides
        //---------------------------------------------------------------------------
        protected override void InitValues()
        {
            // Adds nothing to the base initialisation.
            base.InitValues();
        }

        //---------------------------------------------------------------------------
        public override void OpenDialog(int id = 0)
        {
            CurrentWinwow = TypeWindow.FiltertRadio;
            // The id parameter is replaced: non-portrait orientations use RadioHorzFilter, and
            // Portrait or ReversePortrait use RadioFilter.
            id = (AppActivity.Orientation != ScreenOrientation.Portrait && AppActivity.Orientation != ScreenOrientation.ReversePortrait) ? Resource.Layout.RadioHorzFilter : Resource.Layout.RadioFilter;
            base.OpenDialog(id);
        }
        #endregion

        //---------------------------------------------------------------------------
        protected override void GetDateValues()
        {
            ONGPSON = DataValues.Instance.RadioFilterONGPSON;
            ONGPSOFF = DataValues.Instance.RadioFilterONGPSOFF;
            RADIOBEACONON = DataValues.Instance.RadioFilterBEACONON;
            OFF = DataValues.Instance.RadioFilterOFF;
            ALARM = DataValues.Instance.RadioFilterAlarm;
            // DataValues has no radio BEACONON property, so this flag is set on every load and
            // never stored.
            BEACONON = true;
        }

        //---------------------------------------------------------------------------
        protected override void SetDateValues()
        {
            DataValues.Instance.RadioFilterOFF = OFF;
            DataValues.Instance.RadioFilterONGPSON = ONGPSON;
            DataValues.Instance.RadioFilterONGPSOFF = ONGPSOFF;
            DataValues.Instance.RadioFilterAlarm = ALARM;
            DataValues.Instance.RadioFilterBEACONON = RADIOBEACONON;

            // Called after the five flags are saved, so the radio side works from the new filter
            // values.
            MainController.Instance.Radio.RadioClick(true);
        }
    }
}
