namespace SteelLife.Builder
{
    /// <summary>
    /// Base of the builders; it has no members.
    /// </summary>
    abstract class Builder
    {
    }
}
