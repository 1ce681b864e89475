/*
 * Raises a no-movement alarm once armed. Setting FailDetectState true opens a WaitTime window.
 * Detect then accumulates time while acceleration stays near 1 and the heading stays within 20
 * degrees of where the still period began, and returns true once that time exceeds the alarm time.
 */
using System;

public class NoMovements
{
    private bool _failDetectState = false;
    private int NoMovementsFailAlarmTime = 5000;
    private int WaitTime = 15000;

    private int _timeNoMovementsFail = 0;
    private int _timeNoMovementsWaite = 0;
    private double _compasDetect = 0;

    public NoMovements(int time, int waiteTime)
    {
        this.NoMovementsFailAlarmTime = time;
        this.WaitTime = waiteTime;
    }

    public bool FailDetectState
    {
        get { return _failDetectState; }
        set
        {
            _failDetectState = value;
            if (value)
            {
                _timeNoMovementsWaite = WaitTime;
                _timeNoMovementsFail = 0;
            }
            else
            {
                _timeNoMovementsFail = 0;
                _timeNoMovementsWaite = 0;
            }
        }
    }

    public bool Detect(int time, double lengthSquared, double compas)
    {
        if(_timeNoMovementsFail == 0)
        {
            _compasDetect = compas;
        }
        // IEEERemainder wraps the heading difference into -180..180, so a start of 350 and a
        // reading of 5 give 15, which still counts as still.
        if (lengthSquared > 0.95 && lengthSquared < 1.05 && Math.Abs(Math.IEEERemainder(_compasDetect - compas, 360)) < 20)
        {
            _timeNoMovementsFail += time;
        }
        else
        {
            _timeNoMovementsFail = 0;
        }



        if (_failDetectState && _timeNoMovementsFail > NoMovementsFailAlarmTime)
        {
            FailDetectState = false;
            return true;
        }
        else
        {
            // When unarmed, this path sets FailDetectState false on every call, which zeroes the
            // still counter each time.
            _timeNoMovementsWaite -= time;
            if (_timeNoMovementsWaite <= 0)
            {
                FailDetectState = false;
            }
        }

        return false;
    }
}
