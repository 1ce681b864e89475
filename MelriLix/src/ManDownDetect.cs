/*
 * Detects falls, lying still and shaking from accelerometer samples, with the sample buffer, wait
 * time and alarm state kept in static fields shared by all instances. AddListValue buffers samples
 * only while detection is started and the post-start or post-alarm wait has run out. Each Reckon
 * call counts as 400 ms: it counts the wait down, drains the buffer, low-pass filters it into
 * _gravity and then runs the fall, force and no-movement detectors. Alarm records the alarm type,
 * sets AlarmState and starts a new wait; while AlarmState is set, Reckon only looks for movement
 * to clear it. StartDetect, through Init, must run before any samples are accepted.
 */
using System.Collections.Generic;
using System.Linq;

public class DataAccelirationBase
{
    protected VectorValues _gravity = new VectorValues() { X = 1, Y = 1, Z = 1 };
    protected NoMovements _noMovementsAngle;
    protected NoMovements _noMovementsFail;
    protected NoMovements _noMovements;
    protected ForceDetect _forceDetect;
    protected VerticalFailDetect _highFail;
    protected VerticalFailDetect _lowFail;
    
    private static VectorValues LastValue;

    /// <summary>
    /// Setting this to false also empties the shared sample buffer.
    /// </summary>
    public static bool _hasData = false;
    public static bool HasData 
    {
         get => _hasData;
        set
        {
            _hasData = value;
            if (!_hasData)
                List.Clear();
        } 
    }
    /// <summary>
    /// The last sample at the moment of a ManDown alarm; CancelSensor compares later samples with
    /// it.
    /// </summary>
    public static VectorValues OrientationManDown;
    public static VectorValues OrientationNoMovements;

    /// <summary>
    /// Nulling every detector makes the next Init create fresh NoMovements instances, which Init
    /// otherwise keeps.
    /// </summary>
    public void StopDetect()
    {
        StopTimer();
        ClearAll();
        Started = false;
        _noMovementsFail = null;
        _noMovementsAngle = null;
        _noMovements = null;
        _forceDetect = null;
        _highFail = null;
        _lowFail = null;
    }

    protected void Init()
    {
        ClearAll();

        if (_noMovementsFail == null)
            _noMovementsFail = new NoMovements(5000, 15000);
        if (_noMovementsAngle == null)
            _noMovementsAngle = new NoMovements(5000, 15000);
        if (_noMovements == null)
            _noMovements = new NoMovements(25000, 35000);

        // Unlike the NoMovements detectors, these are rebuilt on every Init.
        _forceDetect = new ForceDetect(3.5);
        _highFail = new VerticalFailDetect(1.5, 0.1);
        _lowFail = new VerticalFailDetect(0.6, 0.2);

        // StopTimer clears Started, so Started must be set after this call.
        StopTimer();

        // 2000 ms means five Reckon calls of 400 ms pass before samples are buffered.
        AlarmWaiteTime = 2000;
        Started = true;
    }

    virtual public void StartDetect()
    {
        Init();
    }


    virtual protected void StopTimer()
    {
        Started = false;
    }

    static List<VectorValues> List = new List<VectorValues>();
    protected static AlarmEventType CurrentAlarm = AlarmEventType.None;
    /// <summary>
    /// Starts true, so after the first start, detection only begins once Movements.Detect sees
    /// movement.
    /// </summary>
    protected static bool AlarmState = true;
    protected static bool Started = false;
    protected static int AlarmWaiteTime = 2000;
    public static double CompasCurrentValue = 0;
    public static void AddListValue(VectorValues value)
    {
        LastValue = value;
        // Samples that arrive during the wait are dropped, though LastValue still tracks the
        // newest one.
        if (AlarmWaiteTime > 0 || !Started)
            return;

        List.Add(value);
        HasData = true;
    }

    virtual public void ConsoleValue(string value) {}



