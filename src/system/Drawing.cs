namespace system
{
    /// <summary>
    /// Declares no members, so it carries no state or behaviour.
    /// </summary>
    internal class Drawing
    {
    }
}
