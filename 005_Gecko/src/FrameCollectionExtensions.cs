/*
 * Extension methods that find a frame element in a list by its Name.
 */
using System.Collections.Generic;
using System.Linq;

using Gecko.DOM;


public static class FrameCollectionExtensions
{

    public static GeckoFrameElement FindByName<T>(this List<T> frames, string name) where T : GeckoFrameElement
    {
        // Returns null when no frame matches, and SingleOrDefault throws when two or more frames
        // share the name.
        return frames.SingleOrDefault(f => f.Name == name);
    }

    /// <summary>
    /// This overload applies only to lists of GeckoIFrameElement.
    /// </summary>
    public static GeckoIFrameElement FindByName<T>(this List<GeckoIFrameElement> frames, string name)
    {
        return frames.SingleOrDefault(f => f.Name == name);
    }


}
