namespace ValraRa.Rendering2D
{
    /// <summary>
    /// 二维点
    /// </summary>
    public struct Point2D
    {
        /// <summary>
        /// default(Point2D) is (0, 0); values cannot change after construction.
        /// </summary>
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
    }
}
