// Stand-in for the GeoAPI library (namespace GeoAPI.Geometries), which no registry here serves:
// only the members that the provider and its callers use.
using GeoAPI.Coordinates;

namespace GeoAPI.Geometries
{
    public interface IGeometry
    {
        IExtents Extents { get; }
        string AsText();
    }

    public interface ILinearRing : IGeometry
    {
    }

    public interface IExtents
    {
        ICoordinate Min { get; }
        ICoordinate Max { get; }
        void ExpandToInclude(IExtents other);
    }

    public interface IGeometryFactory
    {
        ICoordinateFactory CoordinateFactory { get; }
        ICoordinateSequenceFactory CoordinateSequenceFactory { get; }
        IGeometry CreateLineString(ICoordinateSequence coordinates);
        ILinearRing CreateLinearRing(ICoordinateSequence coordinates);
        IGeometry CreatePolygon(ILinearRing shell);
        IExtents CreateExtents();
    }
}
