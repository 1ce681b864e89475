/*
 * Binds a list of job records to the rows of a list view, one row per JobAdapterType.
 * JobAdapterType is a plain data holder filled elsewhere. TableJob_Adapter inflates the row layout
 * only when no reusable view is offered, and caches the child views it finds in a private holder
 * stored on the view's Tag. Each GetView call first restyles the row for MainController's current
 * night mode, then fills it from the item: texts, bold weight for new items, a job icon, a state
 * background, an optional deadline icon and a formatted date.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace GartaRo
{

    /// <summary>
    /// Flat record read by GetView. New selects bold text, Deadline shows the deadline icon,
    /// Expired picks which of its two images is shown, and TextDate is formatted through
    /// MainController.
    /// </summary>
    public class JobAdapterType
    {
        public string TextId;
        public string TextStatus;
        public string TextMessage;
        public string ImgJob;
        public string StateBg;
        public DateTime TextDate;
        public bool New;
        public bool Expired;
        public bool Deadline;
    }

    public class TableJob_Adapter : ArrayAdapter<JobAdapterType>
    {
        protected Activity _context;
        /// <summary>
        /// Layout resource id inflated for each new row; the same id is also handed to the base
        /// ArrayAdapter.
        /// </summary>
        protected int _resourceTable;

        /// <summary>
        /// Keeps the looked-up child views of one inflated row so a reused row skips the
        /// FindViewById calls; it derives from Java.Lang.Object because View.Tag stores only Java
        /// objects.
        /// </summary>
        private class MyViewHolder:  Java.Lang.Object
        {
            public TextView TaskId { get; set; }

            public TextView TextStatus { get; set; }

            public TextView TextMessage { get; set; }

            public ImageView ImgJob  { get; set; }

            public ImageView StateBgJob { get; set; }

            public ImageView IconPriority { get; set; }

            public ImageView IconDeadline { get; set; }

            public TextView TextDate { get; set; }
        }


        public TableJob_Adapter(Activity context, int idTable, IList<JobAdapterType> objects)
            : base(context, idTable, objects)
        {
            _resourceTable = idTable;
            _context = context;
		}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The holder stays null when there is no view to reuse or its Tag is not this holder
            // type, and that forces a fresh inflation below.
            MyViewHolder holder = null;

            var item = GetItem(position);

            if (convertView != null)
                holder = convertView.Tag as MyViewHolder;

            var nightMode = MainController.Instance.NightMode;

            // In night mode the id is white and the other texts use the night text colour at full
            // opacity; by day all texts are black and the secondary ones are drawn at 0.8 alpha.
            var colorId = nightMode ? Color.White : Color.Black;
            var colorText = nightMode ? ColorInfo.TextSelectedNight : Color.Black;
            var colorUnSelect = nightMode ? 1f : 0.8f;

            // If there is no viewholder, instantiate new.
            if (holder == null)
            {
                holder = new MyViewHolder();
                // Passing the parent with attachToRoot false gives the row the parent's layout
                // parameters without adding it, because the list view adds the returned view
                // itself.
                convertView = _context.LayoutInflater.Inflate(_resourceTable, parent, false);

                holder.TaskId = convertView.FindViewById<TextView>(Resource.Id.TaskId);
                holder.TextStatus = convertView.FindViewById<TextView>(Resource.Id.TextStatus);
                holder.TextMessage = convertView.FindViewById<TextView>(Resource.Id.TextMessage);

                holder.IconPriority = convertView.FindViewById<ImageView>(Resource.Id.priorityImage);
                holder.IconDeadline = convertView.FindViewById<ImageView>(Resource.Id.deadlineImage);
                // The priority icon is hidden only here, when the row is created; GetView never
                // changes it afterwards, so it stays hidden on reused rows as well.
                holder.IconPriority.Visibility = ViewStates.Gone;

                holder.ImgJob = convertView.FindViewById<ImageView>(Resource.Id.ImgJob);
                holder.StateBgJob = convertView.FindViewById<ImageView>(Resource.Id.StateBgJob);

                holder.TextDate = convertView.FindViewById<TextView>(Resource.Id.TextDate);

                // Cache the viewholder as a tag.
                convertView.Tag = holder;

            }
            // Colours, alpha and typeface are set on every call rather than only at creation,
            // because a reused row still carries the styling of the item it showed before.
            holder.TaskId.SetTextColor(colorId);
            holder.TextStatus.SetTextColor(colorText);
            holder.TextMessage.SetTextColor(colorText);
            holder.TextDate.SetTextColor(colorText);

            holder.TextStatus.Alpha = colorUnSelect;
            holder.TextMessage.Alpha = colorUnSelect;
            holder.TextDate.Alpha = colorUnSelect;

            holder.TaskId.Text = item.TextId;
            holder.TextStatus.Text = item.TextStatus;
            holder.TextMessage.Text =  item.TextMessage;

            // Both branches set the typeface so that a reused row that was bold for a new item
            // goes back to normal weight.
            if (item.New) {
                holder.TaskId.SetTypeface(null, TypefaceStyle.Bold);
                holder.TextMessage.SetTypeface(null, TypefaceStyle.Bold);
                holder.TextStatus.SetTypeface(null, TypefaceStyle.Bold);
            }
            else
            {
                holder.TaskId.SetTypeface(null, TypefaceStyle.Normal);
                holder.TextMessage.SetTypeface(null, TypefaceStyle.Normal);
                holder.TextStatus.SetTypeface(null, TypefaceStyle.Normal);
            }

            // Any exception from the icon lookup or from setting the image is swallowed, so the
            // rest of the row is still filled; the image view then keeps what it showed before.
            try {
                holder.ImgJob.SetImageResource(AndroidBase.DataImages.GetIcoId(item.ImgJob));
            }
            catch {

            }

            // SetBg receives the existing background drawable of the state view, and any exception
            // it throws is swallowed in the same way.
            try {
                AndroidBase.DataImages.SetBg(item.StateBg, holder.StateBgJob.Background);
            }
            catch {

            }

            // The deadline icon is shown only for items with a deadline; Expired picks the expired
            // image, otherwise the plain deadline image is used.
            if (item.Deadline) {
                holder.IconDeadline.Visibility = ViewStates.Visible;
                holder.IconDeadline.SetImageResource(item.Expired ? Resource.Drawable.ic_deadline_expired : Resource.Drawable.ic_deadline);
            }
            else {
                holder.IconDeadline.Visibility = ViewStates.Gone;
            }

            holder.TextDate.Text = MainController.Instance.GetDateTime(item.TextDate);
            

            return convertView;
        }
    }
}
