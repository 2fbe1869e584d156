// Stand-in for the GeoAPI library (namespaces GeoAPI.CoordinateSystems and
// GeoAPI.CoordinateSystems.Transformations), which no registry here serves: only the members that the
// provider uses. A map application implements them and hands them in.
using GeoAPI.Coordinates;

namespace GeoAPI.CoordinateSystems
{
    public interface ICoordinateSystemFactory
    {
    }
}

namespace GeoAPI.CoordinateSystems.Transformations
{
    public interface ICoordinateTransformation
    {
        IMathTransform MathTransform { get; }
    }

    public interface IMathTransform
    {
        ICoordinate Transform(ICoordinate point);
    }
}
