/*
 * Bounds, in inches, of the region where items are listed, with y rising up the page, so Top is
 * above Bottom.
 */
namespace Elmelia.Certificate
{
    public class ContentAreaDescription
    {
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Left { get; set; }
        public float Right { get; set; }

        public float Width => Right - Left;
        public float Height => Top - Bottom;
    }
}
