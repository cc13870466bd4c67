/*
 * Wraps a list of AutoSendMesssage rows under a property with the same name.
 */
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootResultAutoSendMesssage
    {
        public List<AutoSendMesssage> AutoSendMesssage { get; set; }
    }
}
