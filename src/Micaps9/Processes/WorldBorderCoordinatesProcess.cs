/*
 * Extends the default shift and clamp by recomputing MaxPoint and MinPoint from the adjusted
 * points. For the Lambert, Mercator and EqualLatLon SRIDs, a set whose x span is still above 355
 * is split around GeoCenter into one or two sequences. The bounds stay updated on this instance
 * after enumeration, so a later Process call starts from them unless the caller resets them.
 */
using System.Collections.Generic;
using GeoAPI.Geometries;
using ValraRa;
using ValraRa.Rendering2D;

namespace ValraRa.Data.Providers.DataProcessStrategy
{
    internal class WorldBorderCoordinatesProcess : DefaultCoordinatesProcess
    {
        #region CoordinatesProcessBase Members
        /// <summary>
        /// 世界地图要素的预处理过程，即包含平移和裁剪的过程，还需要再进行拆分操作
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public override IEnumerable<IList<Rendering2D.Point2D>> Process(IList<Rendering2D.Point2D> coordinates)
        {
            if (MinPoint.X + MaxPoint.X != 0 	//如果经度跨越0的话，需要先平移到1到359的范围内，否则裁剪过程会错
                && (MinPoint.X < GeoCenter.X - 180 || MaxPoint.X > GeoCenter.X + 180))
            {
                // Sentinels are chosen so the first point replaces them. With an empty list they
                // survive, which gives a negative span and no split.
                double maxX = -360 * 2;
                double minX = 360 * 2;
                for (int i = 0; i < coordinates.Count; i++)
                {
                    Rendering2D.Point2D point = coordinates[i];
                    double x = point.X;
                    if (x < GeoCenter.X - 180)
                        x = x + 360;
                    if (x > GeoCenter.X + 180)  // 转换后可能两边的点都超了，所以没用else if
                        x = x - 360;
                    double y = coordinates[i].Y;
                    coordinates[i] = new Rendering2D.Point2D(x, y);
                    if (x > maxX)
                        maxX = x;
                    if (x < minX)
                        minX = x;
                }
                this.MaxPoint = new Rendering2D.Point2D(maxX, this.MaxPoint.Y);
                this.MinPoint = new Rendering2D.Point2D(minX, this.MinPoint.Y);
            }
            if (MaxPoint.Y > StartPoint.Y || MinPoint.Y < EndPoint.Y)
            {
                // Same sentinel approach for latitude; with an empty list maxY stays -180 and minY
                // stays 180.
                double maxY = -90 * 2;
                double minY = 90 * 2;
                for (int i = 0; i < coordinates.Count; i++)
                {
                    double x = coordinates[i].X;
                    double y = coordinates[i].Y;
                    if (y > StartPoint.Y)
                        y = StartPoint.Y;
                    if (y < EndPoint.Y)
                        y = EndPoint.Y;
                    coordinates[i] = new Rendering2D.Point2D(x, y);
                    if (y > maxY)
                        maxY = y;
                    if (y < minY)
                        minY = y;
                }
                this.MaxPoint = new Rendering2D.Point2D(this.MaxPoint.X, maxY);
                this.MinPoint = new Rendering2D.Point2D(this.MinPoint.X, minY);
            }

            //如果原始地理投影的数据大于360度，需要做出绕过180度绕世界一圈的分割处理
            if (this.ProjectionSrid == ProjectionSRIDs.Lambert || this.ProjectionSrid == ProjectionSRIDs.Mercator || this.ProjectionSrid == ProjectionSRIDs.EqualLatLon)
            {
                // Example: a min x of -170 and a max x of 190 give a span of 360, which is above
                // 355, so the coordinates are split.
                if (this.MaxPoint.X - this.MinPoint.X > 360 - 5)
                {
                    //多划分了两种情况，其一是本身就绕世界一圈儿的多边形，分割成一个，其二是斜着绕一圈儿，分割成两个
                    IList<Point2D> first = null;
                    IList<Point2D> second = null;
                    SplitGeometry.Split(this.GeoCenter, coordinates, out first, out second);
                    yield return first;
                    // A null second part means Split kept the shape as one piece.
                    if (second != null)
                        yield return second;
                }

                else
                    yield return coordinates;
            }
            else
            {
                yield return coordinates;
            }
        }
        #endregion
    }
}
