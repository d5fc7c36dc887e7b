/*
 * Describes one session: a unique Id, the selected module, optional begin and end dates, a
 * comment, a patient ID and two SettingsManager sets for input and output values. Equality and
 * hashing look at Id alone. As a result, the copy constructor yields a distinct session, while
 * Clone yields one equal to its source.
 */
using System;

public class Session
{
    public string Id;
    public string SelectedModuleID;
    public DateTime? BeginDate;
    public DateTime? EndDate;
    public string Comment;
    public string PatientID;
    public SettingsManager InputValues;
    public SettingsManager OutputValues;

    public Session()
    {
        // The "N" format gives 32 hex digits without hyphens; this constructor leaves InputValues
        // and OutputValues null.
        Id = Guid.NewGuid().ToString("N");
        SelectedModuleID = string.Empty;
        BeginDate = null;
        EndDate = null;
        Comment = string.Empty;
        PatientID = string.Empty;
    }

    public Session(string selectedModuleID,
        DateTime? beginDate = null,
        DateTime? endDate = null,
        string comment = "",
        string patientID = "",
        SettingsManager inputValues = null,
        SettingsManager outputValues = null)
    {
        Id = Guid.NewGuid().ToString("N");
        // A null module ID stays null, while a null comment or patient ID becomes empty and null
        // settings become new SettingsManager objects.
        SelectedModuleID = selectedModuleID != null ? (selectedModuleID.Clone() as string) : null;
        BeginDate = beginDate;
        EndDate = endDate;
        Comment = comment != null ? (comment.Clone() as string) : string.Empty;
        PatientID = patientID != null ? (patientID.Clone() as string) : string.Empty;
        InputValues = inputValues != null ? (inputValues.Clone()) : new SettingsManager();
        OutputValues = outputValues != null ? (outputValues.Clone()) : new SettingsManager();
    }

    /// <summary>
    /// Copies every field from other but draws a fresh Id, so the result is not == other.
    /// </summary>
    public Session(Session other)
    {
        Id = Guid.NewGuid().ToString("N");
        SelectedModuleID = other.SelectedModuleID != null ? (other.SelectedModuleID.Clone() as string) : null;
        BeginDate = other.BeginDate;
        EndDate = other.EndDate;
        Comment = other.Comment != null ? (other.Comment.Clone() as string) : string.Empty;
        PatientID = other.PatientID != null ? (other.PatientID.Clone() as string) : string.Empty;
        InputValues = other.InputValues != null ? (other.InputValues.Clone()) : new SettingsManager();
        OutputValues = other.OutputValues != null ? (other.OutputValues.Clone()) : new SettingsManager();
    }

    public Session Clone()
    {
        Session clone = new Session(this);
        if (clone != null)
        {
            // Restores the source's Id after the copy constructor replaced it, so the clone ==
            // this.
            clone.Id = Id != null ? (Id.Clone() as string) : string.Empty;
        }

        return clone;
    }

    public static bool operator ==(Session _this, Session other)
    {
        // If both are null, or both are same instance, return true.
        if (ReferenceEquals(_this, null))
        {
            return ReferenceEquals(other, null);
        }

        // Equals(null) returns false, so a non-null left side never equals null.
        return _this.Equals(other);
    }

    public static bool operator !=(Session _this, Session other)
    {
        return !(_this == other);
    }

    public override bool Equals(object obj)
    {
        // Requires an exact type match, so an instance of a derived type never equals a Session.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        Session other = obj as Session;
        return Id == other.Id;
    }

    public override int GetHashCode()
    {
        // Equal sessions have the same Id, so the hash is the Id's alone.
        return Id.GetHashCode();
    }
}
