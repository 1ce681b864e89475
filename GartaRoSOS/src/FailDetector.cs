/*
 * Feeds device motion sensors into the detection logic of DataAccelirationBase and runs that logic
 * on a timer. The constructor subscribes handlers on Xamarin.Essentials sensors, but readings
 * arrive only after the matching Toggle method starts a sensor. Accelerometer samples go to
 * AddListValue, compass headings to CompasCurrentValue, and shakes to ShakeEvent. StartDetect
 * creates a static 400 ms auto-resetting timer that calls Reckon on each tick, and StopTimer stops
 * and drops it. Alarm forwards raised alarms to EventManager.PlayFail on the main thread.
 */
using System;
using Android.OS;
using AndroidBase;
using Xamarin.Essentials;
using Console = System.Console;
using Environment = System.Environment;
using Timer = System.Timers.Timer;

namespace GartaRo
{
    public class FailDetector : DataAccelirationBase
    {
        #region READ SENSORS

        /// <summary>
        /// Sampling rate used by every Toggle method except ToggleOrientation, which passes
        /// SensorSpeed.UI directly.
        /// </summary>
        SensorSpeed speed = SensorSpeed.UI;

        public FailDetector() : base()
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
            System.Console.WriteLine("Accelerometer_ShakeDetected");
            ShakeEvent();
        }

        void Accelerometer_ReadingChanged(object sender, AccelerometerChangedEventArgs e)
        {
            var data = e.Reading;
            // Each accelerometer reading becomes one VectorValues sample in the base class's list,
            // which Reckon works from.
            AddListValue(new VectorValues()
            {
                X = data.Acceleration.X,
                Y = data.Acceleration.Y,
                Z = data.Acceleration.Z
            });
        }

        void Orientation_ReadingChanged(object sender, OrientationSensorChangedEventArgs e)
        {
            var data = e.Reading;
        }

        void Compass_ReadingChanged(object sender, CompassChangedEventArgs e)
        {
            var data = e.Reading;
            CompasCurrentValue = data.HeadingMagneticNorth;

            return;
        }


        void Gyroscope_ReadingChanged(object sender, GyroscopeChangedEventArgs e)
        {
            var data = e.Reading;

            return;
        }

        void Magnetometer_ReadingChanged(object sender, MagnetometerChangedEventArgs e)
        {
            var data = e.Reading;

            return;
        }

        /// <summary>
        /// A running sensor is stopped first, so Start is never called while it is already
        /// monitoring; state false simply leaves it stopped. Any exception, such as one from a
        /// device without the sensor, is swallowed. The other Toggle methods follow the same
        /// pattern.
        /// </summary>
        public void ToggleAccelerometer(bool state)
        {
            try
            {
                if (Accelerometer.IsMonitoring)
                {
                    Accelerometer.Stop();
                }

                if (state)
                {
                    Accelerometer.Start(speed);

                }

            }
            catch
            {

            }
        }
        public void ToggleMagnetometer(bool state)
        {
            try
            {
                if (Magnetometer.IsMonitoring)
                {
                    Magnetometer.Stop();
                }

                if (state)
                {
                    Magnetometer.Start(speed);
                }

            }
            catch
            {

            }
        }
        public void ToggleOrientation(bool state)
        {
            try
            {
                if (OrientationSensor.IsMonitoring)
                {
                    OrientationSensor.Stop();
                }

                if (state)
                {
                    OrientationSensor.Start(SensorSpeed.UI);
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
        public void ToggleCompass(bool state)
        {
            try
            {
                if (Compass.IsMonitoring)
                {
                    Compass.Stop();
                }

                if (state)
                {
                    Compass.Start(speed);
                }

            }
            catch
            {

            }
        }
        public void ToggleGyroscope(bool state)
        {
            try
            {
                if (Gyroscope.IsMonitoring)
                {
                    Gyroscope.Stop();
                }

                if (state)
                {
                    Gyroscope.Start(speed);

                }

            }
            catch
            {

            }
        }

        #endregion

        #region TICK AND TMR

        private static Timer Tick;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Reckon runs off the UI
        /// thread every 400 ms; Alarm below switches to the main thread before playing.
        /// </summary>
        public override void StartDetect()
        {
            base.StartDetect();

            Tick = new Timer(400);
            Tick.AutoReset = true;
            Tick.Elapsed += (sender, e) =>
                {
                    Reckon();
                };
            Tick.Start();

        }

        /// <summary>
        /// Read from the settings switch on each access, so a change takes effect without
        /// restarting detection.
        /// </summary>
        protected override bool AutoCloseMandownState => MainController.Instance.Settings.ValueSetting(
                    SwitchElemetnName.Switch_AutoCloseAlarm_MandownSecurity);

        public override void ConsoleValue(string value)
        {
            Console.WriteLine(value);
        }

        /// <summary>
        /// Base cleanup runs first; the null check lets StopTimer be called before StartDetect has
        /// run or after an earlier stop.
        /// </summary>
        protected override void StopTimer()
        {
            base.StopTimer();

            if (Tick != null)
            {
                Tick.Stop();

                Tick = null;
            }

        }

        /// <summary>
        /// Base handling runs first on the calling thread. The alarm type is then passed to the
        /// PlayFail hook on the main thread; with no subscriber nothing plays.
        /// </summary>
        protected override void Alarm(AlarmEventType alarm)
        {
            base.Alarm(alarm);

            AndroidBase.MainThread.Work(() =>
            {
                EventManager.PlayFail?.Invoke(alarm);
            });
        }

        #endregion
    }
}
