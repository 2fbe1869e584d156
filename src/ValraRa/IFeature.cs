using GeoAPI.Geometries;

namespace ValraRa
{
    /// <summary>
    /// 地图要素：属性和几何图形
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// 属性值，没有该属性时为null
        /// </summary>
        object this[string name] { get; }
        void Set(string name, object value);
        /// <summary>
        /// May be null; FeatureCollection.Extents skips features without geometry.
        /// </summary>
        IGeometry Geometry { get; set; }
    }
}
