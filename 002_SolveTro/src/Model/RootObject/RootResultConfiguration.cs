/*
 * Wraps a list of Configuration rows under a property with the same name.
 */
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootResultConfiguration
    {
        public List<Configuration> Configuration { get; set; }
    }
}
