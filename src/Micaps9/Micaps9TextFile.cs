/*
 * Reads a whitespace-separated text file whose header names it "diamond" or "march" with type
 * number 9, and turns each record into a feature with attributes and either a line or a polygon
 * geometry. ReadFeatures rewinds the shared stream and checks the header, then loops over the
 * records. For each one, ReadAttributes consumes the record's header words and returns its point
 * count, ReadCoordinates reads that many x/y pairs and their bounding box, and CreateGeometry
 * builds the shape from coordinates passed through ConvertPoint. When clipping was requested at
 * construction, a WorldBorderCoordinatesProcess splits each record's points into several lists,
 * and each list becomes its own feature. Every read goes through ReadNextWord, so records are
 * parsed by token order alone and line breaks carry no meaning.
 */
using Micaps.Core;
using ValraRa.Rendering2D;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GeoAPI.Geometries;
using GeoAPI.Coordinates;
using ValraRa.Data.Providers.DataProcessStrategy;
using GeoAPI.CoordinateSystems.Transformations;

namespace ValraRa.Data.Providers
{
    public class Micaps9TextFile : Micaps9File
    {
        /// <summary>
        /// Assigned only when clipping is requested and null otherwise, which sends ReadFeatures
        /// down the unclipped path. One instance is reused for every record, so its bound
        /// properties are overwritten before each Process call.
        /// </summary>
        private CoordinatesProcessBase _coordinatesProcessor = null;
         /// <summary>
        /// MICAPS第九类单分析文件数据提供者的构造函数
        /// </summary>
        /// <param name="filename">数据文件名</param>
        /// <param name="factory">几何图形对象工厂</param>
        /// <param name="needClipping">是否需要剪切（根据当前剪切区域）</param>
        public Micaps9TextFile(string filename, IGeometryFactory factory, Boolean needClipping)
            : this(filename, factory, null, needClipping)
        { }

