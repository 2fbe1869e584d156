using System;
using System.Collections.Generic;
using GeoAPI.Geometries;

namespace ValraRa.Termine
{
    /// <summary>
    /// 要素数据提供者的基类
    /// </summary>
    public abstract class FeatureProviderBase : IDisposable
    {
        protected FeatureProviderBase(IGeometryFactory geoFactory)
        {
        }

        /// <summary>
        /// 数据源是否已打开
        /// </summary>
        public bool IsOpen { get; protected set; }

        /// <summary>
        /// Open reports success by its return value; IsOpen is set only by derived classes.
        /// </summary>
        public abstract bool Open();
        public abstract void Close();
        public abstract IEnumerable<IFeature> LoadFeatures();
        public abstract int GetFeatureCount();
        public abstract IExtents GetExtents();
        public abstract void NeedReload();

        /// <summary>
        /// Does nothing here; a derived class holding resources has to override it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
