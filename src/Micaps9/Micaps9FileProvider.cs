/*
 * Exposes a MICAPS 9 file as a feature provider. The constructor picks a binary or a text reader.
 * LoadFeatures reads once into a cached FeatureCollection, and count and extents are then answered
 * from that cache. ProjectionSrid, MapGeoCenter, StartPoint and EndPoint are passed to the reader
 * at load time, so they should be set before the first load. NeedReload reopens the reader and
 * empties the cache so the next load reads again.
 */
using System.Collections;
using System.Collections.Generic;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using ValraRa.Rendering2D;
using ValraRa.Termine;

namespace ValraRa.Data.Providers
{
    /// <summary>
    /// 图形数据提供
    /// </summary>
    public class Micaps9FileProvider : FeatureProviderBase
    {
        private string _fileName;
        private bool _isLoaded;
        private IGeometryFactory _geoFactory;
        private ICoordinateSystemFactory _coordiFactory;
        private FeatureCollection _cachedFeatures;
        private Micaps9File _micaps9File;

        #region 构造函数

        /// <summary>
        /// Passes null for the coordinate system factory and the transformation, and turns spatial
        /// indexing of the cache off.
        /// </summary>
        public Micaps9FileProvider(string fileName, IGeometryFactory factory,bool isBinary, bool needClipping)
            :this(fileName, factory, null, null, false, isBinary, needClipping)
        {}

        public Micaps9FileProvider(string file, IGeometryFactory geoFactory, 
            ICoordinateSystemFactory coordiFactory, ICoordinateTransformation trans, bool isIndex, bool isBinary, bool needClipping)
            :base(geoFactory)
        {
            this._fileName = file;
            this._geoFactory = geoFactory;
            this._coordiFactory = coordiFactory;
            _cachedFeatures = new FeatureCollection(geoFactory);
            // isIndex only affects how the cache is indexed; it is not passed to the reader.
            _cachedFeatures.IsUsingSpatiallyIndexed = isIndex;
            if (isBinary)
            {
                _micaps9File = new Micaps9BinaryFile(file, geoFactory, trans, needClipping);
            }
            else
            {
                _micaps9File = new Micaps9TextFile(file, geoFactory, trans, needClipping);
            }
        }
        #endregion
        #region IFeatureProvider Members
        /// <summary>
        /// 获取Feature要素集合总数
        /// </summary>
        public override int GetFeatureCount()
        {
            // Counts cached features, so the result stays zero until LoadFeatures has run.
            return _cachedFeatures.Count;
        }
        public override IEnumerable<IFeature> LoadFeatures()
        {
            // After the first load, later calls return the same collection without reading the
            // file again. Changed map properties take effect only after NeedReload.
            if (IsLoaded)
                return _cachedFeatures;
            _isLoaded = true;
            // The reader receives the map properties as they stand at this moment, and its
            // features are appended to the cache.
            _cachedFeatures.AddRange(_micaps9File.ReadFeatures(ProjectionSrid, MapGeoCenter, StartPoint, EndPoint));
            return _cachedFeatures;
        }

        public bool IsLoaded { get { return _isLoaded; } }

        public override void NeedReload()
        {
            // Does nothing if nothing was loaded. Otherwise it reopens the reader so it gets a
            // fresh stream, then clears the cache and the loaded flag.
            if (IsLoaded)
            {
                Close();
                Open();
                _cachedFeatures.Clear();
                _isLoaded = false;
            }
        }

        public override IExtents GetExtents()
        {
            // Taken from the cache, so the extents are empty before loading.
            return _cachedFeatures.Extents;
        }
        /// <summary>
        /// 打开图形数据源 返回数据源是否被成功打开
        /// </summary>
        public override bool Open()
        {
            _micaps9File.Open();
            // Mirrors the reader's state. Because the reader's Open returns early when already
            // open, repeated calls are harmless.
            IsOpen = _micaps9File.IsOpen;
            return IsOpen;
        }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Closing after the base disposal releases the reader's file stream.
            Close();
        }
        /// <summary>
        /// 关闭图形源
        /// </summary>
        public override void Close()
        {
            // Only an open provider forwards Close, so repeated Close or Dispose calls do nothing.
            if (IsOpen)
            {
                _micaps9File.Close();
                IsOpen = false;
            }
        }
        /// <summary>
        /// 需要将目标要素转换到地图投影上，需要此参数
        /// </summary>
        public int ProjectionSrid { get; set; }
        /// <summary>
        /// 目标图幅的地理中心点，用于计算转换后的坐标与图幅的对应关系
        /// </summary>
        public Point2D MapGeoCenter { get; set; }
        /// <summary>
        /// 目标图幅的起始点，用于计算转换后的坐标与图幅的对应关系
        /// </summary>
        public Point2D StartPoint { get; set; }
        /// <summary>
        /// 目标图幅的结束点，用于计算转换后的坐标与图幅的对应关系
        /// </summary>
        public Point2D EndPoint { get; set; }
        #endregion
    }
}
