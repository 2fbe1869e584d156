// Stand-in for the GeoAPI geometry factory that a map application hands to the provider: the geometry
// work is handed on to NetTopologySuite.
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Coordinates;
using GeoAPI.Geometries;
using Nts = NetTopologySuite.Geometries;

namespace Stubs
{
    public class GeometryFactory : IGeometryFactory, ICoordinateFactory, ICoordinateSequenceFactory
    {
        private readonly Nts.GeometryFactory _ntsFactory = new Nts.GeometryFactory();

        public ICoordinateFactory CoordinateFactory { get { return this; } }
        public ICoordinateSequenceFactory CoordinateSequenceFactory { get { return this; } }

        public ICoordinate Create(double x, double y)
        {
            return new Coordinate(x, y);
        }

        public ICoordinateSequence Create(IEnumerable<ICoordinate> coordinates)
        {
            CoordinateSequence sequence = new CoordinateSequence();
            sequence.AddRange(coordinates);
            return sequence;
        }

        public IGeometry CreateLineString(ICoordinateSequence coordinates)
        {
            return new Geometry(_ntsFactory.CreateLineString(ToNts(coordinates)));
        }

        /// <summary>NetTopologySuite refuses a ring that is not closed.</summary>
        public ILinearRing CreateLinearRing(ICoordinateSequence coordinates)
        {
            return new LinearRing(_ntsFactory.CreateLinearRing(ToNts(coordinates)));
        }

        public IGeometry CreatePolygon(ILinearRing shell)
        {
            return new Geometry(_ntsFactory.CreatePolygon((Nts.LinearRing)((LinearRing)shell).NtsGeometry));
        }

        public IExtents CreateExtents()
        {
            return new Extents(new Nts.Envelope());
        }

        private static Nts.Coordinate[] ToNts(ICoordinateSequence coordinates)
        {
            return coordinates.Select(c => new Nts.Coordinate(c.X, c.Y)).ToArray();
        }

        private class Coordinate : ICoordinate
        {
            public Coordinate(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; private set; }
            public double Y { get; private set; }
        }

        private class CoordinateSequence : List<ICoordinate>, ICoordinateSequence
        {
            public ICoordinate First { get { return this[0]; } }
            public ICoordinate Last { get { return this[Count - 1]; } }
        }

        private class Geometry : IGeometry
        {
            public readonly Nts.Geometry NtsGeometry;

            public Geometry(Nts.Geometry ntsGeometry)
            {
                NtsGeometry = ntsGeometry;
            }

            public IExtents Extents { get { return new Extents(NtsGeometry.EnvelopeInternal.Copy()); } }

            public string AsText()
            {
                return NtsGeometry.AsText();
            }
        }

        private class LinearRing : Geometry, ILinearRing
        {
            public LinearRing(Nts.LinearRing ring) : base(ring)
            {
            }
        }

        private class Extents : IExtents
        {
            private readonly Nts.Envelope _envelope;

            public Extents(Nts.Envelope envelope)
            {
                _envelope = envelope;
            }

            public ICoordinate Min { get { return new Coordinate(_envelope.MinX, _envelope.MinY); } }
            public ICoordinate Max { get { return new Coordinate(_envelope.MaxX, _envelope.MaxY); } }

            public void ExpandToInclude(IExtents other)
            {
                _envelope.ExpandToInclude(((Extents)other)._envelope);
            }
        }
    }
}
