/*
 * Spinner adapter whose drop-down rows are inflated from item_spinner, with text colour picked
 * from the app's night-mode flag. It keeps its own copy of the labels, and Count and the row text
 * read from that copy. A static helper closes an open spinner drop-down through Java reflection
 * and logs any failure.
 */
using System.Collections.Generic;
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;

namespace GartaRo
{
	public class BleSpinnerAdapter : ArrayAdapter<string>
	{
		protected readonly Activity _context;
		/// <summary>
		/// Copy of the labels, separate from the array handed to the base adapter; Count and the
		/// drop-down rows read from this list only.
		/// </summary>
		protected readonly List<string> _objects = new List<string> ();

		public BleSpinnerAdapter (Activity context, int idTable, string[] objects) : base (context, idTable, objects)
        {
			_context = context;
			_objects.Clear ();
			_objects.AddRange (objects);
		}

		public override bool IsEnabled (int position)
		{
			return true;
		}

		public override int Count => _objects.Count;

		/// <summary>
		/// Only drop-down rows are built here; the closed spinner still uses the base GetView.
		/// </summary>
		public override View GetDropDownView (int position, View convertView, ViewGroup parent)
        {
			return initView (position, convertView, parent);
		}

		View initView (int position, View convertView, ViewGroup parent)
		{
			var nightMode = MainController.Instance.NightMode;
			LayoutInflater layoutInflater = _context.LayoutInflater;
			// A fresh row is inflated on every call, so any recycled convertView passed in is
			// dropped.
			convertView = layoutInflater.Inflate(Resource.Layout.item_spinner, parent, false);
			var txtTitle = convertView.FindViewById<TextView> (Resource.Id.txt_Name);
			// Night mode picks colorOnPanel, otherwise colorOnPrimary; ContextCompat resolves the
			// colour resource for the current theme.
			Color color = new Color(ContextCompat.GetColor(_context, nightMode ? Resource.Color.colorOnPanel : Resource.Color.colorOnPrimary));
			txtTitle.SetTextColor (color);
			txtTitle.Text = _objects[position];
			txtTitle.SetTypeface (null, TypefaceStyle.Normal);
			return convertView;
		}

		public static void HideSpinnerDropDown (Spinner spinner)
		{
			try
			{
				// Looks up onDetachedFromWindow as declared on Spinner itself, with no parameters;
				// it is not public, so Accessible must be set before Invoke.
				var method = Class.FromType(typeof(Spinner)).GetDeclaredMethod("onDetachedFromWindow", System.Array.Empty<Class>());
				method.Accessible = true;
				method.Invoke(spinner, System.Array.Empty<Java.Lang.Object>());
			}
			catch (System.Exception ex)
			{
				string log = ex.StackTrace;
				EventManager.AddLog?.Invoke(log, LogsState.Error);
			}
		}
	}
}
