/*
 * Reports true when a reading differs from the previous call's reading by more than the configured
 * threshold; the first call compares against zero.
 */
using System;

public class ForceDetect
{
    private double _prevCrash = 0;
    private double _forceValue = 20;

    public ForceDetect(double forceValue)
    {
        this._forceValue = forceValue;
    }

    public bool Detect(double lengthSquared)
    {
        double crashMotiond = lengthSquared - _prevCrash;
        _prevCrash = lengthSquared;
        return Math.Abs(crashMotiond) > _forceValue;
    }
}
