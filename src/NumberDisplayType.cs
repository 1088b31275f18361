/// <summary>
/// Number formatting choices; NotSet, the zero value, is the default when unassigned.
/// </summary>
public enum NumberDisplayType
{
    NotSet,
    Suffix,
    Sci,
    Eng,
    Fun,
    Roman
}
