/*
 * Holds a fixed width and height and orders sizes by height alone, so 1920x1080 and 1440x1080
 * compare as equal.
 */
using System;

namespace GartaRo {
  public class CameraSize : IComparable<CameraSize>
  {
    public readonly int Width;
    public readonly int Height;

    public CameraSize(int width, int height)
    {
      this.Width = width;
      this.Height = height;
    }

    public int CompareTo(CameraSize size) => Height - size.Height;
  }

}
