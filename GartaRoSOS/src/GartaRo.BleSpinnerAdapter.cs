/*
 * Feeds a spinner's drop-down with rows built from a private copy of the given strings, inflating
 * a new item layout for each row. A static helper invokes Spinner's non-public
 * onDetachedFromWindow through reflection and sends the stack trace of any failure to the event
 * log.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;
using Class = Java.Lang.Class;
using Object = Java.Lang.Object;

namespace GartaRo
{
    public class BleSpinnerAdapter : ArrayAdapter<string>
    {
        protected readonly Activity _context;
        /// <summary>
        /// Count and each row's text come from this copy, not from the base adapter's items, so
        /// changes made only through the base adapter will not show.
        /// </summary>
        protected readonly List<string> _objects = new List<string>();

        public BleSpinnerAdapter(Activity context, int idTable, string[] objects) : base(context, idTable, objects)
        {
            _context = context;
            _objects.Clear();
            _objects.AddRange(objects);
        }

        public override bool IsEnabled(int position) => true;

        public override int Count => _objects.Count;

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
            =>
            initView(position, convertView, parent);

        /// <summary>
        /// convertView is always replaced by a fresh inflation, so views are never recycled; the
        /// row's font is forced to normal style.
        /// </summary>
        private View initView(int position, View convertView, ViewGroup parent)
        {
            convertView = _context.LayoutInflater.Inflate(Resource.Layout.SpinnerItemTextView, parent, false);
            TextView nameView = convertView.FindViewById<TextView>(Resource.Id.spinnerTextItem);
            nameView.Text = _objects[position];
            nameView.SetTypeface(null, TypefaceStyle.Normal);
            return convertView;
        }

        public static void HideSpinnerDropDown(Spinner spinner)
        {
            try
            {
                // GetDeclaredMethod finds only methods declared on Spinner itself, and the lookup
                // is by name alone.
                Method mMethod = Class.FromType(typeof(Spinner)).GetDeclaredMethod("onDetachedFromWindow");
                mMethod.Accessible = true;
                mMethod.Invoke(spinner);
            }
            catch (System.Exception ex)
            {
                // Only the stack trace is logged, not the message, and nothing is logged when
                // AddLog has no handler.
                var s = ex.StackTrace;

                EventManager.AddLog?.Invoke(s, LogsState.Error);
            }
        }
    }
}
