/// <summary>
/// One step of a session's settings (StepManager.Steps), kept as the module writes it.
/// </summary>
public class AStep
{
}
