// Stand-in for Properties of Micaps.Core, the MICAPS platform's core library, which can't be had here:
// named values that keep the order in which their names were first set.
using System.Collections.Generic;
using System.Linq;

namespace Micaps.Core
{
    public class Properties
    {
        private readonly OrderedDictionary<string, object> _values = new OrderedDictionary<string, object>();

        public void Set(string name, object value)
        {
            _values[name] = value;
        }

        public object Get(string name)
        {
            return _values[name];
        }

        public string[] Elements
        {
            get { return _values.Keys.ToArray(); }
        }
    }
}
