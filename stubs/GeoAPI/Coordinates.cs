// Stand-in for the GeoAPI library (namespace GeoAPI.Coordinates), which no registry here serves:
// only the members that the provider and its callers use.
using System.Collections.Generic;

namespace GeoAPI.Coordinates
{
    public interface ICoordinate
    {
        double X { get; }
        double Y { get; }
    }

    public interface ICoordinateFactory
    {
        ICoordinate Create(double x, double y);
    }

    public interface ICoordinateSequence : IEnumerable<ICoordinate>
    {
        ICoordinate First { get; }
        ICoordinate Last { get; }
        void Add(ICoordinate coordinate);
    }

    public interface ICoordinateSequenceFactory
    {
        ICoordinateSequence Create(IEnumerable<ICoordinate> coordinates);
    }
}
