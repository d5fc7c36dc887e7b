using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CommunicationManagerTests
{
    private readonly string _dir = Directory.CreateTempSubdirectory("communication").FullName;

    [Fact]
    public void EncryptedPeopleReadBackWithTheirFields()
    {
        Patient patient = new Patient(new UserInformations("Durand", "Hélène", "12 rue de l'Église", "Lyon", 69003, "h@example.fr", "0478"),
            new DateTime(1975, 4, 12), "doctor1", new List<string> { "s1", "s2" }, "Vertige", Gender.WOMAN, new DateTime(2023, 2, 15), "prac1", "2 75 04");
        Practionner practionner = new Practionner(new UserInformations("Martin", "Paul"), SceneScript.EncodePasswordToBase64("secret"), new DateTime(2024, 1, 2),
            new List<string> { "other" }, "123", "notes", "ORL", new Dictionary<string, List<string>> { { "other", new List<string> { patient.Id } } },
            new List<string> { patient.Id }, "Question?", SceneScript.EncodePasswordToBase64("answer"), new Dictionary<string, Preset> { { "m1", new Preset("m1", AModule.GraphType.RADAR, false, true, new List<string> { "p" }) } }, null);

        CommunicationManager.ExportClass(_dir + "/patient.json", patient, true);
        CommunicationManager.ExportClass(_dir + "/practionner.json", practionner, true);
        Assert.DoesNotContain("Durand", File.ReadAllText(_dir + "/patient.json"));

        Patient readPatient = (Patient)CommunicationManager.ImportClass(_dir + "/patient.json", typeof(Patient), true);
        Assert.Equal(patient.Id, readPatient.Id);
        Assert.Equal(patient.UserInformations, readPatient.UserInformations);
        Assert.Equal(patient.BirthDate, readPatient.BirthDate);
        Assert.Equal(new[] { "s1", "s2" }, readPatient.SessionsID);
        Assert.Equal(Gender.WOMAN, readPatient.Gender);
        Assert.Equal("2 75 04", readPatient.SocSecurityNumber);

        Practionner readPractionner = (Practionner)CommunicationManager.ImportClass(_dir + "/practionner.json", typeof(Practionner), true);
        Assert.Equal(practionner.Password, readPractionner.Password);
        Assert.Equal(practionner.SecretAnswer, readPractionner.SecretAnswer);
        Assert.Equal(new[] { patient.Id }, readPractionner.SharedPatients["other"]);
        Assert.Equal(AModule.GraphType.RADAR, readPractionner.UserPresets["m1"].GraphType);
        Assert.True(readPractionner.UserPresets["m1"].DisplayOutputValues);
    }

    [Fact]
    public void PlainFilesReadWithTheEncryptedFlagAndBadFilesGiveNull()
    {
        Session session = new Session("module", DateTime.Now, DateTime.Now, "comment", "patient", null, null);
        CommunicationManager.ExportClass(_dir + "/session.json", session);
        Assert.Equal("comment", ((Session)CommunicationManager.ImportClass(_dir + "/session.json", typeof(Session), true)).Comment);

        File.WriteAllText(_dir + "/garbled.json", "not base64 nor json");
        Assert.Null(CommunicationManager.ImportClass(_dir + "/garbled.json", typeof(Session), true));
        Assert.Null(CommunicationManager.ImportClass(_dir + "/missing.json", typeof(Session), true));
    }

    [Fact]
    public void UpdateManagerDecryptsTheSettingsTheLauncherWrites()
    {
        GPManagerSettings settings = new GPManagerSettings("prac", new List<string> { "/opt/modules", "C:\\Modules" });
        CommunicationManager.ExportClass(_dir + "/Settings.json", settings, true);

        UpdateManager manager = new GameObject("Updater").AddComponent<UpdateManager>();
        string key = (string)typeof(UpdateManager).GetField("_KeySalt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);

        Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(settings, Newtonsoft.Json.Formatting.Indented), manager.Decrypt(File.ReadAllText(_dir + "/Settings.json"), key));
    }
}
