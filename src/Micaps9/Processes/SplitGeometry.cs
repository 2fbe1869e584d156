/*
 * Splits a point sequence that crosses the longitude seam opposite geoCenter into two point lists.
 * Split walks the input, treats a jump of at least 355 degrees between neighbouring longitudes as
 * a seam crossing, interpolates the crossing latitude, and adds one point on each seam line. At
 * each crossing the side flag toggles, so points before and after go to different lists. Every
 * point is first stored as a SplitNode with its flag, then dealt to output1 when the flag is true
 * and to output2 otherwise.
 */
using System.Collections.Generic;
using ValraRa.Rendering2D;

namespace ValraRa.Data.Providers.DataProcessStrategy
{
    /// <summary>
    /// 多边形截断问题实现类
    /// </summary>
    public static class SplitGeometry
    {
        /// <summary>
        /// 对walker行序列化算法实现闭合多边形的经纬线截断问题
        /// </summary>
        /// <param name="geoCenter">地理中心</param>
        /// <param name="input">原始点输入</param>
        /// <param name="output1">截断后第一点集合</param>
        /// <param name="output2">截断后第二点集合</param>
        public static void Split(Point2D geoCenter, IList<Point2D> input, out IList<Point2D> output1, out IList<Point2D> output2)
        {
            output1 = new List<Point2D>();
            output2 = new List<Point2D>();

            // Example: prev 179, x -179 gives -358, at most -355, so it is a rightward crossing; a
            // change of 300 is treated as an ordinary step.
            double maxEdge = 355d;
            double circle = 180d;
            double prevX = 0d;
            double prevY = 0d;
            // Starts true, so points before the first crossing go to output1; after two crossings
            // points return to output1.
            bool flag = true;

            List<SplitNode> nodes = new List<SplitNode>();
            //根据地理中心点确定截断范围
            double splitLong1 = geoCenter.X - circle;
            double splitLong2 = geoCenter.X + circle;

            for (int i = 0; i < input.Count; i++)
            {
                double x = input[i].X;
                double y = input[i].Y;




                if (nodes.Count == 0)
                {
                    nodes.Add(new SplitNode(new Point2D(x, y), flag));
                }
                else if (x - prevX >= maxEdge) //左穿越边界，
                {
                    // x jumped up (e.g. -179 to 179), so x - 360 puts it next to prevX before
                    // interpolating at the left seam.
                    double splitY = ClipLatitude(splitLong1, prevX, prevY, x - 360, y);
                    //添加左边界截断点
                    nodes.Add(new SplitNode(new Point2D(splitLong1, splitY), flag));
                    // The crossing point is added twice: the left one keeps the old side, the
                    // right one and later points take the new side.
                    flag = !flag;

                    //添加右边界截断点
                    nodes.Add(new SplitNode(new Point2D(splitLong2, splitY), flag));
                    //添加前一个点
                    nodes.Add(new SplitNode(new Point2D(x, y), flag));
                }
                else if (x - prevX <= -maxEdge) //右
                {
                    // Example: prev (179, 10), x (-179, 20), center 0: x + 360 is 181, so the
                    // crossing latitude at 180 is 15.
                    double splitY = ClipLatitude(splitLong2, prevX, prevY, x + 360, y);
                    //添加右边界截断点
                    nodes.Add(new SplitNode(new Point2D(splitLong2, splitY), flag));
                    flag = !flag;
                    //添加左边界截断点            
                    nodes.Add(new SplitNode(new Point2D(splitLong1, splitY), flag));

                    //添加前一个点
                    nodes.Add(new SplitNode(new Point2D(x, y), flag));
                }
                else //继续添加
                {
                    nodes.Add(new SplitNode(new Point2D(x, y), flag));
                }
                prevX = x;
                prevY = y;
            }
            foreach (SplitNode node in nodes)
                Output(node.Belong1Flag, output1, output2, node.Point);
        }

        /// <summary>
        /// Straight-line interpolation of y at longitude x between (x0, y0) and (x1, y1).
        /// </summary>
        private static double ClipLatitude(double x, double x0, double y0, double x1, double y1)
        {
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        static void Output(bool flag, IList<Point2D> output1, IList<Point2D> output2, Point2D point)
        {
            if (flag)
            {
                output1.Add(point);
            }
            else
            {
                output2.Add(point);
            }
        }

        struct SplitNode
        {
            public Point2D Point;
            public bool Belong1Flag;

            public SplitNode(Point2D p, bool flag)
            {
                this.Point = p;
                this.Belong1Flag = flag;
            }
        }
    }
}
