/*
 * Orientation choice: Vertical is 0 and Horizontal is 1.
 */
namespace Jallalio
{
    public enum Direction
    {
        Vertical,
        Horizontal,
    }
}
