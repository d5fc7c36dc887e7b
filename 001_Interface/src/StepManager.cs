/*
 * Holds an ordered list of AStep items; constructors store the Clone() of a supplied list or an
 * empty list for null, and AddStep appends at the end.
 */
using System.Collections.Generic;

public class StepManager
{
    public List<AStep> Steps;

    public StepManager()
    {
        Steps = new List<AStep>();
    }

    public StepManager(List<AStep> steps)
    {
        Steps = steps!=null ? steps.Clone() : new List<AStep>();
    }

    public StepManager(StepManager other)
    {
        Steps = other.Steps != null ? other.Steps.Clone() : new List<AStep>();
    }

    public void AddStep(AStep step)
    {
        Steps.Add(step);
    }

    public StepManager Clone()
    {
        return new StepManager(this);
    }
}
