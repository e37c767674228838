/*
 * Defines two orientation values, Potrait and Landscape, for callers to pick between.
 */
namespace Gecko
{
    public enum Orientation
    {
        Potrait,
        Landscape
    }
}
