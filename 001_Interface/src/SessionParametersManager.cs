/// <summary>
/// Wraps one ParameterManager for a session; every constructor leaves it non-null, cloning a
/// supplied manager or creating an empty one for null.
/// </summary>
public class SessionParametersManager
{
    public ParameterManager ParameterManager;

    public SessionParametersManager()
    {
        this.ParameterManager = new ParameterManager();
    }

    public SessionParametersManager(ParameterManager parameterManager)
    {
        this.ParameterManager = parameterManager != null ? (parameterManager.Clone()) : new ParameterManager();
    }

    public SessionParametersManager(SessionParametersManager other)
    {
        this.ParameterManager = other.ParameterManager != null ? (other.ParameterManager.Clone()) : new ParameterManager();
    }

    public void AddParameter(string key, AParameter value)
    {
        // Forwards unchanged, so duplicate-key handling is whatever ParameterManager.AddParameter
        // does.
        this.ParameterManager.AddParameter(key, value);
    }

    public SessionParametersManager Clone()
    {
        return new SessionParametersManager(this);
    }
}