    List<System.DateTime> shakeStack = new List<System.DateTime>();
    /// <summary>
    /// Reading this property records the current time and keeps only the newest N stamps, where N
    /// is the integer value of ShakeDetectState. It is true when those N stamps span less than the
    /// time limit for that sensitivity; for example, three stamps 600 ms apart span 1200 ms, which
    /// is under every listed limit. The first check happens only after N+1 reads.
    /// </summary>
    bool AddStackShake
    {
        get
        {
            var timeNow = System.DateTime.Now;

            shakeStack.Add(timeNow);
            int minTime = 2200;

            switch (AppData.ShakeDetectState)
            {
                case ShakeDetectionType.VeryLow:
                    minTime = 2500;
                    break;
                case ShakeDetectionType.Low:
                    minTime = 2500;
                    break;
                case ShakeDetectionType.Medium:
                    minTime = 2200;
                    break;
                case ShakeDetectionType.High:
                    minTime = 1700;
                    break;
                case ShakeDetectionType.VeryHigh:
                    minTime = 1400;
                    break;
            }

            if (shakeStack.Count > (int)AppData.ShakeDetectState)
            {
                shakeStack.RemoveRange(0, shakeStack.Count - (int)AppData.ShakeDetectState);

                var span = shakeStack.Last() - shakeStack[0];

                ConsoleValue("AddStackShake=" + span);
                if (span.TotalMilliseconds < minTime)
                    return true;
            }

            return false;
        }
    }

    protected void ShakeEvent()
    {
        // Because of the && order, a shake is recorded through AddStackShake only when detection
        // is started, shaking is enabled and the wait is over.
        if (!(Started && AppData.ShakeState && AlarmWaiteTime <= 0 && AddStackShake))
            return;

        Alarm(AlarmEventType.Shake);
    }

    virtual protected bool AutoCloseMandownState => false;

    void CancelSensor()
    {
        if (!AutoCloseMandownState)
            return;
        if (AlarmState)
        {
            if (CurrentAlarm != AlarmEventType.ManDown)
                return;
            // Cancels a ManDown alarm when the device turns more than 45 degrees from its
            // orientation at the alarm; this runs only when a subclass enables
            // AutoCloseMandownState.
            if (OrientationManDown != null && LastValue != null && MathValue.L(OrientationManDown, LastValue) > 45)
            {
                OrientationManDown = null;
                EventManager.CancelAlarmEvent?.Invoke(AlarmEventType.ManDown);
            }
        }
    }




