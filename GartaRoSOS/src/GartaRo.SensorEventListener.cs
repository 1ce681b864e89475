/*
 * Converts accelerometer readings into one of four display rotations (270, 0, 90 or 180) and
 * passes it to OnDisplayRotation. Each reading is scaled to unit length and two angles are taken
 * with Atan2. The second angle, from y and z, filters out tilts near flat. The first angle, from x
 * and y, is snapped to a rotation or dropped.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.Runtime;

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
            TryCatchMethod.ActionTryCatch(
                    () =>
                    {
                        if (e.Sensor.Type != SensorType.Accelerometer)
                            return;
                        // The normalized values overwrite the event's own Values array.
                        double norm_Of_g = Math.Sqrt(e.Values[0] * e.Values[0] + e.Values[1] * e.Values[1] +
                                                     e.Values[2] * e.Values[2]);
                        e.Values[0] = (float)(e.Values[0] / norm_Of_g);
                        e.Values[1] = (float)(e.Values[1] / norm_Of_g);
                        e.Values[2] = (float)(e.Values[2] / norm_Of_g);

                        // For example, x=0 and y=1 gives Atan2(1,0)=90 degrees, which falls in
                        // 55..125 and becomes rotation 0.
                        int rotation =
                            (int)Math.Round(Java.Lang.Math.ToDegrees(Math.Atan2(e.Values[1], e.Values[0])));
                        // For example, a device lying face up has y=0 and z=1, so rotationB is 0
                        // and the first check drops the reading.
                        int rotationB =
                            -(int)Math.Round(Java.Lang.Math.ToDegrees(Math.Atan2(e.Values[1], e.Values[2])));

                        if (rotationB > -45 && rotationB < 45)
                            return;
                        if (rotationB > -235 && rotationB < -125)
                            return;

                        // Angles between the bands, such as 35..55 or -65..-35, return without a
                        // callback and act as dead zones. Atan2 never exceeds 180, so the 155..215
                        // band in practice covers only 155..180.
                        if (rotation>=-35 && rotation < 35)
                        {
                            rotation = 270;
                        }
                        else if (rotation >= 55 && rotation < 125)
                        {
                            rotation = 0;
                        }
                        else if (rotation >= 155 && rotation < 215)
                        {
                            rotation = 90;
                        }
                        else if (rotation >= -125 && rotation < -65)
                        {
                            rotation = 180;
                        }
                        else
                            return;

                        OnDisplayRotation?.Invoke(rotation);
                    });
        }
    }
}
