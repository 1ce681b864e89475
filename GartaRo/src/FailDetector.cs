/*
 * Feeds device sensor readings into the detection logic inherited from DataAccelirationBase and
 * drives that logic with a timer. Accelerometer samples become VectorValues, compass headings
 * update CompasCurrentValue, and shake events go to ShakeEvent. The handlers are attached in the
 * constructor, but readings only arrive after the matching Toggle method starts a sensor.
 * StartDetect starts a repeating timer that calls Reckon. StopTimer tears that timer down. Alarms
 * are passed to the base class, then played on the main thread.
 */
using AndroidBase;
using System;
using Xamarin.Essentials;
using MainThread = AndroidBase.MainThread;

namespace GartaRo
{
    public class FailDetector : DataAccelirationBase
    {
        private SensorSpeed speed = SensorSpeed.Fastest;
        /// <summary>
        /// Static, so every instance shares one timer; StartDetect replaces it and StopTimer clears
        /// it.
        /// </summary>
        private static System.Timers.Timer Tick;

        /// <summary>
        /// Read from settings on every access, so a settings change takes effect without restarting
        /// detection.
        /// </summary>
        protected override bool AutoCloseMandownState => MainController.Instance.Settings.ValueSetting(SwitchElemetnName.MandownAutoAlarmState);
        protected override void StopTimer()
        {
            base.StopTimer();
            if(Tick!=null)
            {
                Tick.Stop();
                Tick = null;
            }
        }
        protected override void Alarm(AlarmEventType alarm)
        {
            base.Alarm(alarm);
            // The base alarm handling runs on the calling thread, which may be the timer thread;
            // only the PlayFail callback is moved to the main thread.
            MainThread.Work(() =>
            {
                EventManager.PlayFail?.Invoke(alarm);
            });
        }

        public FailDetector()
        {
            // These are static Xamarin.Essentials events, so the handlers stay attached for as
            // long as the app runs.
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
            // Each accelerometer sample becomes one VectorValues entry for the base class's
            // analysis.
            AddListValue(new VectorValues { X = data.Acceleration.X, Y = data.Acceleration.Y, Z = data.Acceleration.Z });
        }

        void Orientation_ReadingChanged(object sender, OrientationSensorChangedEventArgs e)
        {
            var data = e.Reading;
        }

        void Compass_ReadingChanged(object sender, CompassChangedEventArgs e)
        {
            CompasCurrentValue = e.Reading.HeadingMagneticNorth;
        }

        void Gyroscope_ReadingChanged(object sender, GyroscopeChangedEventArgs e)
        {
            var data = e.Reading;
        }

        void Magnetometer_ReadingChanged(object sender, MagnetometerChangedEventArgs e)
        {
            var data = e.Reading;
        }

        /// <summary>
        /// Each Toggle method stops a running sensor before any restart, because Xamarin.Essentials
        /// rejects Start on a sensor that is already monitoring. Passing false just stops it, and
        /// errors such as a missing sensor are swallowed.
        /// </summary>
        public void ToggleAccelerometer(bool state)
        {
            try
            {
                if (Accelerometer.IsMonitoring)
                    Accelerometer.Stop();

                if (state)
                {
                    Accelerometer.Start(speed);
                }
            }
            catch { }
        }
        public void ToggleMagnetometer(bool state)
        {
            try
            {
                if (Magnetometer.IsMonitoring)
                    Magnetometer.Stop();
                if (state)
                    Magnetometer.Start(speed);
            }
            catch { }
        }
        public void ToggleOrientation(bool state)
        {
            try
            {
                if (OrientationSensor.IsMonitoring)
                    OrientationSensor.Stop();
                // Uses SensorSpeed.Fastest directly instead of the speed field.
                if (state) OrientationSensor.Start(SensorSpeed.Fastest);

            }
            catch (FeatureNotSupportedException) { }
            catch (System.Exception) { }
        }
        public void ToggleCompass(bool state)
        {
            try
            {
                if (Compass.IsMonitoring)
                    Compass.Stop();
                if (state)
                    Compass.Start(speed);
            }
            catch { }
        }
        public void ToggleGyroscope(bool state)
        {
            try
            {
                if (Gyroscope.IsMonitoring)
                    Gyroscope.Stop();
                if (state) Gyroscope.Start(speed);
            }
            catch { }
        }
        public override void ConsoleValue(string value)
        {
            System.Console.WriteLine(value);
        }
        public override void StartDetect()
        {
            base.StartDetect();

            // 400 ms with AutoReset gives about 2.5 Reckon calls per second, each on a thread-pool
            // thread until StopTimer runs.
            Tick = new System.Timers.Timer(400);
            Tick.AutoReset = true;
            Tick.Elapsed += (sender, e) => Reckon();
            Tick.Start();
        }
    }
}
