/*
 * Shows search results as rows keyed by id strings. Only the first MaxCountElements rows are
 * enabled and resolved to names. Ids containing a "." are looked up in the beacon register, and
 * all others in the radio list, shown with the id in parentheses. Rows beyond the limit show the
 * raw id with the icon hidden, and they cannot be selected.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace GartaRo
{
    public class SearchAdapter : ArrayAdapter<string>
    {
        protected readonly Activity _context;
        protected readonly List<string> _ids;

        public SearchAdapter(Activity context, int idTable, List<string> ids) : base(context, idTable, ids)
        {
            _context = context;
            _ids = ids;
        }

        /// <summary>
        /// Twenty rows, positions 0 to 19, are enabled and resolved. Position 20 onward is shown
        /// raw.
        /// </summary>
        public const int MaxCountElements = 20;

        public override bool IsEnabled(int position)
        {
            return position < MaxCountElements;
        }

        /// <summary>
        /// Returns an empty string for any failure, such as a position outside the list.
        /// </summary>
        public string GetText(int position)
        {
            try
            {
                return _ids[position];
            }
            catch
            {
                return string.Empty;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var inflater = _context.LayoutInflater;
            if (convertView == null) convertView = inflater.Inflate(Resource.Layout.item_layout, parent, false);
            
            var layout = convertView.FindViewById<FrameLayout>(Resource.Id.mylayout);
            var destext = convertView.FindViewById<TextView>(Resource.Id.main_button);
            var image = convertView.FindViewById<ImageView>(Resource.Id.unitPromptImage);
            // A dot in the id selects a beacon lookup over a radio lookup.
            bool isBeacon = _ids[position].Contains(".");
            string text = "";

            var selColor = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.SearchItem;            
            layout.SetBackgroundColor(selColor);

            if (position < MaxCountElements)
            {
                if (isBeacon)
                {
                    text = AppData.BeaconRegisterList[_ids[position]].Name;
                }
                else
                {
                    // For example, id "12" whose radio UserName is "Unit" shows "Unit(12)".
                    text = AppData.RadioList[_ids[position]].UserName + "(" + _ids[position] + ")";
                }
                image.Visibility = ViewStates.Visible;
            }
            else
            {
                text = _ids[position];
                // Invisible keeps the image's space, so text in rows past the limit stays aligned
                // with the rows above.
                image.Visibility = ViewStates.Invisible;
            }


            destext.Text = text;
            return convertView;
        }
    }
}
