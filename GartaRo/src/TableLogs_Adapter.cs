/*
 * Binds each LogsType entry to a row inflated from the given layout, filling a date and a message
 * TextView and coloring the message by the entry's state. Rows are reused through a view holder
 * kept in the view's Tag, so FindViewById runs only when a new row is inflated. No row can be
 * selected.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;


namespace GartaRo
{
    public class TableLogs_Adapter : ArrayAdapter<LogsType>
    {
        protected readonly Activity _context;
        protected readonly int _resourceTable;
        
        public TableLogs_Adapter(Activity context, int idTable, IList<LogsType> objects) : base(context, idTable, objects)
        {
            this._resourceTable = idTable;
            this._context = context;
        }

        /// <summary>
        /// Returning false for every position makes each row non-clickable and non-selectable.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Android.Widget.LinearLayout.LayoutParams tableRowParams = new
            Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
            ViewGroup.LayoutParams.MatchParent);

            MyViewHolder holder = null;

            View view = convertView;
            LogsType item = base.GetItem(position);
            LogsState state = item.State;

            // A recycled view whose Tag is not a MyViewHolder leaves holder null, so a fresh row
            // gets inflated.
            if (view != null) holder = view.Tag as MyViewHolder;

            if (holder == null)
            {
                holder = new MyViewHolder();

                // Passing false for attachToRoot lets the list attach the row itself, while the
                // parent's layout parameters still apply.
                view = this._context.LayoutInflater.Inflate(_resourceTable, parent, false);

                holder.ElementDate = view.FindViewById<TextView>(Resource.Id.logsDate);
                holder.ElementMessage = view.FindViewById<TextView>(Resource.Id.logsMessage);

                view.Tag = holder;
            }

            holder.ElementDate.Text = item.Date;
            
            holder.ElementMessage.Text = item.Message;

            // Each listed state maps to a fixed message color; for example, LogsState.Call draws
            // the message blue. Any other state leaves the color unchanged.
            switch (state)
            {
                case LogsState.Null: holder.ElementMessage.SetTextColor(Color.Red); break;
                case LogsState.Empty: holder.ElementMessage.SetTextColor(Color.Green); break;
                case LogsState.Call: holder.ElementMessage.SetTextColor(Color.Blue); break;
                case LogsState.Server: holder.ElementMessage.SetTextColor(Color.Purple); break;
                case LogsState.Text: holder.ElementMessage.SetTextColor(Color.Orange); break;
                default: break;
            }

            return view;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public TextView ElementDate { get; set; }
            public TextView ElementMessage { get; set; }
        }
    }
}
