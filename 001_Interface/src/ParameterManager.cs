using System.Collections.Generic;

public class ParameterManager
{
    public Dictionary<string, AParameter> Parameters;

    public ParameterManager()
    {
        Parameters = new Dictionary<string, AParameter>();
    }

    public ParameterManager(ParameterManager other)
    {
        Parameters = other.Parameters != null ? new Dictionary<string, AParameter>(other.Parameters) : new Dictionary<string, AParameter>();
    }

    public void AddParameter(string key, AParameter value)
    {
        // A key already present is replaced. The parameter takes its key as Id, which the chart
        // panel uses to find it again.
        value.Id = key;
        this.Parameters[key] = value;
    }

    public ParameterManager Clone()
    {
        return new ParameterManager(this);
    }
}
