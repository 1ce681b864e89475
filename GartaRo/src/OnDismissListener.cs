/*
 * Reacts to any dialog dismissal by raising PTTHardButtonEvent with false and PTTModeType.Alarm,
 * if a handler is attached.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace GartaRo
{
    public class OnDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
    {
        public void OnDismiss(IDialogInterface dialog)
        {
            EventManager.PTTHardButtonEvent?.Invoke(false, PTTModeType.Alarm);
        }
    }
}
