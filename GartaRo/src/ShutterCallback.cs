/*
 * Passes the legacy Camera shutter moment to the parameterless Shutter delegate.
 */
using Android.Hardware;
using Java.Lang;
using System;

namespace GartaRo
{
    [Obsolete]
    public class ShutterCallback : Java.Lang.Object, Camera.IShutterCallback
    {
        public Action Shutter;

        public void OnShutter()
        {
            Shutter?.Invoke();
        }
    }
}
