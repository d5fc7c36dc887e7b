using System.Collections.Generic;

public class PractionnerManager
{
    public List<Practionner> Practionners;

    public PractionnerManager()
    {
        Practionners = new List<Practionner>();
    }

    public PractionnerManager(PractionnerManager other)
    {
        Practionners = other.Practionners != null ? other.Practionners.Clone() : new List<Practionner>();
    }

    public void AddPractionner(Practionner practionner)
    {
        // Null and duplicate entries are appended as given.
        this.Practionners.Add(practionner);
    }

    public PractionnerManager Clone()
    {
        return new PractionnerManager(this);
    }
}
