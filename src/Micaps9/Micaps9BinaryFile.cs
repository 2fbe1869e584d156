/*
 * Turns a binary Micaps9 file into a lazy sequence of line or polygon features for 2D rendering.
 * ReadFeatures rewinds the base class's _fileStream, takes the date token from a header string
 * into _fileDescription, then reads records: an eight-token string header followed by pointCount
 * pairs of single-precision x/y values. When clipping is on, each record's points, bounding box
 * and view parameters go to the WorldBorderCoordinatesProcess made by the constructor, which may
 * return several point lists, each yielded as its own feature. Each point passes through
 * ConvertPoint, and CreateGeometry then builds a LineString or a closed Polygon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Coordinates;

using GeoAPI.Geometries;

using ValraRa.Data.Providers.DataProcessStrategy;
using ValraRa.Rendering2D;


namespace ValraRa.Data.Providers
{
    /// <summary>
    /// Micaps9格点文件类，可以直接读取Micaps9格点文件中的内容，对其各种格式的图形要素进行要素化。
    /// </summary>
    internal class Micaps9BinaryFile : Micaps9File
    {

        /// <summary>
        /// Stays null unless the constructor got needClipping true; ReadFeatures checks both the
        /// flag and null before using it.
        /// </summary>
        private  CoordinatesProcessBase _coordinatesProcessor;


        /// <summary>
        /// 构造micaps9格点文件对象，该类可以用于自身命令出图，MICAPS平台命令出图（示例如下:Z:\data\data\nafp\imp_ecmf\ECMF_18_MSLP_20120624080.000）
        /// 当为后一种情况时该类会自动识别时间信息及高度层次
        /// </summary>
        /// <param name="filename">格点文件的文件名</param>
        /// <param name="factory">生成的图形要素集合使用的坐标系统工厂</param>
        public Micaps9BinaryFile(string filename, IGeometryFactory factory, bool needClipping)
            : this(filename, factory, null, needClipping)
        {
        }


        /// <summary>
        /// 构造micaps9格点文件对象，该类可以用于自身命令出图，MICAPS平台命令出图（示例如下:Z:\data\data\nafp\imp_ecmf\ECMF_18_MSLP_20120624080.000）
        /// 当为后一种情况时该类会自动识别时间信息及高度层次
        /// </summary>
        /// <param name="fileName">格点文件的文件名</param>
        /// <param name="factory">生成的图形要素集合使用的坐标系统工厂</param>
        /// <param name="trans">生成的图形要素集合使用的坐标转换对象</param>
        /// <param name="needClipping">是否需要经纬线截断处理</param>
        public Micaps9BinaryFile(string fileName, IGeometryFactory factory, ICoordinateTransformation trans, bool needClipping)
            : base(fileName, factory, trans, needClipping)
        {


            if (needClipping)
            {
                _coordinatesProcessor = new WorldBorderCoordinatesProcess();
            }

        }

        #region 通过读取 Micaps9 格点文件的内容，得到其图形元素,2D渲染使用


        /// <summary>
        /// 读取的图形要素集
        /// </summary>
        public override IEnumerable<IFeature> ReadFeatures(int ProjectionSrid, Point2D geoCenter, Point2D startPoint, Point2D endPoint)
        {
            // Nothing runs until the sequence is enumerated; rewinding here makes each enumeration
            // start again at the header.
            _fileStream.Seek(0, SeekOrigin.Begin);
            // leaveOpen is true, so disposing the reader at the end of enumeration does not close
            // the stream owned by the base class.
            using (var binaryReader = new BinaryReader(_fileStream, System.Text.Encoding.UTF8, true))
            {
                // ReadString reads a length-prefixed string, not a text line; the header needs at
                // least three space-separated tokens or the index below throws.
                string firstLine = binaryReader.ReadString();//如:cimiss c1d20120622080 .000
                string[] firstItems = firstLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string timeString = firstItems[2];//第三个字符串表示日期

                string secondLine = binaryReader.ReadString();
                _fileDescription = timeString;//用日期字符串进行desripiton赋值
                // Counts features across all records, so the ids given to Feature run 0, 1, 2, …
                // within one enumeration.
                int featureCount = 0;
                // PeekChar returns -1 at the end of the stream, which ends the loop after the last
                // complete record.
                while (binaryReader.PeekChar() != -1)
                {
                    secondLine = binaryReader.ReadString();
                    // A malformed record header ends the whole sequence here rather than skipping
                    // to the next record.
                    if (secondLine.Length<2)
                    {
                        yield break;
                    }
                    string[] thirdLineItems = secondLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (thirdLineItems.Length != 8)
                    {
                        yield break;
                    }
                    // Only tokens 0, 1, 2 and 7 are read; for a header like "12 0 1 …", 12 points
                    // follow and, because token 2 is 1, they become a polygon.
                    int pointCount = Convert.ToInt32(thirdLineItems[0]);
                    int nGrade = Convert.ToInt32(thirdLineItems[1]);
                    bool fillOrSmooth = Convert.ToInt32(thirdLineItems[2]) == 1;
                    string charColor = thirdLineItems[7];
                    var points = new List<Point2D>();

                    // The box starts inverted so the first point sets both min and max; points
                    // beyond ±180/±90 still widen it.
                    double maxLongitude = -180;
                    double minLongitude = 180;
                    double maxLatitude = -90;
                    double minLatitude = 90;
                    for (int i = 0; i < pointCount; i++)
                    {
                        // Each point is two 4-byte floats, x then y, widened to double.
                        double x = binaryReader.ReadSingle();
                        double y = binaryReader.ReadSingle();
                        points.Add(new Point2D(x, y));
                        if (x > maxLongitude)
                            maxLongitude = x;
                        if (x < minLongitude)
                            minLongitude = x;
                        if (y > maxLatitude)
                            maxLatitude = y;

                        if (y < minLatitude)
                            minLatitude = y;
                    }
                    if (_needClipping && _coordinatesProcessor != null)
                    {

                        _coordinatesProcessor.ProjectionSrid = ProjectionSrid;
                        _coordinatesProcessor.MinPoint = new Point2D(minLongitude, minLatitude);
                        _coordinatesProcessor.MaxPoint = new Point2D(maxLongitude, maxLatitude);
                        _coordinatesProcessor.StartPoint = startPoint;
                        _coordinatesProcessor.EndPoint = endPoint;
                        _coordinatesProcessor.GeoCenter = geoCenter;
                        // Empty point lists from the processor are skipped so no feature with an
                        // empty geometry is produced.
                        foreach (var pointsList in _coordinatesProcessor.Process(points))
                        {
                            if (pointsList.Count == 0)
                                continue;
                            IFeature feature = new Feature(null, featureCount.ToString());
                            feature.Geometry = CreateGeometry(ConvertToCoordinates(pointsList), fillOrSmooth);
                            featureCount++;
                            yield return feature;

                        }
                    }
                    else
                    {
                        IFeature feature = new Feature(null, featureCount.ToString());
                        feature.Geometry = CreateGeometry(ConvertToCoordinates(points), fillOrSmooth);
                        featureCount++;
                        yield return feature;

                    }

                }
            }
        }



        #endregion
        /// <summary>
        /// Lazily maps each point to a coordinate from the factory and runs it through the base
        /// class's ConvertPoint.
        /// </summary>
        private IEnumerable<ICoordinate> ConvertToCoordinates(IEnumerable<Point2D> points)
        {
            foreach (var point in points)
            {
                yield return ConvertPoint(_geoFactory.CoordinateFactory.Create(point.X, point.Y));
            }
        }

        private IGeometry CreateGeometry(IEnumerable<ICoordinate> coordinates, bool isFill)
        {
            ICoordinateSequence sequence = _geoFactory.CoordinateSequenceFactory.Create(coordinates);
            // Non-filled records stay open line strings; no closing point is added.
            if (!isFill)
            {
                return _geoFactory.CreateLineString(sequence);
            }
            // A linear ring must end on its start, so the first coordinate is appended when the
            // ends differ.
            if (sequence.First != sequence.Last)
            {
                sequence.Add(sequence.First);
            }
            ILinearRing ring = _geoFactory.CreateLinearRing(sequence);
            return _geoFactory.CreatePolygon(ring);
        }
    }
}
