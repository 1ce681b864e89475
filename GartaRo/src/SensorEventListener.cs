/*
 * Turns accelerometer readings into a display rotation of 0, 90, 180 or 270 and reports it through
 * OnDisplayRotation. Readings taken while the device lies flat, or that fall between the angle
 * bands, produce no callback.
 */
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Java.Lang;
using System;
using Math = System.Math;

namespace GartaRo
{
    public class SensorEventListener : Java.Lang.Object, ISensorEventListener
    {
        public Context Context;
        public Action<int> OnDisplayRotation;

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
           
        }

        public void OnSensorChanged(SensorEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (e.Sensor.Type != SensorType.Accelerometer)
                    return;

                // Length of the gravity vector, used below to scale each component to unit length
                // in place.
                var norm_Of_g = Math.Sqrt(e.Values[0] * e.Values[0] + e.Values[1] * e.Values[1] + e.Values[2] * e.Values[2]);

                // Normalize the accelerometer vector
                e.Values[0] = (float)(e.Values[0] / norm_Of_g);
                e.Values[1] = (float)(e.Values[1] / norm_Of_g);
                e.Values[2] = (float)(e.Values[2] / norm_Of_g);

                // z is the direction of gravity in the screen plane. Held upright, (0, 1, 0) gives
                // 90 and maps to 0, while (1, 0, 0) gives 0 and maps to 270.
                int z = (int)Math.Round(Java.Lang.Math.ToDegrees(Math.Atan2(e.Values[1], e.Values[0])));
                int xy = (int)Math.Round(-Java.Lang.Math.ToDegrees(Math.Atan2(e.Values[1], e.Values[2])));


                // Face up gives xy near 0 and face down gives xy near -180, and both are skipped.
                if (xy > -45 && xy < 45)
                {
                    return;
                }
                else if (xy > -235 && xy < -125)
                {
                    return;
                }
                else if (z >= -35 && z < 35)
                {
                    z = 270;
                }
                else if (z >= 55 && z < 125)
                {
                    z = 0;
                }
                else if(z >= 155 || z < 215 - 360)
                {
                    z = 90;
                }
                else if(z >= -125 && z < -65)
                {
                    z = 180;
                }
                else
                {
                    return;
                }
                OnDisplayRotation?.Invoke(z);

            });
        }
    }
}
