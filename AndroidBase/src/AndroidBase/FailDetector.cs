/*
 * Collects device sensor readings through Xamarin.Essentials and feeds them into the detection
 * logic of DataAccelirationBase. The constructor subscribes to the sensor events once.
 * Accelerometer samples go to AddListValue, the compass heading goes to CompasCurrentValue, and
 * shakes go to ShakeEvent. StartDetect starts a repeating 400 ms timer that calls Reckon, and
 * StopTimer stops and clears it. Alarms are forwarded to EventManager.PlayFail on the main thread.
 * Readings only arrive while a sensor is started, which ToggleAccelerometer and ToggleCompass
 * control.
 */
using Android.Content;
using AndroidBase;
using System;
using System.Timers;
using MelriLix;
using Xamarin.Essentials;

namespace AndroidBase
{
    public class FailDetector : DataAccelirationBase
    {
        /// <summary>
        /// Static, so every FailDetector instance shares this one reference; StopTimer sets it back
        /// to null.
        /// </summary>
        private static System.Timers.Timer Tick;

        SensorSpeed speed = SensorSpeed.UI;

        public override void StartDetect()
        {
            base.StartDetect();

            // AutoReset makes Reckon run every 400 ms until StopTimer, on a thread-pool thread
            // rather than the UI thread.
            Tick = new System.Timers.Timer(400);
            Tick.AutoReset = true;
            Tick.Elapsed += (sender, e) => {
                Reckon();
            };
            Tick.Start();
        }

        public override void ConsoleValue(string value)
        {
            Console.WriteLine(value);
        }

        protected override void StopTimer()
        {
            base.StopTimer();

            if (Tick != null)
            {
                Tick.Stop();
                Tick = null;
            }
        }

        protected override void Alarm(AlarmEventType alarm)
        {
            base.Alarm(alarm);
            // Marshals PlayFail listeners onto the main thread, whatever thread Alarm was called
            // from.
            MainThread.Work(() => {
                EventManager.PlayFail?.Invoke(alarm);
            });            
        }

        public FailDetector()
        {
            Gyroscope.ReadingChanged += Gyroscope_ReadingChanged;
            Magnetometer.ReadingChanged += Magnetometer_ReadingChanged;
            Accelerometer.ReadingChanged += Accelerometer_ReadingChanged;
            Accelerometer.ShakeDetected += Accelerometer_ShakeDetected;
            Compass.ReadingChanged += Compass_ReadingChanged;
            OrientationSensor.ReadingChanged += Orientation_ReadingChanged;
        }

        void Accelerometer_ShakeDetected(object sender, EventArgs e)
        {
            Console.WriteLine("Accelerometer_ShakeDetected");
            ShakeEvent();
        }

        void Accelerometer_ReadingChanged(object sender, AccelerometerChangedEventArgs e)
        {
            var data = e.Reading;
            AddListValue(new VectorValues { X = data.Acceleration.X, Y = data.Acceleration.Y, Z = data.Acceleration.Z });
        }

        void Orientation_ReadingChanged(object sender, OrientationSensorChangedEventArgs e)
        {
            
        }

        void Compass_ReadingChanged(object sender, CompassChangedEventArgs e)
        {
            CompasCurrentValue = e.Reading.HeadingMagneticNorth;
        }

        void Gyroscope_ReadingChanged(object sender, GyroscopeChangedEventArgs e)
        {
            
        }

        void Magnetometer_ReadingChanged(object sender, MagnetometerChangedEventArgs e)
        {
            
        }

        ///Датчик угла наклона
        public void ToggleAccelerometer(bool state)
        {
            // Stopping first lets a true call restart the sensor at `speed`, while a false call
            // only stops it. Devices without the sensor raise FeatureNotSupportedException; that
            // and any other error are swallowed, so toggling never throws.
            try
            {
                if (Accelerometer.IsMonitoring)
                    Accelerometer.Stop();

                if (state)
                    Accelerometer.Start(speed);

            }
            catch (FeatureNotSupportedException)
            {

            }
            catch (Exception)
            {

            }
        }
        //Компас
        public void ToggleCompass(bool state)
        {
            try
            {
                // Same stop-then-optionally-start pattern as the accelerometer, with all
                // exceptions ignored.
                if (Compass.IsMonitoring)
                    Compass.Stop();

                if (state)
                    Compass.Start(speed);
            }
            catch (FeatureNotSupportedException)
            {

            }
            catch (Exception)
            {

            }
        }
    }
}
