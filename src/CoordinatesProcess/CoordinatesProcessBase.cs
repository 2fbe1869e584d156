using System.Collections.Generic;

namespace ValraRa.Data.Providers
{
    /// <summary>
    /// Base for per-feature coordinate steps. Process implementations read GeoCenter, StartPoint,
    /// EndPoint, MinPoint, MaxPoint and ProjectionSrid, so set them before calling Process.
    /// </summary>
    internal abstract class CoordinatesProcessBase 
    {
        #region Private and Protected Members
        private int _priority;
        #endregion
        /// <summary>
        /// 具体的数据处理方式，抽象和虚方法都可以
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns>返回处理后的坐标序列</returns>
        public abstract IEnumerable<IList<Rendering2D.Point2D>> Process(IList<Rendering2D.Point2D> coordinates);

        /// <summary>
        /// 要素的几何中心
        /// </summary>
        public Rendering2D.Point2D GeoCenter { get; set; } 
        /// <summary>
        /// 起始点
        /// </summary>
        public Rendering2D.Point2D StartPoint { get; set; }
        /// <summary>
        /// 结束点
        /// </summary>
        public Rendering2D.Point2D EndPoint { get; set; }
        /// <summary>
        /// 点集的最大点
        /// </summary>
        public Rendering2D.Point2D MaxPoint { get; set; }
        /// <summary>
        /// 点集的最小点
        /// </summary>
        public Rendering2D.Point2D MinPoint { get; set; }
        /// <summary>
        /// 地图投影的SRID
        /// </summary>
        public int ProjectionSrid { get; set; }
        /// <summary>
        /// 该处理的优先级
        /// </summary>
        public int Priority { get { return _priority; } }
    }
}
