namespace AnimationOrTween
{
    /// <summary>
    /// In which direction should GetActiveTween be playing?
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The signs give the direction: Reverse is -1, Forward is 1 and Toggle is 0.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
