/// <summary>
/// Pairs a ParameterManager with a StepManager for a session's settings. Every constructor leaves
/// both non-null, cloning whatever is supplied and creating empty managers for null. The Add
/// methods forward straight to the matching manager.
/// </summary>
public class SessionSettingsManager
{
    public ParameterManager ParameterManager;
    public StepManager StepManager;

    public SessionSettingsManager()
    {
        this.ParameterManager = new ParameterManager();
        this.StepManager = new StepManager();
    }

    /// <summary>
    /// Either argument may be null on its own; only that part is then created empty.
    /// </summary>
    public SessionSettingsManager(ParameterManager parameterManager, StepManager stepManager)
    {
        this.ParameterManager = parameterManager != null ? (parameterManager.Clone()) : new ParameterManager();
        this.StepManager = stepManager != null ? (stepManager.Clone()) : new StepManager();
    }

    public SessionSettingsManager(SessionSettingsManager other)
    {
        this.ParameterManager = other.ParameterManager != null ? (other.ParameterManager.Clone()) : new ParameterManager();
        this.StepManager = other.StepManager != null ? (other.StepManager.Clone()) : new StepManager();
    }

    public void AddParameter(string key, AParameter value)
    {
        this.ParameterManager.AddParameter(key, value);
    }

    public void AddStep(AStep step)
    {
        this.StepManager.AddStep(step);
    }

    public SessionSettingsManager Clone()
    {
        return new SessionSettingsManager(this);
    }
}
