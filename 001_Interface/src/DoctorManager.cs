using System.Collections.Generic;

public class DoctorManager
{
    public List<Doctor> Doctors;

    public DoctorManager()
    {
        Doctors = new List<Doctor>();
    }

    public DoctorManager(DoctorManager other)
    {
        Doctors = other.Doctors != null ? other.Doctors.Clone() : new List<Doctor>();
    }

    public void AddDoctor(Doctor doctor)
    {
        // Null and duplicate entries are appended as given.
        this.Doctors.Add(doctor);
    }

    public DoctorManager Clone()
    {
        return new DoctorManager(this);
    }
}
