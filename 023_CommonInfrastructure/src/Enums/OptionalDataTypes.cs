namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Kinds of extra data an effect parameter can carry; None is the default.
    /// </summary>
    public enum OptionalDataTypes
    {
        None,
        ArrayReal,
        Image,
        ArrayParameter,
        String,
        NamedString
    }
}
