namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// None is the zero default, used when no application is set.
    /// </summary>
    public enum ApplicationIDEnum
    {
        None,
        Aurora2018,
        Luminar2018
    }
}
