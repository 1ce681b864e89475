/*
 * Detects a free fall. Readings below the minimum force must last as long as a fall from the given
 * height, counted from the second low sample; e.g. 1 m gives about 452 ms.
 */
using System;

public class VerticalFailDetect
{
    private int _left;
    private int _count = 0;
    private double _minForce = 0;
    private double _timeFail = 0;

    public VerticalFailDetect(double hight, double minForce)
    {
        _timeFail = Math.Sqrt(2 * hight/9.8) * 1000.0;
        this._minForce = minForce;
    }

    public bool Detect(double lengthSquared, int dt)
    {
        if (lengthSquared < _minForce)
        {
            if (_count > 0)
            {
                _left += dt;
            }

            _count++;
        }
        else
        {
            _left = 0;
            _count = 0;
        }

        bool alarm = _left >= _timeFail;
        if (alarm)
        {
            _left = 0;
            _count = 0;
        }

        return alarm;
    }
}
