/// <summary>
/// A parameter as shown in a session's detail: its value before (initial) and after (final) the
/// session, and the name it is sorted by.
/// </summary>
public class ParameterElement
{
    public AParameter initial;
    public AParameter final;
    public string name;

    public ParameterElement()
    {
        initial = null;
        final = null;
        name = string.Empty;
    }
}
