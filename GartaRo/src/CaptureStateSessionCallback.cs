/*
 * Passes capture session results to delegates: a configured session, a failed configuration or a
 * closed session. When a delegate is unset, its event does nothing.
 */
using Android.Hardware.Camera2;
using System;

namespace GartaRo
{
    public class CaptureStateSessionCallback : CameraCaptureSession.StateCallback
    {
        public Action<CameraCaptureSession> Failed;
        public Action<CameraCaptureSession> Configured;
        public Action<CameraCaptureSession> Closed;
        public override void OnConfigured(CameraCaptureSession session)
        {
            Configured?.Invoke(session);
        }

        public override void OnConfigureFailed(CameraCaptureSession session)
        {
            Failed?.Invoke(session);
        }

        public override void OnClosed(CameraCaptureSession session)
        {
            Closed?.Invoke(session);
        }
    }
}
