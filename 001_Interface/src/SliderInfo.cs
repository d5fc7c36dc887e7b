/// <summary>
/// Holds a slider's begin, end and default values plus the MovePlain flag as plain copyable data.
/// </summary>
public class SliderInfo
{
    public float BeginValue;
    public float EndValue;
    public float DefaultValue;
    public bool MovePlain;

    /// <summary>
    /// The default describes a 0 to 1 range starting at 0.
    /// </summary>
    public SliderInfo()
    {
        BeginValue = 0;
        EndValue = 1;
        DefaultValue = 0;
        MovePlain = false;
    }

    /// <summary>
    /// Values are stored as given; nothing checks that DefaultValue lies between BeginValue and
    /// EndValue.
    /// </summary>
    public SliderInfo(float beginValue, float endValue, float defaultValue, bool movePlain)
    {
        BeginValue = beginValue;
        EndValue = endValue;
        DefaultValue = defaultValue;
        MovePlain = movePlain;
    }

    public SliderInfo(SliderInfo other)
    {
        BeginValue = other.BeginValue;
        EndValue = other.EndValue;
        DefaultValue = other.DefaultValue;
        MovePlain = other.MovePlain;
    }

    public SliderInfo Clone()
    {
        return new SliderInfo(this);
    }
}
