using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PeopleTests
{
    static Practionner ReadPractionner(LauncherRun run)
    {
        return (Practionner)CommunicationManager.ImportClass(Directory.GetFiles(run.GPData + "/Practionners").Single(), typeof(Practionner), true);
    }

    static void CreatePaulMartin(LauncherRun run)
    {
        run.Do("set SceneScript.CreatePractionnerPanel/Body/PractionnerLastName/Field Martin",
            "set SceneScript.CreatePractionnerPanel/Body/PractionnerFirstName/Field Paul",
            "set SceneScript.CreatePractionnerPanel/Body/PractionnerPassword/Field secret",
            "set SceneScript.CreatePractionnerPanel/Body/PractionnerQuestion/Field Ville natale ?",
            "set SceneScript.CreatePractionnerPanel/Body/PractionnerAnswer/Field Lyon",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.CreatePractionnerPanel");
    }

    [Fact]
    public void APractitionerIsCreatedLogsInWithThePasswordAndIsRemembered()
    {
        LauncherRun run = new LauncherRun().Start();
        CreatePaulMartin(run);
        Practionner saved = ReadPractionner(run);
        Assert.Equal(SceneScript.EncodePasswordToBase64("secret"), saved.Password);
        Assert.Equal(SceneScript.EncodePasswordToBase64("Lyon"), saved.SecretAnswer);

        run.Do("set SceneScript.PasswordPopup/LoginPasswordInput wrong", "call SceneScript.CheckCurrentPractionnerPassword");
        Assert.Null(run.Manager.CurrentPractionner);

        run.Do("set SceneScript.Level0Container/LoginPanel/PractionnerListDropdown/InputField Paul Martin",
            "set SceneScript.Level0Container/LoginPanel/RememberMeToggle true",
            "call SceneScript.ConnectDisconnectPractionnerButtonActions",
            "set SceneScript.PasswordPopup/LoginPasswordInput secret",
            "call SceneScript.CheckCurrentPractionnerPassword");
        Assert.Equal(saved.Id, run.Manager.CurrentPractionner.Id);
        Assert.Contains("Paul Martin", run.Show("SceneScript.TopInfoContainer"));

        run.Do("call InterfaceManager.LogOut");
        Assert.Null(run.Manager.CurrentPractionner);

        run.Do("set Canvas/PractitionerSearch/inputField Mar", "call Canvas/PractitionerSearch:inputDropDown.Select Canvas/PractitionerSearch/content/#0",
            "set SceneScript.PasswordPopup/LoginPasswordInput secret", "call SceneScript.CheckCurrentPractionnerPassword");
        Assert.Equal(saved.Id, run.Manager.CurrentPractionner.Id);
        run.Do("call SceneScript.DisconnectPractionner");
        Assert.Null(run.Manager.CurrentPractionner);

        run.Start();
        Assert.Contains("input=\"Paul Martin\"", run.Show("SceneScript.Level0Container/LoginPanel/PractionnerListDropdown"));
        Assert.Contains("isOn=True", run.Show("SceneScript.Level0Container/LoginPanel/RememberMeToggle"));
        run.Do("frames 2");
        Assert.Contains("input=\"Martin Paul\"", run.Show("Canvas/PractitionerSearch/inputField"));
    }

    [Fact]
    public void AProfileIsEditedRenamedRecoveredAndDeleted()
    {
        LauncherRun run = new LauncherRun().Start();
        CreatePaulMartin(run);
        run.Do("set SceneScript.PasswordPopup/LoginPasswordInput secret", "call SceneScript.CheckCurrentPractionnerPassword",
            "set InterfaceManager.panel_account true", "frames 2",
            "set AccountSettings.Nom Martins", "set AccountSettings.Ville Grenoble", "set AccountSettings.reponseSecrete Paris",
            "set AccountSettings.Password neuf", "set AccountSettings.Password_Confirmation neuf",
            "call AccountSettings.Validate", "set AccountSettings.Nom", "call AccountSettings.Validate",
            "set AddPatient.inputField_LastName Durand", "set AddPatient.inputField_FirstName Hélène", "call AddPatient.AddNewPatient", "call InterfaceManager.LogOut");
        Assert.EndsWith("Paul.Martins;" + run.Manager.PractionnerManager.Practionners[0].Id + ".json", Directory.GetFiles(run.GPData + "/Practionners").Single());
        Assert.Equal("Grenoble", ReadPractionner(run).UserInformations.City);

        run.Do("set SceneScript.Level0Container/LoginPanel/PractionnerListDropdown/InputField Paul Martins",
            "call SceneScript.CheckResetPasswordForPractionner",
            "set SceneScript.ResetPasswordPanel/ForgotPasswordPopup/NewPasswordInput oublié",
            "set SceneScript.ResetPasswordPanel/ForgotPasswordPopup/AnswerInput Lyon",
            "call SceneScript.CheckPasswordChangeForgotPassword");
        Assert.Equal(SceneScript.EncodePasswordToBase64("neuf"), ReadPractionner(run).Password);
        run.Do("set SceneScript.ResetPasswordPanel/ForgotPasswordPopup/AnswerInput Paris", "call SceneScript.CheckPasswordChangeForgotPassword");
        Assert.Equal(SceneScript.EncodePasswordToBase64("oublié"), ReadPractionner(run).Password);

        run.Do("call SceneScript.ConnectDisconnectPractionnerButtonActions",
            "set SceneScript.PasswordPopup/LoginPasswordInput oublié", "call SceneScript.CheckCurrentPractionnerPassword",
            "call SceneScript.DeleteCurrentPractionner");
        Assert.Empty(Directory.GetFiles(run.GPData + "/Practionners"));
        Assert.Empty(run.Manager.PractionnerManager.Practionners);

        // A second practitioner is offered the first one once for sharing, however often the panel
        // opens; a renamed profile then a new patient keep one file each.
        CreatePaulMartin(run);
        run.Do("set SceneScript.CreatePractionnerPanel/Body/PractionnerLastName/Field Dupont", "set SceneScript.CreatePractionnerPanel/Body/PractionnerFirstName/Field Anne",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.CreatePractionnerPanel",
            "set InterfaceManager.panel_account false", "set InterfaceManager.panel_account true", "frames 1",
            "set InterfaceManager.panel_account false", "set InterfaceManager.panel_account true", "call SceneScript.EditCurrentPractionner", "set SceneScript.EditPractionnerPopup/EditPractionnerPanel/Body/PractionnerLastName/Field Dupond",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.EditPractionnerPopup/EditPractionnerPanel",
            "call SceneScript.CreatePatient", "set SceneScript.CreatePatientPanel/Body/PatientLastName/Field Roux",
            "call SceneScript.CreatePatientFromValuesEntered SceneScript.CreatePatientPanel");
        Assert.Contains("options=[Martin Paul]", run.Show("AccountSettings.partage"));
        Assert.Equal(2, Directory.GetFiles(run.GPData + "/Practionners").Length);
    }

    static LauncherRun LoggedIn()
    {
        LauncherRun run = new LauncherRun().Start();
        CreatePaulMartin(run);
        run.Do("set SceneScript.PasswordPopup/LoginPasswordInput secret", "call SceneScript.CheckCurrentPractionnerPassword");
        return run;
    }

    static T Read<T>(LauncherRun run, string folder, string name)
    {
        return (T)CommunicationManager.ImportClass(Directory.GetFiles(run.GPData + "/" + folder, name + ";*.json").Single(), typeof(T), true);
    }

    [Fact]
    public void PatientsAreCreatedSelectedEditedAndDeleted()
    {
        LauncherRun run = LoggedIn();
        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        run.Do("set AddDoctor.inputField_LastName Bérard", "set AddDoctor.inputField_FirstName Stéphane", "call AddDoctor.AddNewDoctor",
            "set Canvas/AddPatient true", "set AddPatient.inputField_LastName Lefèvre", "set AddPatient.inputField_FirstName François",
            "set AddPatient.inputField_BirthDate 11/30/1962", "set AddPatient.dropdown_gender 1", "set AddPatient.inputField_secu 162116938765432",
            "set AddPatient.pathologieSearch Névrite vestibulaire", "set AddPatient.doctorSearchBar Bérard", "call AddPatient.AddNewPatient",
            "set Canvas/AddPatient true", "call AddPatient.ResetPanel", "set AddPatient.inputField_FirstName Sans Nom", "call AddPatient.AddNewPatient");
        Patient added = Read<Patient>(run, "Patients", "François.Lefèvre");
        Assert.Single(Directory.GetFiles(run.GPData + "/Patients"));
        Assert.Equal(new System.DateTime(1962, 11, 30), added.BirthDate);
        Assert.Equal(Gender.MAN, added.Gender);
        Assert.Equal("1 62 11 69 387 654 32", added.SocSecurityNumber);
        Assert.Equal(run.Manager.pathologies.Single().Id, added.Pathology);
        Assert.Equal(new[] { added.Id }, Read<Doctor>(run, "Doctors", "Stéphane.Bérard").PatientsIDAssigned);
        Assert.Equal(new[] { added.Id }, ReadPractionner(run).AllPatients);

        run.Do("call SceneScript.CreatePatient", "set SceneScript.CreatePatientPanel/Body/PatientLastName/Field Durand",
            "set SceneScript.CreatePatientPanel/Body/PatientFirstName/Field Hélène", "set SceneScript.CreatePatientPanel/Body/PatientGender/Dropdown 2",
            "call SceneScript.CreatePatientFromValuesEntered SceneScript.CreatePatientPanel",
            "set InterfaceManager.patientSearchBar Dur", "call InterfaceManager.SelectPatient InterfaceManager.patientSearchBar", "frames 1");
        Assert.Equal("Durand Hélène", run.Manager.CurrentPatient.UserInformations.LastName + " " + run.Manager.CurrentPatient.UserInformations.FirstName);
        Assert.Contains("Durand Hélène", run.Show("InterfaceManager.patientName"));
        Assert.Contains("value=2 options=[--|François Lefèvre|Hélène Durand]", run.Show("SceneScript.PatientPanel/ListPatientDropdown"));
        Assert.Equal(Gender.WOMAN, Read<Patient>(run, "Patients", "Hélène.Durand").Gender);

        run.Manager.CurrentPatient.SessionsID.Add("session1");
        run.Do("call SceneScript.EditCurrentPatient", "set SceneScript.EditPatientPopup/EditPatientPanel/Body/PatientCity/Field Lyon",
            "call SceneScript.CreatePatientFromValuesEntered SceneScript.EditPatientPopup/EditPatientPanel");
        Patient edited = Read<Patient>(run, "Patients", "Hélène.Durand");
        Assert.Equal("Lyon", edited.UserInformations.City);
        Assert.Equal(new[] { "session1" }, edited.SessionsID);

        run.Do("call SceneScript.DeleteCurrentPatient");
        Assert.Empty(Directory.GetFiles(run.GPData + "/Patients", "Hélène*"));
        Assert.Null(run.Manager.CurrentPatient);
        run.Do("call Canvas/PatientSearch:inputDropDown.Search");
        run.Do("set Canvas/PatientSearch/inputField Lef", "call Canvas/PatientSearch:inputDropDown.Select Canvas/PatientSearch/content/#0", "call InterfaceManager.DisconnectPatient");
        Assert.Null(run.Manager.CurrentPatient);
    }

    [Fact]
    public void DoctorsAreCreatedEditedAndDeleted()
    {
        LauncherRun run = LoggedIn();
        run.Do("set AddDoctor.inputField_LastName Moreau", "set AddDoctor.inputField_FirstName Cécile", "set AddDoctor.inputField_location 17 bd de la Croix-Rousse",
            "set AddDoctor.inputField_specialiy Kinésithérapeute", "call AddDoctor.AddNewDoctor");
        Doctor doctor = Read<Doctor>(run, "Doctors", "Cécile.Moreau");
        Assert.Equal("17 bd de la Croix-Rousse", doctor.UserInformations.Address);
        Assert.Equal(run.Manager.specialities.Single().Id, doctor.Specialty);
        run.Do("set AddDoctor.inputField_LastName Bérard", "set AddDoctor.inputField_FirstName Stéphane", "call AddDoctor.AddNewDoctor",
            "set AddPatient.doctorSearchBar Bérard", "call EditDoctor.ResetPanel");
        Assert.Contains("Bérard", run.Show("EditDoctor.inputField_LastName"));
        run.Do("call EditDoctor.RemoveCurrent", "set Canvas/EditDoctor true");

        run.Do("set AddPatient.doctorSearchBar Moreau", "call EditDoctor.ResetPanel", "set EditDoctor.inputField_LastName Moreau-Blanc", "call EditDoctor.ValidateEditDoctor");
        Assert.EndsWith("Cécile.Moreau-Blanc;" + doctor.Id + ".json", Directory.GetFiles(run.GPData + "/Doctors").Single());

        run.Do("call EditDoctor.RemoveCurrent");
        Assert.Empty(Directory.GetFiles(run.GPData + "/Doctors"));

        run.Do("call SceneScript.CreatePatient", "set SceneScript.CreatePatientPanel/Body/PatientLastName/Field Durand",
            "call SceneScript.CreatePatientFromValuesEntered SceneScript.CreatePatientPanel",
            "call SceneScript.CreateDoctor", "set SceneScript.CreateDoctorPanel/Body/DoctorLastName/Field Bérard",
            "call SceneScript.CreateDoctorFromValuesEntered SceneScript.CreateDoctorPanel",
            "call SceneScript.EditCurrentDoctor", "set SceneScript.EditDoctorPopup/EditDoctorPanel/Body/DoctorCity/Field Lyon",
            "call SceneScript.CreateDoctorFromValuesEntered SceneScript.EditDoctorPopup/EditDoctorPanel");
        Assert.Equal("Lyon", Read<Doctor>(run, "Doctors", ".Bérard").UserInformations.City);
        Assert.Equal(run.Manager.CurrentDoctor.Id, Read<Patient>(run, "Patients", ".Durand").DoctorIDAttached);

        run.Do("call SceneScript.DeleteCurrentDoctor");
        Assert.Empty(Directory.GetFiles(run.GPData + "/Doctors"));

        // A doctor is created before any patient is selected; removing him keeps the link of a
        // patient to another doctor.
        run.Do("call InterfaceManager.DisconnectPatient", "call SceneScript.CreateDoctor", "set SceneScript.CreateDoctorPanel/Body/DoctorLastName/Field Roux",
            "call SceneScript.CreateDoctorFromValuesEntered SceneScript.CreateDoctorPanel");
        Assert.Single(Directory.GetFiles(run.GPData + "/Doctors", ".Roux;*"));
        run.Do("set InterfaceManager.patientSearchBar Dur", "call InterfaceManager.SelectPatient InterfaceManager.patientSearchBar",
            "call SceneScript.CreateDoctor", "set SceneScript.CreateDoctorPanel/Body/DoctorLastName/Field Faure",
            "call SceneScript.CreateDoctorFromValuesEntered SceneScript.CreateDoctorPanel",
            "set Canvas/EditDoctor true", "set AddPatient.doctorSearchBar Roux", "call EditDoctor.ResetPanel", "call EditDoctor.RemoveCurrent");
        Assert.Equal(Read<Doctor>(run, "Doctors", ".Faure").Id, Read<Patient>(run, "Patients", ".Durand").DoctorIDAttached);
        Assert.Empty(Directory.GetFiles(run.GPData + "/Doctors", ".Roux;*"));
    }

    [Fact]
    public void PathologiesAreAddedRenamedInTheirFileAndRemoved()
    {
        LauncherRun run = LoggedIn();
        run.Do("set EditPathologiesList.newPathologie Maladie de Ménière", "call EditPathologiesList.Add",
            "set EditPathologiesList.searchPathologie Maladie de Ménière", "set EditPathologiesList.newName Ménière", "call EditPathologiesList.Rename");
        string file = Directory.GetFiles(run.GPData + "/Pathologies").Single();
        Assert.Equal("Ménière", ((APathologie)CommunicationManager.ImportClass(file, typeof(APathologie), true)).value);

        run.Do("set EditPathologiesList.searchPathologie Ménière", "call EditPathologiesList.Remove");
        Assert.Empty(Directory.GetFiles(run.GPData + "/Pathologies"));
        Assert.Empty(run.Manager.pathologies);
    }
}
