using System.Collections.Generic;
using GeoAPI.Geometries;

namespace ValraRa
{
    public class Feature : IFeature
    {
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

        public Feature(IGeometry geometry, string id)
        {
            Geometry = geometry;
            Id = id;
        }

        public string Id { get; private set; }

        public IGeometry Geometry { get; set; }

        public object this[string name]
        {
            get
            {
                object value;
                // A missing name leaves value null, so absent attributes read as null rather than
                // throwing.
                _attributes.TryGetValue(name, out value);
                return value;
            }
        }

        public void Set(string name, object value)
        {
            // Replaces any earlier value under the same, case-sensitive name.
            _attributes[name] = value;
        }
    }
}
