// Stand-in for the PDF SDK's point and rectangle, in PDF units (points, origin bottom-left, y up).
namespace Patagames.Pdf;

public struct FS_POINTF
{
    public FS_POINTF(float x, float y)
    {
        X = x;
        Y = y;
    }

    public float X { get; set; }
    public float Y { get; set; }
}

public struct FS_RECTF
{
    public FS_RECTF(float left, float top, float right, float bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public float Left { get; }
    public float Top { get; }
    public float Right { get; }
    public float Bottom { get; }

    public float Width => Right - Left;
}
