namespace MCShape
{
    /// <summary>
    /// Whether an outline edge was made by a cut, and on which side of the cut line
    /// (Clockwise: the shape lies to the right of the line's direction).
    /// </summary>
    public enum CutType
    {
        None,
        Clockwise,
        CounterClockwise,
        Both
    }
}
