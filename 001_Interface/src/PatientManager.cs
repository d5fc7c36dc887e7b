using System.Collections.Generic;

public class PatientManager
{
    public List<Patient> Patients;

    public PatientManager()
    {
        Patients = new List<Patient>();
    }

    public PatientManager(PatientManager other)
    {
        Patients = other.Patients != null ? other.Patients.Clone() : new List<Patient>();
    }

    public void AddPatient(Patient patient)
    {
        // Null and duplicate entries are appended as given.
        this.Patients.Add(patient);
    }

    public PatientManager Clone()
    {
        return new PatientManager(this);
    }
}
