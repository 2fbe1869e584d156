/*
 * Abstract reader for a MICAPS 9 data file. The constructor fixes the file name, geometry factory,
 * optional coordinate transformation and clipping flag. Open and Close manage a read-only
 * FileStream, guarded by IsOpen. Reading features is left to subclasses, which get the stream, the
 * factory and ConvertPoint as protected members.
 */
using System.Collections.Generic;
using System.IO;
using GeoAPI.Coordinates;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using ValraRa.Rendering2D;

namespace ValraRa.Data.Providers
{
    /// <summary>
    /// 表示对micaps9数据文件的操作
    /// </summary>
    public abstract class Micaps9File
    {
        private string _fileName;
        protected bool _needClipping;
        protected FileStream _fileStream;
        protected IGeometryFactory _geoFactory;
        protected ICoordinateTransformation _coordiTrans;
        protected string _fileDescription;

        #region 构造函数  
        
        /// <summary>
        /// Chains with a null transformation, so ConvertPoint hands every coordinate back
        /// unchanged.
        /// </summary>
        public Micaps9File(string fileName, IGeometryFactory factory, bool clipping)
            :this(fileName, factory, null, clipping)
        {
        }

        public Micaps9File(string fileName, IGeometryFactory factory, 
            ICoordinateTransformation trans, bool clipping)
        {
            this._fileName = fileName;
            this._geoFactory = factory;
            this._coordiTrans = trans;
            this._needClipping = clipping;
        }
        #endregion

        /// <summary>
        /// 当前要素是否打开
        /// </summary>
        public bool IsOpen { get; protected set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get { return _fileName; } }
        /// <summary>
        /// 文件内容描述
        /// </summary>
        public string FileDescription
        {
            get { return _fileDescription; }
            set { _fileDescription = value; }
        }
        /// <summary>
        /// 打开源
        /// </summary>
        public virtual void Open()
        {
            // Makes Open idempotent: a second call returns early and never creates a second stream
            // over the same file.
            if (IsOpen) return;
            IsOpen = true;

            // FileShare.Read lets other readers open the file at the same time but refuses writers
            // while this stream is open.
            _fileStream = new FileStream(FileName,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read,
                bufferSize: 4096,
                options: FileOptions.None);
        }
        /// <summary>
        /// 关闭源
        /// </summary>
        public virtual void Close()
        {
            // Guarding on IsOpen means calling Close twice, or before any Open, never touches a
            // stream that is already closed or was never created.
            if (IsOpen)
            {
                IsOpen = false;
                _fileStream.Close();
            }
        }
        /// <summary>
        /// 根据可能需要的转换关系和裁剪关系返回合适的坐标点，不需要就返回原值
        /// </summary>
        /// <param name="coordinate"></param>
        /// <returns></returns>
        protected ICoordinate ConvertPoint(ICoordinate coordinate)
        {
            // When a transformation is present, its MathTransform maps the coordinate into the
            // target system. Otherwise the same instance is returned as is, and no clipping is
            // applied here.
            if (_coordiTrans != null)
                return this._coordiTrans.MathTransform.Transform(coordinate);
            return coordinate;
        }
        /// <summary>
        /// 读取MICAPS V9格式的数据
        /// </summary>
        /// <param name="ProjectionSrid">目标要素到哪个投影上</param>
        /// <param name="geoCenter">目标图幅的中心点</param>
        /// <param name="startPoint">目标图幅的起始点</param>
        /// <param name="endPoint">目标图幅的结束点</param>
        /// <returns></returns>
        public abstract IEnumerable<IFeature> ReadFeatures(int ProjectionSrid, Point2D geoCenter,Point2D startPoint, Point2D endPoint);
    }
}
