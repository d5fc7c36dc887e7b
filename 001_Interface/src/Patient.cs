using System;
using System.Collections.Generic;

/// <summary>
/// A patient, saved as Patients/First.Last;Id.json. SessionsID lists the patient's session files.
/// </summary>
public class Patient
{
    public string Id;
    public UserInformations UserInformations;
    public DateTime? BirthDate;
    public string DoctorIDAttached;
    public List<string> SessionsID;
    public string Pathology;
    public Gender Gender;
    public DateTime? PrescriptionDate;
    public string PractionnerIDAttached;
    public string SocSecurityNumber;

    public Patient()
        : this(new UserInformations(), null, string.Empty, null, string.Empty, Gender.UNKNOWN, DateTime.Now, string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Null strings become empty and a null session list an empty one.
    /// </summary>
    public Patient(UserInformations userInformations,
        DateTime? birthDate,
        string doctorIDAttached,
        List<string> sessionsID,
        string pathology,
        Gender gender,
        DateTime? prescriptionDate,
        string practionnerIDAttached,
        string socSecurityNumber)
    {
        Id = Guid.NewGuid().ToString("N");
        UserInformations = userInformations != null ? userInformations.Clone() : new UserInformations();
        BirthDate = birthDate;
        DoctorIDAttached = doctorIDAttached != null ? doctorIDAttached : string.Empty;
        SessionsID = sessionsID != null ? sessionsID.Clone() : new List<string>();
        Pathology = pathology != null ? pathology : string.Empty;
        Gender = gender;
        PrescriptionDate = prescriptionDate;
        PractionnerIDAttached = practionnerIDAttached != null ? practionnerIDAttached : string.Empty;
        SocSecurityNumber = socSecurityNumber != null ? socSecurityNumber : string.Empty;
    }
}
