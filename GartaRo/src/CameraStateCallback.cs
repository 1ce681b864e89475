/*
 * Adapts Camera2 device state callbacks to assignable delegates, so callers can handle open,
 * close, disconnect and error events without writing a subclass. Each override passes its
 * arguments to the matching delegate and does nothing when that delegate is unset.
 */
using Android.Hardware.Camera2;
using Android.Runtime;
using System;

namespace GartaRo
{
    public class CameraStateCallback : CameraDevice.StateCallback
    {
        public Action<CameraDevice> Opened;
        public Action<CameraDevice> Closed;
        public Action<CameraDevice> Disconnected;
        public Action<CameraDevice, CameraError> Error;
        public override void OnOpened(CameraDevice camera)
        {
            Opened?.Invoke(camera);
        }
        public override void OnDisconnected(CameraDevice camera)
        {
            Disconnected?.Invoke(camera);
        }
        public override void OnError(CameraDevice camera, [GeneratedEnum] CameraError error)
        {
            Error?.Invoke(camera, error);
        }

        public override void OnClosed(CameraDevice camera)
        {
            // The base handling runs before the Closed delegate.
            base.OnClosed(camera);
            Closed?.Invoke(camera);
        }

    }

}
