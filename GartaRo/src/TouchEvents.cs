/*
 * Wraps C# delegates as Android listener objects, so a lambda can handle a checkbox toggle or a
 * view click; a null Act does nothing.
 */
using Android.Widget;
using System;

namespace GartaRo
{

	public class CheckBoxClick : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
	{
		public Action<bool> Act;
		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
			Act?.Invoke(isChecked);
		}
	}

	public class ClickEvent : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
		public Action Act;
		public void OnClick(Android.Views.View v)
		{
			Act?.Invoke();
		}
	}
}
