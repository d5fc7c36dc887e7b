using System.Collections.Generic;

public class ModuleManager
{
    public List<AModule> Modules;

    public ModuleManager()
    {
        Modules = new List<AModule>();
    }

    public ModuleManager(ModuleManager other)
    {
        Modules = other.Modules != null ? other.Modules.Clone() : new List<AModule>();
    }

    public void AddModule(AModule module)
    {
        // Null and duplicate entries are appended as given.
        this.Modules.Add(module);
    }

    public ModuleManager Clone()
    {
        return new ModuleManager(this);
    }
}
