using System.Collections.Generic;

public class PackageManager
{
    public List<APackage> Packages;

    public PackageManager()
    {
        Packages = new List<APackage>();
    }

    public PackageManager(PackageManager other)
    {
        Packages = other.Packages != null ? other.Packages.Clone() : new List<APackage>();
    }

    public void AddPackage(APackage package)
    {
        // Null and duplicate entries are appended as given.
        this.Packages.Add(package);
    }

    public PackageManager Clone()
    {
        return new PackageManager(this);
    }
}
