using System;
using System.Collections.Generic;

/// <summary>
/// A practitioner, saved as Practionners/First.Last;Id.json. Password and SecretAnswer hold the
/// Base64 MD5 of the text (SceneScript.EncodePasswordToBase64), or empty for none.
/// </summary>
public class Practionner
{
    public string Id;
    public UserInformations UserInformations;
    public string Password;
    public DateTime RegistrationDate;
    public List<string> InformationsSharedWith;
    public string Adeli;
    public string AdditionalNotes;
    public string Specialty;
    /// <summary>
    /// Other practitioner's Id to the Ids of the patients shared with them.
    /// </summary>
    public Dictionary<string, List<string>> SharedPatients;
    public List<string> AllPatients;
    public string SecretQuestion;
    public string SecretAnswer;
    /// <summary>
    /// Module Id to the chart preset saved for it.
    /// </summary>
    public Dictionary<string, Preset> UserPresets;

    public Practionner()
        : this(new UserInformations(), string.Empty, DateTime.Now, null, string.Empty, string.Empty, string.Empty, null, null, string.Empty, string.Empty, null, null)
    {
    }

    /// <summary>
    /// Null strings become empty and null collections empty ones; a null id gives a new one.
    /// </summary>
    public Practionner(UserInformations userInformations,
        string password,
        DateTime registrationDate,
        List<string> informationsSharedWith,
        string adeli,
        string additionalNotes,
        string specialty,
        Dictionary<string, List<string>> sharedPatients,
        List<string> allPatients,
        string secretQuestion,
        string secretAnswer,
        Dictionary<string, Preset> userPresets,
        string id)
    {
        Id = id != null ? id : Guid.NewGuid().ToString("N");
        UserInformations = userInformations != null ? userInformations.Clone() : new UserInformations();
        Password = password != null ? password : string.Empty;
        RegistrationDate = registrationDate;
        InformationsSharedWith = informationsSharedWith != null ? informationsSharedWith.Clone() : new List<string>();
        Adeli = adeli != null ? adeli : string.Empty;
        AdditionalNotes = additionalNotes != null ? additionalNotes : string.Empty;
        Specialty = specialty != null ? specialty : string.Empty;
        SharedPatients = sharedPatients != null ? new Dictionary<string, List<string>>(sharedPatients) : new Dictionary<string, List<string>>();
        AllPatients = allPatients != null ? allPatients.Clone() : new List<string>();
        SecretQuestion = secretQuestion != null ? secretQuestion : string.Empty;
        SecretAnswer = secretAnswer != null ? secretAnswer : string.Empty;
        UserPresets = userPresets != null ? new Dictionary<string, Preset>(userPresets) : new Dictionary<string, Preset>();
    }
}
