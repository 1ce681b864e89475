/*
 * Renders the rows of the quick-message list, one text line per FastItemType. GetView inflates the
 * row layout only when no recycled view is passed in. It then colours the text by item type and
 * night mode: Add items get a darker green, and all other items are black by day or the night text
 * colour. The row body runs inside TryCatchMethod.ActionTryCatch.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using HelperLib;

namespace GartaRo
{
    public class FastAdapter : ArrayAdapter<FastItemType>
    {
        protected readonly Activity _context;
        protected IList<FastItemType> _items;
        /// <summary>
        /// Static delegate, shared by every instance.
        /// </summary>
        public static Action UpdateTable;
        public FastAdapter(Activity context, IList<FastItemType> items) : base(context, Resource.Layout.view_fast_item, items)
        {
            _context = context;
            _items = items;
        }

        /// <summary>
        /// Swaps the list that GetView indexes by position. It does not notify the list view.
        /// </summary>
        public void UpdateList(IList<FastItemType> items)
        {
            _items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when one is given, so each call must reset every property it
            // sets.
            if (convertView == null) convertView = _context.LayoutInflater.Inflate(Resource.Layout.view_fast_item, parent, false);
            TryCatchMethod.ActionTryCatch(() => {

                var nightMode = MainController.Instance.NightMode;
                var item = _items[position];
                var destext = convertView.FindViewById<TextView>(Resource.Id.destination);

                // Reset on every call, because a recycled row may carry an old background.
                convertView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                Android.Graphics.Color color = Android.Graphics.Color.White;
                // Only the Add type is singled out. Every other type falls to the default colour.
                switch (item.ElemtntType)
                {
                    case HelperLib.FastEnum.Add:
                        color = new Android.Graphics.Color(ContextCompat.GetColor(_context, nightMode ? Resource.Color.darkenGreenNight : Resource.Color.darkenGreen));
                        break;
                    default:
                        color = nightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                        break;
                }

                destext.Text = item.Text;
                destext?.SetTextColor(color);
                // Forces a normal typeface so a recycled row never keeps another style.
                destext.SetTypeface(null, TypefaceStyle.Normal);
            });
            return convertView;
        }
    }
}
