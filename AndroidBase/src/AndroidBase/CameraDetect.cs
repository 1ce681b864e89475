/*
 * Reports whether the device has a usable camera. It first requires the camera system feature. It
 * then counts camera ids through the Camera2 CameraManager on API 21 and later, or through the
 * legacy Camera class on older releases. Any exception along the way, including a refused camera
 * access, yields false.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Media;
using System.Timers;
using AndroidRectF = Android.Graphics.RectF;
using AlertView = Android.App.AlertDialog;

namespace AndroidBase
{
    public class CameraDetect
    {
        #region Public Method
        /// <summary>
        /// Returns true only when the feature flag is present and one or more cameras are listed; a
        /// null id list counts as no cameras.
        /// </summary>
        public static bool CheckCameraHardware(Context context)
        {
            try
            {
                if (context.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    try
                    {
                        // device has a camera
                        if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                        {
                            // The Camera2 service is only queried on API 21 and later, where it
                            // exists.
                            CameraManager cameraManager = (CameraManager)context.GetSystemService(Context.CameraService);
                            string[] cameraIds = cameraManager.GetCameraIdList();

                            if (cameraIds != null && cameraIds.Length > 0)
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            // The legacy Camera API path for releases before API 21, which have no
                            // Camera2 service.
                            return Android.Hardware.Camera.NumberOfCameras > 0;
                        }
                    }
                    catch (CameraAccessException)
                    {
                        // exception if camera exist but camera not allowed
                    }
                }
            }
            catch { }
            // Reached when the feature is absent or when either catch swallowed an exception.
            return false;

        }

        #endregion
    }
}
