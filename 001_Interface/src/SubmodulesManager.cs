/*
 * Holds the list of ASubmodule entries. Constructors store the list's Clone() rather than the
 * argument and fall back to an empty list for null, so Submodules is non-null after construction.
 * AddSubmodule appends without checks.
 */
using System.Collections.Generic;

public class SubmodulesManager
{
    public List<ASubmodule> Submodules;

    public SubmodulesManager()
    {
        Submodules = new List<ASubmodule>();
    }

    public SubmodulesManager(List<ASubmodule> submodules)
    {
        Submodules = submodules != null ? submodules.Clone() : new List<ASubmodule>();
    }

    public SubmodulesManager(SubmodulesManager other)
    {
        Submodules = other.Submodules != null? other.Submodules.Clone() : new List<ASubmodule>();
    }

    public void AddSubmodule(ASubmodule submodule)
    {
        Submodules.Add(submodule);
    }

    public SubmodulesManager Clone()
    {
        return new SubmodulesManager(this);
    }
}
