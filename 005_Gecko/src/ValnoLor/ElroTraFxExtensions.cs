/*
 * Extension that wraps any sequence of GeckoElement, such as a LINQ result, in a new
 * GeckoElementRbCollection.
 */
using System.Collections.Generic;

using Gecko.DOM;
using Gecko.Events;


namespace Gecko.ValnoLor
{
    public static class ElroTraFxExtensions
    {
        public static GeckoElementRbCollection ToRbCollection(this IEnumerable<GeckoElement> elements)
        {
            return new GeckoElementRbCollection(elements);
        }
    }
}