        /// <summary>
        /// 文件类型
        /// </summary>
        private readonly int FileType = 9;
        /// <summary>
        /// The first constructor reaches this one with a null transformation. The clipping
        /// processor is created only when needClipping is true.
        /// </summary>
        public Micaps9TextFile(string fileanme, IGeometryFactory factory, ICoordinateTransformation trans, Boolean needClipping)
            : base(fileanme, factory, trans, needClipping)
        {
            if (needClipping)
            {
                _coordinatesProcessor = new WorldBorderCoordinatesProcess();
            }
        }
        /// <summary>
        /// 读取所有该格式文件中所定义的要素
        /// </summary>
        /// <param name="ProjectionSrid">当前地图的投影坐标系统ID号</param>
        /// <param name="geoCenter">当前地图的中心点</param>
        /// <param name="startPoint">当前地图的左上角点</param>
        /// <param name="endPoint">当前地图的右下角点</param>
        /// <returns>要素枚举</returns>
        public override IEnumerable<IFeature> ReadFeatures(int ProjectionSrid, Point2D geoCenter, Point2D startPoint, Point2D endPoint)
        {
            // ReadFeatures is an iterator, so this exception surfaces on the first MoveNext, not
            // when the method is called.
            if (!IsOpen)
            {
                throw new InvalidOperationException("file is not opened, can't read data!");
            }
            // Rewinding makes every enumeration start again at the header. leaveOpen keeps
            // _fileStream open after the reader is disposed, so later enumerations can read it
            // again.
            _fileStream.Seek(0, SeekOrigin.Begin);
            using (StreamReader sr = new StreamReader(_fileStream, Encoding.Default, leaveOpen: true))
            {
                // The first word is the format keyword and the second is the numeric file type.
                string strID = ReadNextWord(sr);

                string strFileID = ReadNextWord(sr);
                //微分特征：Diamond      2      121 80
                //等值线 March    2  141 92
                int intFileCharSign = 0;
                // The comparison ignores case, so "Diamond" and "DIAMOND" both give 1.
                if (String.Compare(strID, "diamond", true) == 0)
                    intFileCharSign = 1;//diamond  类型
                if (String.Compare(strID, "march", true) == 0)
                    intFileCharSign = 2;//march  类型
                // An unknown keyword ends the sequence empty instead of throwing.
                if (intFileCharSign == 0)
                {
                    yield break;
                }

                // A non-numeric second word such as "abc" makes Convert.ToInt32 throw
                // FormatException. A numeric value other than 9 ends the sequence quietly.
                if (Convert.ToInt32(strFileID) != FileType)
                {
                    yield break;
                }
                //读文件描述
                _fileDescription = ReadNextWord(sr);

                //读取剩下没用的前10个数据
                for (int i = 0; i < 10; i++)
                    ReadNextWord(sr);

                // Serves as each feature's ID and grows once per yielded feature. If the first
                // record is split into two pieces, they get "0" and "1", and the next feature gets
                // "2".
                int FeatureIndex = 0;//很重要的变量  

                while (!sr.EndOfStream)
                {
                    Properties feaProperty = new Properties();
                    // A zero count skips the record without reading coordinates. This happens at
                    // the end of the file, where ReadNextWord returns an empty word and uses up
                    // any trailing whitespace, which lets EndOfStream become true.
                    int PointCount = ReadAttributes(feaProperty, sr, intFileCharSign);//读取一个个要素
                    if (PointCount > 0)
                    {
                        Point2D minPoint;
                        Point2D maxPoint;

                        var points = ReadCoordinates(sr, PointCount, out minPoint, out maxPoint);
                        //将当前要素的所有经纬度转成需要的坐标
                        if (_needClipping && _coordinatesProcessor != null)
                        {
                            // The processor is shared across records, so the projection, this
                            // record's bounding box and the map window must all be set before
                            // Process runs.
                            _coordinatesProcessor.ProjectionSrid = ProjectionSrid;
                            _coordinatesProcessor.MinPoint = minPoint;
                            _coordinatesProcessor.MaxPoint = maxPoint;
                            _coordinatesProcessor.StartPoint = startPoint;
                            _coordinatesProcessor.EndPoint = endPoint;
                            _coordinatesProcessor.GeoCenter = geoCenter;

                            var convertedPointListLists = _coordinatesProcessor.Process(points);

                            foreach (var pointList in convertedPointListLists)
                            {
                                // Empty pieces are dropped before a feature is created, so they
                                // use up no ID.
                                if (pointList.Count == 0)
                                    continue;

                                IFeature feature = new ValraRa.Feature(null, FeatureIndex.ToString());

                                for (int i = 0; i < feaProperty.Elements.Length; i++)
                                    feature.Set(feaProperty.Elements[i], feaProperty.Get(feaProperty.Elements[i]).ToString());

                                // Fill was stored as "0" for diamond records and as the parsed
                                // number for march records. It is copied here as a string and
                                // parsed back; only 1 produces a polygon, and any other value
                                // produces a line.
                                bool isFill = Convert.ToInt32(feature[Micaps9DataAttributes.Fill].ToString()) == 1;
                                feature.Geometry = CreateGeometry(ConvertToCoordinates(pointList), isFill);

                                FeatureIndex++;
                                yield return feature;
                            }
                            continue;
                        }
                        else
                        {
                            // Without clipping, each record becomes exactly one feature holding
                            // all of its points.
                            IFeature feature = new ValraRa.Feature(null, FeatureIndex.ToString());

                            for (int i = 0; i < feaProperty.Elements.Length; i++)
                                feature.Set(feaProperty.Elements[i], feaProperty.Get(feaProperty.Elements[i]).ToString());

                            bool isFill = Convert.ToInt32(feature[Micaps9DataAttributes.Fill].ToString()) == 1;

                            feature.Geometry = CreateGeometry(ConvertToCoordinates(points), isFill);

                            FeatureIndex++;
                            yield return feature;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将一系列2D点转换成坐标
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private IEnumerable<ICoordinate> ConvertToCoordinates(IEnumerable<Point2D> points)
        {
            // The sequence is lazy: each point is wrapped by the coordinate factory and passed
            // through ConvertPoint only when the sequence is enumerated.
            foreach (var point in points)
                yield return ConvertPoint(_geoFactory.CoordinateFactory.Create(point.X, point.Y));
        }


        /// <summary>
        /// 从文件流中读取坐标(点)
        /// </summary>
        /// <param name="sr">数据流</param>
        /// <param name="pointCount">点的个数</param>
        /// <param name="minPoint">最小点</param>
        /// <param name="maxPoint">最大点</param>
        /// <returns>一个目标的所有点</returns>
        private List<Point2D> ReadCoordinates(StreamReader sr, int pointCount, out Point2D minPoint, out Point2D maxPoint)
        {
            List<Point2D> list = new List<Point2D>();

            // The bounds start at inverted longitude/latitude extremes so that the first point
            // replaces them. Values outside that range still widen the box: x = 200 makes maxX
            // 200.
            double minX = 180;
            double maxX = -180;
            double minY = 90;
            double maxY = -90;
            for (int j = 0; j < pointCount; j++)
            {
                double x = Convert.ToDouble(ReadNextWord(sr));
                double y = Convert.ToDouble(ReadNextWord(sr));

                if (x > maxX)
                    maxX = x;
                if (x < minX)
                    minX = x;

                if (y > maxY)
                    maxY = y;
                if (y < minY)
                    minY = y;

                list.Add(new Point2D(x, y));
            }


            minPoint = new Point2D(minX, minY);
            maxPoint = new Point2D(maxX, maxY);

            return list;
        }
        /// <summary>
        /// 依坐标集合（大地坐标或投影坐标）和fill属性创建图形
        /// </summary>
        /// <param name="coordinates">坐标集合</param>
        /// <param name="isFill">fill属性是否定义为填充</param>
        /// <returns>几何对象</returns>
        private IGeometry CreateGeometry(IEnumerable<ICoordinate> coordinates, bool isFill)
        {
            // The coordinates are materialized into a sequence so that the ring-closing step can
            // compare and append to them.
            ICoordinateSequence seq = _geoFactory.CoordinateSequenceFactory.Create(coordinates);
            if (isFill)
            {
                // A linear ring must end on its first coordinate, so the first coordinate is
                // appended when the last one is not it.
                if (seq.First != seq.Last)
                    seq.Add(seq.First);
                ILinearRing shell = _geoFactory.CreateLinearRing(seq);
                return _geoFactory.CreatePolygon(shell);
            }
            else
                return _geoFactory.CreateLineString(seq);
        }

        /// <summary>
        /// Diamond records have five header words: count, line type, color, width and one more
        /// word; fill is forced to "0". March records have count, line type, fill, color, width,
        /// one more word and then two words, of which the second becomes Name. An empty count word
        /// or an unknown type returns 0.
        /// </summary>
        private int ReadAttributes(Properties feaProperty, StreamReader sr, int filetype)
        {
            // 1:Diamond
            // 2：March
            if (filetype == 1)
            {
                string strPointCount = ReadNextWord(sr);
                if (string.IsNullOrEmpty(strPointCount))
                    return 0;

                int PointCount = Convert.ToInt32(strPointCount);
                feaProperty.Set(Micaps9DataAttributes.PointCount, PointCount);
                int LineType = Convert.ToInt32(ReadNextWord(sr));
                feaProperty.Set(Micaps9DataAttributes.LineType, LineType);

                feaProperty.Set(Micaps9DataAttributes.Fill, "0");

                int LineColor = Convert.ToInt32(ReadNextWord(sr));
                feaProperty.Set(Micaps9DataAttributes.LineColor, LineColor);
                int LineWidth = Convert.ToInt32(ReadNextWord(sr));
                feaProperty.Set(Micaps9DataAttributes.LineWidth, LineWidth);

                // This fifth word is read only to keep the stream aligned on the coordinates; its
                // value is not stored.
                LineType = Convert.ToInt32(ReadNextWord(sr));

                return PointCount;
            }
            else if (filetype == 2)
            {
                // In a march record, any parse failure returns 0, so that record produces no
                // feature instead of ending the enumeration.
                try
                {
                    string strPointCount = ReadNextWord(sr);
                    if (string.IsNullOrEmpty(strPointCount))
                        return 0;

                    int PointCount = Convert.ToInt32(strPointCount);
                    feaProperty.Set(Micaps9DataAttributes.PointCount, PointCount);
                    int LineType = Convert.ToInt32(ReadNextWord(sr));
                    feaProperty.Set(Micaps9DataAttributes.LineType, LineType);
                    int Fill = Convert.ToInt32(ReadNextWord(sr));
                    feaProperty.Set(Micaps9DataAttributes.Fill, Fill);
                    int LineColor = Convert.ToInt32(ReadNextWord(sr));
                    feaProperty.Set(Micaps9DataAttributes.LineColor, LineColor);
                    int LineWidth = Convert.ToInt32(ReadNextWord(sr));
                    feaProperty.Set(Micaps9DataAttributes.LineWidth, LineWidth);
                    LineType = Convert.ToInt32(ReadNextWord(sr));

                    // The first of these two words is discarded; only the second is stored as
                    // Name.
                    string Name = ReadNextWord(sr);
                    Name = ReadNextWord(sr);
                    feaProperty.Set(Micaps9DataAttributes.Name, Name);
                    return PointCount;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// 从文本流中读取下一个单词
        /// </summary>
        /// <param name="s">要读取的文本流</param>
        /// <returns>单词</returns>
        private string ReadNextWord(StreamReader s)
        {
            // Leading whitespace is skipped, and the end of the stream yields "". Characters are
            // then collected until the next whitespace, which is consumed. With input "  12 34",
            // the method returns "12" and leaves "34" for the next call.
            int c = s.Read();
            while (c != -1 && char.IsWhiteSpace(Convert.ToChar(c)))
                c = s.Read();
            if (c == -1)
                return "";
            StringBuilder b = new StringBuilder();
            while (c != -1 && !char.IsWhiteSpace(Convert.ToChar(c)))
            {
                b.Append(Convert.ToChar(c));
                c = s.Read();
            }
            return b.ToString();
        }
    }
}
