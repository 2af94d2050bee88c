using System;
using UnityEngine;

/// <summary>
/// Cube coordinates of a hex cell; on the hex board q + r + s is 0. The square board reuses it as
/// (row, column, 0), so nothing here checks the sum.
/// </summary>
public struct Hex
{
    public int q;
    public int r;
    public int s;

    public Hex(int q, int r, int s)
    {
        this.q = q;
        this.r = r;
        this.s = s;
    }

    public static Hex Add(Hex a, Hex b)
    {
        return new Hex(a.q + b.q, a.r + b.r, a.s + b.s);
    }

    public static Hex Subtract(Hex a, Hex b)
    {
        return new Hex(a.q - b.q, a.r - b.r, a.s - b.s);
    }
}

/// <summary>
/// A point between cells in cube coordinates; HexRound gives the cell that holds it.
/// </summary>
public struct FractionalHex
{
    public double q;
    public double r;
    public double s;

    public FractionalHex(double q, double r, double s)
    {
        this.q = q;
        this.r = r;
        this.s = s;
    }

    /// <summary>
    /// Rounds each coordinate, then rebuilds the one that moved most from the other two so the sum
    /// stays 0.
    /// </summary>
    public static Hex HexRound(FractionalHex h)
    {
        int q = (int)Math.Round(h.q);
        int r = (int)Math.Round(h.r);
        int s = (int)Math.Round(h.s);
        double qDiff = Math.Abs(q - h.q);
        double rDiff = Math.Abs(r - h.r);
        double sDiff = Math.Abs(s - h.s);
        if (qDiff > rDiff && qDiff > sDiff)
        {
            q = -r - s;
        }
        else if (rDiff > sDiff)
        {
            r = -q - s;
        }
        else
        {
            s = -q - r;
        }
        return new Hex(q, r, s);
    }
}

/// <summary>
/// Forward (f) and inverse (b) 2x2 matrices between axial coordinates and pixels.
/// </summary>
public struct Orientation
{
    public double f0, f1, f2, f3;
    public double b0, b1, b2, b3;

    public Orientation(double f0, double f1, double f2, double f3, double b0, double b1, double b2, double b3)
    {
        this.f0 = f0;
        this.f1 = f1;
        this.f2 = f2;
        this.f3 = f3;
        this.b0 = b0;
        this.b1 = b1;
        this.b2 = b2;
        this.b3 = b3;
    }
}

/// <summary>
/// Places hex cells in a plane with y up: with the pointy orientation Hex(1, 0, -1) lies at angle 0
/// from the centre and Hex(0, 1, -1) at +60 degrees.
/// </summary>
public struct Layout
{
    public static Orientation pointy = new Orientation(Math.Sqrt(3.0), Math.Sqrt(3.0) / 2.0, 0.0, 3.0 / 2.0,
        Math.Sqrt(3.0) / 3.0, -1.0 / 3.0, 0.0, 2.0 / 3.0);

    public Orientation orientation;
    public Vector3 size;
    public Vector3 origin;

    public Layout(Orientation orientation, Vector3 size, Vector3 origin)
    {
        this.orientation = orientation;
        this.size = size;
        this.origin = origin;
    }

    public static Vector3 HexToPixel(Layout layout, Hex h)
    {
        Orientation m = layout.orientation;
        double x = (m.f0 * h.q + m.f1 * h.r) * layout.size.x;
        double y = (m.f2 * h.q + m.f3 * h.r) * layout.size.y;
        return new Vector3((float)x + layout.origin.x, (float)y + layout.origin.y);
    }

    public static FractionalHex PixelToHex(Layout layout, Vector3 p)
    {
        Orientation m = layout.orientation;
        double x = (p.x - layout.origin.x) / layout.size.x;
        double y = (p.y - layout.origin.y) / layout.size.y;
        double q = m.b0 * x + m.b1 * y;
        double r = m.b2 * x + m.b3 * y;
        return new FractionalHex(q, r, -q - r);
    }
}
