using System;
using GeoAPI.Geometries;
using ValraRa;
using ValraRa.Data.Providers;

// Prints the features of a MICAPS 9 file: dotnet run --project example -- FILE [--binary]
class Program
{
    static readonly string[] AttributeNames =
    {
        Micaps9DataAttributes.PointCount, Micaps9DataAttributes.LineType, Micaps9DataAttributes.LineColor,
        Micaps9DataAttributes.LineWidth, Micaps9DataAttributes.Fill, Micaps9DataAttributes.Name
    };

    static void Main(string[] args)
    {
        // The path must be args[0]; "--binary" is recognized only as the second argument.
        bool isBinary = args.Length > 1 && args[1] == "--binary";
        using (Micaps9FileProvider provider = new Micaps9FileProvider(args[0], new Stubs.GeometryFactory(), isBinary, false))
        {
            provider.Open();
            foreach (IFeature feature in provider.LoadFeatures())
            {
                foreach (string name in AttributeNames)
                {
                    // Missing attributes read as null and are skipped, so each line shows only the
                    // attributes a feature has.
                    if (feature[name] != null)
                        Console.Write(name + "=" + feature[name] + " ");
                }
                Console.WriteLine(feature.Geometry.AsText());
            }
            Console.WriteLine("features: " + provider.GetFeatureCount());
            IExtents extents = provider.GetExtents();
            Console.WriteLine("extents: " + extents.Min.X + " " + extents.Min.Y + " " + extents.Max.X + " " + extents.Max.Y);
        }
    }
}
