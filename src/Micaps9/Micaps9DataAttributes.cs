/*
 * Read-only string constants, one per line attribute, so other code can share these keys instead
 * of repeating literals; Fill's value differs from its field name.
 */
namespace ValraRa.Data.Providers
{
    public static class Micaps9DataAttributes
    {
        public static readonly string PointCount = "PointCount";
        public static readonly string LineType = "LineType";
        public static readonly string LineColor = "LineColor";
        public static readonly string LineWidth = "LineWidth";
        public static readonly string Fill = "FillFlag";
        public static readonly string LineDescription = "LineDescription";
        public static readonly string Name = "Name";
    }
}
