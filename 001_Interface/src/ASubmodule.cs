/// <summary>
/// One sub-module of a session's settings (SubmodulesManager.Submodules), kept as the module
/// writes it.
/// </summary>
public class ASubmodule
{
}
