/*
 * An integer rectangle kept as four edges, with conversions from Unity's Rect and Vector2Int,
 * in-place editing, point and overlap tests, and parsing through StringUtility. Left and Top are
 * inclusive and Right and Bottom exclusive, as Contains and Overlaps show. Width, height and area
 * are plain differences, so nothing keeps Left <= Right or Top <= Bottom, and sizes may come out
 * negative. Because it is a struct, the mutating methods change only the copy they are called on.
 */
using System;
using UnityEngine;

// 描  述:由Left,Top,Right,Bottom构成的矩形
[System.Serializable]
public struct RectInt
{
    /// <summary>
    /// Public edges that every member reads and writes directly; xMin, xMax, yMin and yMax are
    /// other names for them.
    /// </summary>
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public RectInt(int inXMin, int inYMin,  int inXMax, int inYMax)
    {
        Left = inXMin; Top = inYMin; Right = inXMax; Bottom = inYMax;
    }

    /// <summary>
    /// Each edge is floored on its own, not the size, so a Rect from x 0.5 to 2.2 gives Left 0 and
    /// Right 2, and the integer width can differ from the float width.
    /// </summary>
    public RectInt(Rect rc)
    {
        Left = Mathf.FloorToInt(rc.xMin); Top = Mathf.FloorToInt(rc.yMin); Right = Mathf.FloorToInt(rc.xMax); Bottom = Mathf.FloorToInt(rc.yMax);
    }
    public RectInt(Vector2Int InMin, Vector2Int InMax)
    {
        Left = InMin.x; Right = InMax.x;
        Top = InMin.y; Bottom = InMax.y;
    }
    /// <summary>
    /// Setting one edge changes the width; OffsetRect or MoveToXY move the rect without resizing
    /// it.
    /// </summary>
    public int xMin
    {
        get { return Left; }
        set { Left = value; }
    }
    public int xMax
    {
        get { return Right; }
        set { Right = value; }
    }

    public int yMin
    {
        get { return Top; }
        set { Top = value; }
    }
    public int yMax
    {
        get { return Bottom; }
        set { Bottom = value; }
    }

    //struct Num
    public static int Num()
    {
        return 4;
    }

    public static RectInt zero
    {
      get { return new RectInt(0, 0, 0, 0); }
    }

    /// <summary>
    /// Field-by-field equality; != is its exact negation, and Equals agrees with both for boxed
    /// values.
    /// </summary>
    public static bool operator == (RectInt lhs, RectInt rhs)
    {
        return lhs.Left == rhs.Left && lhs.Top == rhs.Top && lhs.Right == rhs.Right && lhs.Bottom == rhs.Bottom;
    }
    public static bool operator != (RectInt lhs, RectInt rhs)
    {
        return lhs.Left != rhs.Left || lhs.Top != rhs.Top || lhs.Right != rhs.Right || !(lhs.Bottom == rhs.Bottom);
    }

    //! Return the X and Y size as a Vector2.
    public Vector2Int Size()
    {
        return new Vector2Int(Right - Left, Bottom - Top);
    }

    public int width
    {
        get
        {
            return Right - Left;
        }
    }

    public int height
    {
        get
        {
            return Bottom - Top;
        }
    }
    // 给予RECT一个P点作为左上角原点偏移
    public void OffsetRect(Vector2Int pt)
    {
        Left += pt.x; Right += pt.x; Top += pt.y; Bottom += pt.y;
    }

    // 给予RECT一个P点作为左上角偏移
    public void MoveToXY(Vector2Int pt)
    {
        // Right and Bottom are computed from the old Left and Top before those are overwritten.
        // With Left 2, Right 5 and pt.x 10, Right becomes 13 and Left 10, keeping width 3.
        Right = pt.x + Right - Left; Left = pt.x; Bottom = pt.y + Bottom - Top; Top = pt.y;
    }

