/// <summary>
/// Cast to and from the gender dropdown's index, so the order is the dropdown's.
/// </summary>
public enum Gender
{
    UNKNOWN,
    MAN,
    WOMAN,
    UNDEFINED
}
