namespace Melvinor.Runtime
{
    /// <summary>
    /// A callback without arguments.
    /// </summary>
    public delegate void Action();
}
