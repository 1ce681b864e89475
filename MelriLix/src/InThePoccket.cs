/*
 * Keeps a low-pass filtered roll and pitch and a rotation flag in static fields shared by every
 * caller, and AngleRoll takes one accelerometer sample per step. It raises the flag when an angle
 * is more than 30 degrees away from its smoothed value. It clears the flag when roll sits between
 * 45 and 135 degrees or pitch is above 45, and the flag lapses once accumulated dT passes 15000.
 */
using System;

public class InThePoccket
{
    static int _timeRotate = 0;
    static bool _state = false;

    public static double? _pitch = 0.0;
    private static double? _roll = 0.0;
    /// <summary>
    /// Any assignment, even of the same value, restarts the rotation timer.
    /// </summary>
    private static bool State
    {
        get => _state;
        set
        {
            _state = value;
            _timeRotate = 0;
        }
    }

    /// <summary>
    /// A null filter value is seeded with the sample, so the first reading after a reset shows zero
    /// deviation.
    /// </summary>
    private static void LowPassPitch(double value, double alpha)
    {
        _pitch = _pitch ?? value;
        _pitch = ((1.0 - alpha) * value) + alpha * _pitch;
    }
    private static void LowPassRoll(double value, double alpha)
    {
        _roll = _roll ?? value;
        _roll = ((1.0 - alpha) * value) + alpha * _roll;
    }

    public static bool AngleRoll(VectorValues v, int dT, InThePocketMode mode)
    {
        // Larger steps give less smoothing: dT 100 gives alpha 0.8, so the new sample weighs 0.2.
        double alpha = 400.0 / (400.0 + dT);
        bool hMode = mode == InThePocketMode.Vertical || mode == InThePocketMode.Hybrid;
        bool vMode = mode == InThePocketMode.Horizontal || mode == InThePocketMode.Hybrid;

        var newPitch = 0.0;
        var newRollAbs = 0.0;
        var newPitchAbs = 0.0;
        var newRoll = 0.0;


        if (hMode)
        {
            newRoll = Math.Abs(Math.Atan2(v.Y, v.Z) * 57.3f);

            LowPassRoll(newRoll, alpha);
            newRollAbs = Math.Abs((float)(_roll.Value - newRoll));
        }
        else
        {
            _roll = null;
        }


        if (vMode)
        {

            newPitch = Math.Abs(Math.Atan2(-v.X, Math.Sqrt(v.Y * v.Y + v.Z * v.Z)) * 57.3);
            LowPassPitch(newPitch, alpha);
            newPitchAbs = Math.Abs((float)(_pitch.Value - newPitch));
        }
        else
        {
            _pitch = null;
        }

        if (State)
        {
            _timeRotate += dT;
            if (_timeRotate > 15000)
                State = false;
        }

        if (hMode && (newRoll > 45d && newRoll < 135d) ||
            vMode && newPitch > 45)
        {
            State = false;
        }
        else if (!State && (hMode && (newRollAbs > 30d)) ||
        vMode && newPitchAbs > 30d)
        {
            State = true;
        }



        return State;
    }

    public static void ClearAll()
    {
        State = false;
        _roll = null;
        _pitch = null;
    }
}