    protected void Reckon()
    {
        try
        {
            if (!Started)
                return;

            // Runs before the wait countdown so that a pending ManDown can still be cancelled
            // during the pre-alarm time.
            CancelSensor();

            // Trace from 2000: the wait goes to 1600, 1200, 800, 400 and then 0, and only the call
            // that reaches 0 goes on.
            AlarmWaiteTime -= 400;
            if (AlarmWaiteTime > 0)
                return;
            if (AlarmWaiteTime < 0)
                AlarmWaiteTime = 0;

            if (!HasData)
                return;

            if (!AppData.ManDownState && !AppData.NoMovementsState)
                return;

            bool inPocket = false;
            var listArray = List.ToArray();
            // Empties the buffer after it has been copied to listArray, so new samples go to the
            // next call.
            HasData = false;
            // Time per sample in whole milliseconds: 20 samples give 20 ms and an alfa of 400/420,
            // about 0.95. More than 400 samples give 0, which leaves _gravity unchanged.
            int timer = 400 / listArray.Length;
            foreach (var item in listArray)
            {
                // Smoothing factor 400/(400+timer), fractional between 0 and 1; it is 1 when timer
                // is 0.
                var alfa = 400f / (400 + timer);
                MathValue.LowPass(item, alfa, ref _gravity);
                if (!AlarmState && AppData.InThePocketState != InThePocketMode.None)
                    inPocket = InThePoccket.AngleRoll(item, timer, AppData.InThePocketState);
            }

            var lengthSquared = MathValue.SQRTLengthSquared(_gravity);

            ConsoleValue(lengthSquared.ToString());

            // While an alarm is pending, only a magnitude outside 0.9 to 1.2 clears it, and the
            // fall and no-movement detectors do not run.
            if (AlarmState)
            {
                if (Movements.Detect(lengthSquared))
                    AlarmState = false;
                return;
            }

            bool force = false;
            bool lowFail = false;
            bool noMovements = false;

            if (AppData.ManDownState)
            {
                foreach (var item in listArray)
                {
                    var listValue = MathValue.SQRTLengthSquared(item);
                    // A high fall raises ManDown at once, and the rest of the batch is skipped.
                    if (_highFail.Detect(listValue, timer))
                    {
                        Alarm(AlarmEventType.ManDown);
                        return;
                    }
                    if (!lowFail)
                        lowFail = _lowFail.Detect(listValue, timer);
                    if (!force)
                        force = _forceDetect.Detect(listValue);
                }

                if (!inPocket)
                {
                    _noMovementsAngle.FailDetectState = false;
                }
                else
                {
                    if (!_noMovementsAngle.FailDetectState)
                        _noMovementsAngle.FailDetectState = true;
                }

                // Force or a low fall only arms _noMovementsFail; ManDown follows only if that
                // detector later reports stillness.
                if (force || lowFail)
                    _noMovementsFail.FailDetectState = true;
            }
            else
            {
                if (_noMovementsFail.FailDetectState)
                    _noMovementsFail.FailDetectState = false;
                if (_noMovementsAngle.FailDetectState)
                    _noMovementsAngle.FailDetectState = false;
            }

            if (AppData.NoMovementsState)
            {
                if (!_noMovements.FailDetectState)
                    _noMovements.FailDetectState = true;
                noMovements = _noMovements.Detect(400, lengthSquared, CompasCurrentValue);
            }

            // Checked first, so NoMovements takes precedence and the ManDown detectors are not
            // consulted on that call.
            if (noMovements)
            {
                OrientationNoMovements = LastValue;
                Alarm(AlarmEventType.NoMovements);
            }
            else if (
                (_noMovementsFail.FailDetectState && _noMovementsFail.Detect(400, lengthSquared, CompasCurrentValue)) ||
                (_noMovementsAngle.FailDetectState && _noMovementsAngle.Detect(400, lengthSquared, CompasCurrentValue))
                )
            {
                OrientationManDown = LastValue;
                Alarm(AlarmEventType.ManDown);
            }
        }
        catch { }
    }

    protected void ClearAll()
    {
        InThePoccket.ClearAll();
        RollPitch.ClearAll();
        if (_noMovements != null)
            _noMovements.FailDetectState = false;
        if (_noMovementsFail != null)
            _noMovementsFail.FailDetectState = false;
        if (_noMovementsAngle != null)
            _noMovementsAngle.FailDetectState = false;
        _gravity = new VectorValues() { X = 1, Y = 1, Z = 1 };
        HasData = false;
    }

    virtual protected void Alarm(AlarmEventType alarm)
    {
        CurrentAlarm = alarm;
        AlarmState = true;
        ClearAll();
        // For example, a PreAlarmTime of 10 gives 12000 ms, which is thirty Reckon calls.
        AlarmWaiteTime = (int)AppData.PreAlarmTime * 1000 + 2000;
    }

    /// <summary>
    /// AlarmState is left as it is, so detection still waits for movement before it resumes.
    /// </summary>
    public void CancelMandown()
    {
        AlarmWaiteTime = 2000;
        ClearAll();
    }
}

public class Movements
{
    public static bool Detect(double lengthSquared)
    {
        // A magnitude outside 0.9 to 1.2 counts as movement; exactly 1.0 does not.
        return lengthSquared < 0.9 || lengthSquared > 1.2;
    }
}
