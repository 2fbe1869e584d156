/*
 * Default coordinate processing, run lazily when the result is enumerated. It edits the list in
 * place: longitudes are moved by 360 into GeoCenter.X plus or minus 180, then latitudes are
 * clamped between EndPoint.Y and StartPoint.Y. The list is then yielded as a single sequence.
 * MinPoint and MaxPoint are trusted as given and are not recomputed.
 */
using System.Collections.Generic;
using ValraRa.Rendering2D;

namespace ValraRa.Data.Providers.DataProcessStrategy
{
    internal class DefaultCoordinatesProcess : CoordinatesProcessBase
    {
        #region CoordinatesProcessBase Members
        /// <summary>
        /// 默认实现，依次进行平移和裁剪操作
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public override IEnumerable<IList<Rendering2D.Point2D>> Process(IList<Rendering2D.Point2D> coordinates)
        {
            return ProcessImpl(coordinates);
        }
        #endregion
        protected IEnumerable<IList<Point2D>> ProcessImpl(IList<Point2D> coordinates)
        {
            // Skipped when the x bounds sum to zero. Example with GeoCenter.X 110: x = -100 is
            // below -70, so it becomes 260.
            if(MinPoint.X + MaxPoint.X != 0 	 && (MinPoint.X < GeoCenter.X - 180 || MaxPoint.X > GeoCenter.X + 180))
            {
                for (int i = 0; i < coordinates.Count; i++)
                {
                    Point2D point = coordinates[i];
                    double x = point.X;
                    if (x < GeoCenter.X - 180)
                        x = x + 360;
                    if (x > GeoCenter.X + 180)  // 转换后可能两边的点都超了，所以没用else if
                        x = x - 360;

                    double y = coordinates[i].Y;
                    coordinates[i] = new Point2D(x, y);
                }
            }
            // Example with StartPoint.Y 60 and EndPoint.Y 0: y = 75 becomes 60 and y = -5 becomes
            // 0, while x stays unchanged.
            if (MaxPoint.Y > StartPoint.Y || MinPoint.Y < EndPoint.Y)
            {
                for (int i = 0; i < coordinates.Count; i++)
                {
                    double x = coordinates[i].X;
                    double y = coordinates[i].Y;
                    if (y > StartPoint.Y)
                        y = StartPoint.Y;
                    if (y < EndPoint.Y)
                        y = EndPoint.Y;
                    coordinates[i] = new Point2D(x, y);
                }
            }
            yield return coordinates;
        }
        
    }
}
