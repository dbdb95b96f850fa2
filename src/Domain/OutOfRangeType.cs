/*
 * Where a value lies against its range: below, normal, above.
 */
namespace LiveCapture.Domain
{
    public enum OutOfRangeType
    {
        Below,
        Normal,
        Above
    }
}
