/*
 * Units for scaling a TimeSpan; the units are numbered 0 to 5, and MinMax is set explicitly to 15.
 */
namespace ProtoBuf
{
    internal enum TimeSpanScale
    {
        Days,
        Hours,
        Minutes,
        Seconds,
        Milliseconds,
        Ticks,
        MinMax = 15
    }
}
