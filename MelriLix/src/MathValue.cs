/*
 * Vector helpers on VectorValues: length, dot product, the angle between two vectors in degrees,
 * and a low-pass filter that updates a vector in place.
 */
using System;

public class MathValue
{
    public static double LengthSquared(VectorValues v)
    {
        return (v.X * v.X) + (v.Y * v.Y) + (v.Z * v.Z);
    }

    public static double L(VectorValues v1, VectorValues v2)
    {
        try
        {
            double value = SQRTScalarSquared(v1, v2);
            double L1 = SQRTLengthSquared(v1);
            double L2 = SQRTLengthSquared(v2);

            // Cosine of the angle, capped at 1 so rounding cannot push Acos out of range; (1,0,0)
            // with (0,1,0) gives 0, which is about 90 degrees.
            var dd = value / L1 / L2;
            if (dd > 1)
                dd = 1;
            return Math.Abs(Math.Acos(dd) * 57.29999923706055);
        }
        catch (Exception e)
        {
            return 0;
        }
    }

    public static double SQRTScalarSquared(VectorValues v1, VectorValues v2)
    {
        // A plain dot product; no square root is taken.
        return (v1.X * v2.X) + (v1.Y * v2.Y) + (v1.Z * v2.Z);
    }

    public static double SQRTLengthSquared(VectorValues v)
    {
        return Math.Sqrt(LengthSquared(v));
    }

    public static void LowPass(VectorValues v, float alpha, ref VectorValues gravity)
    {
        try
        {
            // alpha is the weight kept from the old value: with 0.95, an old value of 1 and a
            // sample of 0, the result is 0.95.
            gravity.X = alpha * gravity.X + (1f - alpha) * v.X;
            gravity.Y = alpha * gravity.Y + (1f - alpha) * v.Y;
            gravity.Z = alpha * gravity.Z + (1f - alpha) * v.Z;
        }
        catch { }
    }
}

public class VectorValues
{
    public double X;
    public double Y;
    public double Z;
}
