using System;
using System.Collections.Generic;

/// <summary>
/// A prescribing doctor, saved as Doctors/First.Last;Id.json.
/// </summary>
public class Doctor
{
    public string Id;
    public UserInformations UserInformations;
    public string Specialty;
    public string Adeli;
    public List<string> PatientsIDAssigned;

    public Doctor()
        : this(new UserInformations(), string.Empty, string.Empty, null)
    {
    }

    /// <summary>
    /// Null strings become empty and a null patient list an empty one.
    /// </summary>
    public Doctor(UserInformations userInformations, string specialty, string adeli, List<string> patientsIDAssigned)
    {
        Id = Guid.NewGuid().ToString("N");
        UserInformations = userInformations != null ? userInformations.Clone() : new UserInformations();
        Specialty = specialty != null ? specialty : string.Empty;
        Adeli = adeli != null ? adeli : string.Empty;
        PatientsIDAssigned = patientsIDAssigned != null ? patientsIDAssigned.Clone() : new List<string>();
    }
}
