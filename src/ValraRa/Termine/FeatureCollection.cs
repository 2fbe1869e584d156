using System.Collections;
using System.Collections.Generic;
using GeoAPI.Geometries;

namespace ValraRa.Termine
{
    /// <summary>
    /// 要素集合
    /// </summary>
    public class FeatureCollection : IEnumerable<IFeature>
    {
        private readonly IGeometryFactory _geoFactory;
        private readonly List<IFeature> _features = new List<IFeature>();

        public FeatureCollection(IGeometryFactory geoFactory)
        {
            _geoFactory = geoFactory;
        }

        public bool IsUsingSpatiallyIndexed { get; set; }

        public int Count { get { return _features.Count; } }

        /// <summary>
        /// 包含所有要素几何图形的范围
        /// </summary>
        public IExtents Extents
        {
            get
            {
                // Recomputed on every get; features without geometry are skipped, so an empty
                // collection returns the factory's empty extents.
                IExtents extents = _geoFactory.CreateExtents();
                foreach (IFeature feature in _features)
                {
                    if (feature.Geometry != null)
                        extents.ExpandToInclude(feature.Geometry.Extents);
                }
                return extents;
            }
        }

        public void AddRange(IEnumerable<IFeature> features)
        {
            // Enumerates features at once, so a lazy reader runs to completion here; duplicates
            // are kept.
            _features.AddRange(features);
        }

        public void Clear()
        {
            _features.Clear();
        }

        public IEnumerator<IFeature> GetEnumerator()
        {
            // Adding or clearing during enumeration makes the List enumerator throw
            // InvalidOperationException.
            return _features.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