    // 计算给出P点的内切矩形
    public RectInt Inner(Vector2Int P)
    {
        // Returns a new rect with each edge moved inward by P and leaves this one as is;
        // DeflateRect does the same in place. If P.x exceeds half the width, Left passes Right.
        return new RectInt(Left + P.x, Top + P.y, Right - P.x, Bottom - P.y);
    }

    // 给出的点是否在矩形之内
    public bool Contains(Vector2Int P)
    {
        // Half-open test: for (0,0,2,2) the point (1,1) is inside and (2,1) is not.
        return P.x >= Left && P.x < Right && P.y >= Top && P.y < Bottom;
    }

    //给出的点是否在矩形之内
    public bool Contains(int x, int y)
    {
        return x >= Left && x < Right && y >= Top && y < Bottom;
    }
    //! Set components of an existing rect.
    public void SetRect(int x1, int y1, int x2, int y2)
    {
        Left = x1;
        Top = y1;
        Right = x2;
        Bottom = y2;
    }

    //从每个边缘去边框
    public void DeflateRect(int x, int y)
    {
        Left = Left + x;
        Top = Top + y;
        Right = Right - x;
        Bottom = Bottom - y;
    }

    //往每个边缘扩充
    public void InflateRect(int x, int y)
    {
        Left = Left - x;
        Top = Top - y;
        Right = Right + x;
        Bottom = Bottom + y;
    }

    public int Area()
    {
        return (Right-Left)*(Bottom-Top);
    }

    public bool Overlaps(RectInt other)
    {
        // Rects that only touch do not overlap: for (0,0,2,2) and (2,0,4,2), other.Left 2 >= Right
        // 2 returns false here.
        if (Left >= other.Right || other.Left >= Right)
            return false;

        if (Top >= other.Bottom || other.Top >= Bottom)
            return false;

        return true;
    }

    //! Returns true if the rectangles have the same coordinates.
    public override bool Equals(object other)
    {
        if (!(other is RectInt))
            return false;
        RectInt rc = (RectInt)other;
        return Left.Equals(rc.Left) && Top.Equals(rc.Top) && Right.Equals(rc.Right) && Bottom.Equals(rc.Bottom);
    }
    //! Returns a nicely formatted string for the rect.
    public override string ToString()
    {
        return string.Format("({0:D}, {1:D},{2:D},{3:d})", Left, Top, Right, Bottom);
    }

    public string ToString(string format)
    {
        return string.Format("({0}, {1},{2},{3})", Left.ToString(format), Top.ToString(format), Right.ToString(format), Bottom.ToString(format));
    }

    //! Used by the collection controls.
    public override int GetHashCode()
    {
        // XOR ignores which field holds which value, so (1,2,3,4) and (4,3,2,1) share a hash, and
        // the shift leaves the low four bits zero. Equal rects still hash equally, as Equals
        // requires.
        return (Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode()) << 4;
    }

    public static RectInt TryParse(string str)
    {
        // Split returns each comma's index plus the string's end, and each value is read from just
        // after a mark up to the next, so the text before the first comma is skipped.
        // ",10,20,30,40" gives marks 0,3,6,9,12 and the rect (10,20,30,40); "10,20,30,40" gives
        // four marks and returns zero.
        System.Collections.Generic.List<int> splitStrPos = StringUtility.Split(str, 0, str.Length, ',');
        if (5 == splitStrPos.Count)
        {
            int left = StringUtility.ToInt(str, splitStrPos[0] + 1, splitStrPos[1]);
            int top = StringUtility.ToInt(str, splitStrPos[1] + 1, splitStrPos[2]);
            int right = StringUtility.ToInt(str, splitStrPos[2] + 1, splitStrPos[3]);
            int bottom = StringUtility.ToInt(str, splitStrPos[3] + 1, splitStrPos[4]);
            return new RectInt(left, top, right, bottom);
        }
        else
        {
            return RectInt.zero;
        }
    }
};
