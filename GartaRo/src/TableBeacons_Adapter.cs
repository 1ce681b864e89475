/*
 * Fills a list with one row per beacon, showing its name, major and minor numbers, signal
 * strength, transmit power and a quality icon. GetView reuses recycled rows through a holder kept
 * in the view's Tag, recolors every label for the current night mode, then writes the item's
 * values. Rows are display-only, since IsEnabled reports every position as disabled.
 */
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace GartaRo
{
    public class TableBeacons_Adapter : ArrayAdapter<BeaconType>
    {
        /// <summary>
        /// The activity whose LayoutInflater builds rows, and the row layout id also handed to the
        /// base adapter.
        /// </summary>
        protected readonly Activity _context;
        protected readonly int _resourceTable;
        public TableBeacons_Adapter(Activity context, int idTable, IList<BeaconType> objects) : base(context, idTable, objects)
        {
            _resourceTable = idTable;
            _context = context;
        }

        /// <summary>
        /// Returning false for each position makes no row clickable or selectable.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LinearLayout.LayoutParams tableRowLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.FillParent, LinearLayout.LayoutParams.FillParent);
            MyViewHolder holder = null;
            View view = convertView;
            var item = GetItem(position);
            // A recycled row carries its holder in Tag, so the id lookups below run only for newly
            // inflated rows.
            if (view != null)
                holder = view.Tag as MyViewHolder;
            // Night mode gives white titles, the night subtitle color and full opacity; day mode
            // gives black text at 0.8 alpha.
            var isNightMode = MainController.Instance.NightMode;
            Android.Graphics.Color textTitleColor = (isNightMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black);
            Android.Graphics.Color textSubTitleColor = (isNightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black);
            float textAlpha = isNightMode ? 1F : 0.8F;
            if (holder == null)
            {
                holder = new MyViewHolder();
                // Passing the parent with attachToRoot false applies its layout params without
                // adding the row; the list adds the returned view itself.
                view = _context.LayoutInflater.Inflate(_resourceTable, parent, false);
                holder.BeaconName = view.FindViewById<TextView>(Resource.Id.CallDetail_fromName);
                holder.Major = view.FindViewById<TextView>(Resource.Id.settings_version);
                holder.MajorValue = view.FindViewById<TextView>(Resource.Id.settings_versionValue);
                holder.Minor = view.FindViewById<TextView>(Resource.Id.setting_androidId);
                holder.MinorValue = view.FindViewById<TextView>(Resource.Id.setting_androidIdValue);
                holder.RSSI = view.FindViewById<TextView>(Resource.Id.settings_atributesTemplate);
                holder.RSSIValue = view.FindViewById<TextView>(Resource.Id.CallDetail_desk_atributes);
                holder.TX = view.FindViewById<TextView>(Resource.Id.selected_phone_caption);
                holder.TXValue = view.FindViewById<TextView>(Resource.Id.selected_phone_text);
                holder.ImgIco = view.FindViewById<ImageView>(Resource.Id.imageView1);
                holder.RSSIdbm = view.FindViewById<TextView>(Resource.Id.settings_atributesTemplateDbm);
                holder.TXdbm = view.FindViewById<TextView>(Resource.Id.selected_phone_captionDbm);
                view.Tag = holder;
            }
            // Each label is styled in its own ActionTryCatch call, so the labels are handled
            // independently of one another.
            TryCatchMethod.ActionTryCatch(() => {
                holder.Major?.SetTextColor(textSubTitleColor);
                holder.Major.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.BeaconName?.SetTextColor(textTitleColor);
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.MajorValue?.SetTextColor(textSubTitleColor);
                holder.MajorValue.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.Minor?.SetTextColor(textSubTitleColor);
                holder.Minor.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.MinorValue?.SetTextColor(textSubTitleColor);
                holder.MinorValue.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.RSSI?.SetTextColor(textSubTitleColor);
                holder.RSSI.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.RSSIValue?.SetTextColor(textSubTitleColor);
                holder.RSSIValue.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.TX?.SetTextColor(textSubTitleColor);
                holder.TX.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.TXValue?.SetTextColor(textSubTitleColor);
                holder.TXValue.Alpha = textAlpha;
            });

            TryCatchMethod.ActionTryCatch(() => {
                holder.TXdbm?.SetTextColor(textSubTitleColor);
                holder.TXdbm.Alpha = textAlpha;
            });
            TryCatchMethod.ActionTryCatch(() => {
                holder.RSSIdbm?.SetTextColor(textSubTitleColor);
                holder.RSSIdbm.Alpha = textAlpha;
            });

            // Values are right-aligned in fixed widths so the columns line up, e.g. Major 42
            // becomes "   42" and RSSI -70 becomes " -70".
            holder.MajorValue.Text = string.Format("{0,5}", item.Major);
            holder.MinorValue.Text = string.Format("{0,5}", item.Minor);
            holder.RSSIValue.Text = string.Format("{0,4}", item.RSSI);
            holder.TXValue.Text = string.Format("{0,4}", item.TX);
            // The shown name is looked up in MainController by the major and minor pair, not taken
            // from the item.
            holder.BeaconName.Text = MainController.Instance.GetBeaconName(item.Major, item.Minor);
            // The icon file name is the prefix plus the quality, e.g. Good gives
            // "ibeacon_good.png", which GetIcoId resolves to a resource id.
            var ico = "ibeacon_";
            switch (item.Quality)
            {
                case BeaconQuality.Excellent:
                    ico += "excellent.png";
                    break;
                case BeaconQuality.Good:
                    ico += "good.png";
                    break;
                case BeaconQuality.Fair:
                    ico += "fair.png";
                    break;
                case BeaconQuality.Weak:
                    ico += "weak.png";
                    break;
            }
            // A failed icon lookup is logged with its stack trace under the exceptions state, and
            // the row is still returned.
            try
            {
                if (!string.IsNullOrEmpty(ico))
                {
                    holder.ImgIco.SetImageResource(AndroidBase.DataImages.GetIcoId(ico));
                }
            }
            catch (System.Exception ex)
            {
                var exp = ex.StackTrace;
                EventManager.AddLog?.Invoke(exp, LogsState.exceptions);
                holder.ImgIco = null;
            }
            return view;
        }
        /// <summary>
        /// Holds one row's views; it derives from Java.Lang.Object because View.Tag stores a Java
        /// object.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public TextView TXdbm { get; set; }
            public TextView RSSIdbm { get; set; }
            public TextView TX { get; set; }
            public TextView RSSI { get; set; }
            public TextView TXValue { get; set; }
            public TextView RSSIValue { get; set; }
            public TextView BeaconName { get; set; }
            public TextView Major { get; set; }
            public TextView MajorValue { get; set; }
            public TextView Minor { get; set; }
            public TextView MinorValue { get; set; }
            public ImageView ImgIco { get; set; }
        }
    }
}
