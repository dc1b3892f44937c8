namespace QUAREVIA.Operators.Primitives
{
    /// <summary>
    /// How a line primitive ends: a Ray ends at Point1, a ReverseRay at Point2, a Segment at both.
    /// </summary>
    public enum LinePrimitiveType
    {
        None        = 0,
        Line        = 1,
        Ray         = 2,
        Segment     = 3,
        ReverseRay  = 4
    }
}
