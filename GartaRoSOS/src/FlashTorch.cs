/*
 * Switches the device flashlight on and off, using the legacy Camera API below Android M and
 * Camera2 torch mode from M onward. A cached FlashAvailable check gates both TurnOn and TurnOff.
 * Before Lollipop that check asks the package manager; from Lollipop on it reads the first
 * camera's characteristics. Camera handles are created lazily on first use and then kept. Any
 * exception is caught and its stack trace is sent to EventManager.AddLog as an error.
 */
using System;
using Android.App;
using Android.Hardware;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Views;
using GartaRo;

namespace GartaRo
{
   public class FlashTorch
   {
      /// <summary>
      /// Opened on first access through Camera_1, so TurnOn and TurnOff both change parameters on
      /// the same open camera.
      /// </summary>
      private Android.Hardware.Camera _camera = null;
      private CameraManager _camMgr = null;
      /// <summary>
      /// Null means not yet checked; once set, the result is reused for the object's lifetime.
      /// </summary>
      private bool? _flashAvailable = null;

      private Android.Hardware.Camera Camera_1
      {
         get
         {
            if (_camera == null)
            {
               _camera = Android.Hardware.Camera.Open();
            }

            return _camera;
         }
      }

      private Android.Hardware.Camera2.CameraManager Camera_2
      {
         get
         {
            if (_camMgr == null)
            {
               _camMgr = (CameraManager)Application.Context.GetSystemService(Android.Content.Context.CameraService);
            }

            return _camMgr;
         }
      }

      public bool FlashAvailable
      {
         get
         {
            if (!_flashAvailable.HasValue)
            {
               // From Lollipop on, availability comes from Camera2, so on API levels 21 and 22 the
               // check uses Camera2 while switching still uses the legacy API.
               if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
               {
                  _flashAvailable = NavigationUi.Instance.CurrentContext.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureCameraFlash);
               }
               else
               {
                  string[] cameraIds = Camera_2.GetCameraIdList();
                  // With no camera IDs listed, false is cached instead of indexing an empty array.
                  if(cameraIds != null && cameraIds.Length > 0)
                  {
                     CameraCharacteristics cameraCharacteristics = Camera_2.GetCameraCharacteristics(cameraIds[0]);
                     // Only the first listed camera is checked, which is the same ID that TurnOn
                     // and TurnOff switch.
                     _flashAvailable = (bool)cameraCharacteristics.Get(CameraCharacteristics.FlashInfoAvailable);
                  }
                  else
                  {
                     _flashAvailable = false;
                  }
               }
            }
            return _flashAvailable.Value;
         }
      }

      public void TurnOff()
      {
         try
         {
            if (FlashAvailable)
            {
               if (Build.VERSION.SdkInt < BuildVersionCodes.M)
               {
                  // Turn off Old flash
                  Android.Hardware.Camera.Parameters cameraParameter = Camera_1.GetParameters();
                  cameraParameter.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOff;
                  Camera_1.SetParameters(cameraParameter);
                  // Stops the preview that TurnOn started for the torch mode.
                  Camera_1.StopPreview();
               }
               else
               {
                  // Turn off new Flash
                  Camera_2.SetTorchMode(Camera_2.GetCameraIdList()[0], false);
               }
            }
         }
         catch (Exception ex)
         {
            // Only the stack trace is logged, not the message; if AddLog is null, nothing is
            // logged.
            string log = ex.StackTrace;
            EventManager.AddLog?.Invoke(log, LogsState.Error);
         }
      }

      public void TurnOn()
      {
         try
         {
            if (FlashAvailable)
            {
               if (Build.VERSION.SdkInt < BuildVersionCodes.M)
               {
                  // Turn Old Flash on
                  Android.Hardware.Camera.Parameters cameraParameter = Camera_1.GetParameters();
                  cameraParameter.FlashMode = Android.Hardware.Camera.Parameters.FlashModeTorch;
                  Camera_1.SetParameters(cameraParameter);
                  // On the legacy API, starting the preview applies the torch flash mode set just
                  // above.
                  Camera_1.StartPreview();
               }
               else
               {
                  // Turn on New Flash
                  string cameraId = Camera_2.GetCameraIdList()[0];
                  Camera_2.SetTorchMode(cameraId, true);
               }
            }
         }
         catch (Exception ex)
         { 
            string log = ex.StackTrace;
            EventManager.AddLog?.Invoke(log, LogsState.Error);
         }
      }
   }
}
