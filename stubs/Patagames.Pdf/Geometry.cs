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
        left_ = left;
        top_ = top;
        right_ = right;
        bottom_ = bottom;
    }

    private readonly float left_, top_, right_, bottom_;

    public float Width => right_ - left_;
}
