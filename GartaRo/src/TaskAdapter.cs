/*
 * Binds a list of ChangeStatusType entries to rows of the status picker: each row shows the status
 * name, a color swatch taken from the job state, and an icon chosen by state. The row whose index
 * equals the static TaskStatus.SelectedPosition gets the selected background and title text color.
 * The dialog in TaskStatus moves the highlight by setting that field and calling
 * NotifyDataSetChanged. Rows are recycled through convertView and filled inside
 * TryCatchMethod.ActionTryCatch.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

using Java.Net;
using Android.Graphics;
using AndroidX.Core.Content;
using AndroidBase;
using PortSip;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Bluetooth;
using MelriLix;

namespace GartaRo
{
    public class TaskAdapter : ArrayAdapter<ChangeStatusType>
    {
        protected readonly Activity _context;
        /// <summary>
        /// Count and GetView read this list. It starts as the list given to the base constructor
        /// and is replaced by UpdateList.
        /// </summary>
        protected IList<ChangeStatusType> _items;
        public static Action UpdateTable;
        /// <summary>
        /// The base adapter gets subject_item as its layout, but GetView never uses the base view
        /// and inflates subject_item_row itself.
        /// </summary>
        public TaskAdapter(Activity context, IList<ChangeStatusType> items) : base(context, Resource.Layout.subject_item, items)
        {
            _context = context;
            _items = items;
        }
        /// <summary>
        /// Swaps the list that GetView and Count read; the base ArrayAdapter keeps the list passed to
        /// its constructor, so its GetItem does not follow this call.
        /// </summary>
        public void UpdateList(IList<ChangeStatusType> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }
        /// <summary>
        /// A null list yields zero rows instead of throwing.
        /// </summary>
        public override int Count => _items?.Count ?? 0;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Only a new row is inflated. A recycled convertView keeps its old views, so each
            // field below is set again for every position.
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.subject_item_row, parent, false);
            }
            TryCatchMethod.ActionTryCatch(() =>
            {

                var night = MainController.Instance.NightMode;
                var item = _items[position];
                var layout1 = convertView;


                var statusName = layout1.FindViewById<TextView>(Resource.Id.statusName);
                var statusColor = layout1.FindViewById<ImageView>(Resource.Id.statusColor);
                var buttonImg = layout1.FindViewById<ImageView>(Resource.Id.button_img);

                // SelectedPosition is -1 when nothing is picked, so then no row matches.
                layout1.SetBackgroundColor(TaskStatus.SelectedPosition == position ? ColorInfo.SelectedItem : Color.Transparent);


                var colorid = night ? Resource.Color.dimmed : Resource.Color.dimmed;

                var colornew = AndroidX.Core.Content.ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, colorid);
                var dimmed = new Android.Graphics.Color(colornew);

                var txtColor = night ? ColorInfo.TextSelectedNight : Color.Black;
                var titleColor = night ? ColorInfo.TitleText : Color.Black;
                // The selected row uses the title color (TitleText at night, black by day); other
                // rows use TextSelectedNight at night and black by day.
                statusName?.SetTextColor(TaskStatus.SelectedPosition == position ? titleColor : txtColor);
                // The state maps to a hex color string, which DataImages.SetBg applies to the
                // swatch's background drawable.
                string colorHexString = TaskBoxControllerBase.GetColorByStateString(item.State);
                DataImages.SetBg(colorHexString, statusColor.Background);
                // OnSite and HydroExcavationCall share the check icon, JobLinking and JobComplete
                // share the link icon, and IncompleteJob and UpdatedToNeoLink share the refresh
                // icon.
                switch (item.State)
                {
                    case JobStateType.OnSite:
                    case JobStateType.HydroExcavationCall:
                        buttonImg.SetImageResource(Resource.Drawable.check_circle);
                        break;
                    case JobStateType.EnrouteToMaintenance:
                        buttonImg.SetImageResource(Resource.Drawable.build);
                        break;
                    case JobStateType.EnrouteToSchool:
                        buttonImg.SetImageResource(Resource.Drawable.school);
                        break;
                    case JobStateType.EnrouteToBreak:
                        buttonImg.SetImageResource(Resource.Drawable.lunch_dining);
                        break;
                    case JobStateType.JobLinking:
                    case JobStateType.JobComplete:
                        buttonImg.SetImageResource(Resource.Drawable.link);
                        break;
                    case JobStateType.IncompleteJob:
                    case JobStateType.UpdatedToNeoLink:
                        buttonImg.SetImageResource(Resource.Drawable.refresh);
                        break;
                }
                statusName.Text = item.StatusName;
                // The typeface is set on every bind, so a recycled row always ends up in the
                // normal style.
                statusName.SetTypeface(null, TypefaceStyle.Normal);

            }
            );

            return convertView;
        }
    }
}
