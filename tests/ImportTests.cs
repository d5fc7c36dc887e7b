using System;
using System.IO;
using System.Linq;
using Xunit;

public class ImportTests
{
    [Fact]
    public void AnAccessDatabaseIsImportedOnceThroughMdbToTxt()
    {
        LauncherRun run = new LauncherRun().Start();
        string extractor = LauncherRun.InstallExtractor(run.Folder);
        run.Do("set SceneScript.CreatePractionnerPanel/Body/PractionnerLastName/Field Martin",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.CreatePractionnerPanel",
            "set AddDoctor.inputField_LastName Moreau", "set AddDoctor.inputField_FirstName Cécile", "call AddDoctor.AddNewDoctor");
        Func<string, string[]> names = folder => Directory.GetFiles(run.GPData + "/" + folder).Select(f => Path.GetFileName(f).Split(';')[0]).OrderBy(n => n).ToArray();

        for (int import = 0; import < 2; import++)
        {
            run.Answering(Path.Combine(AppContext.BaseDirectory, "data", "gpv1_sample.mdb"), "call SceneScript.ImportGPDataBrowsing InterfaceManager.inputfield_patients");
            run.Do("call SceneScript.ImportGPDataProcessing");
            run.Until(() => !Directory.GetFiles(extractor, "*.txt").Any() && run.Manager.PatientManager.Patients.Count == 3);

            Assert.Equal(new[] { "Cécile.Moreau", "Stéphane.Bérard" }, names("Doctors"));
            Assert.Equal(new[] { "François.Lefèvre", "Hélène.Durand", "Noël.Garçon" }, names("Patients"));
            Assert.Equal(3, run.Manager.PatientManager.Patients.Count);
            Assert.Equal(3, run.Manager.CurrentPractionner.AllPatients.Count);
            Assert.Equal(new[] { "Maladie de Ménière", "Névrite vestibulaire", "Vertige positionnel" }, run.Manager.pathologies.Select(p => p.value).OrderBy(v => v));
            Assert.Equal(3, Directory.GetFiles(run.GPData + "/Pathologies").Length);
            Assert.Equal(new[] { "Kinésithérapeute", "ORL" }, run.Manager.specialities.Select(p => p.value).OrderBy(v => v));
            Assert.Equal(2, Directory.GetFiles(run.GPData + "/Specialities").Length);
        }
        Patient helene = run.Manager.PatientManager.Patients.Single(p => p.UserInformations.FirstName == "Hélène");
        Assert.Equal(new DateTime(1975, 4, 12), helene.BirthDate);
        Assert.Equal(Gender.WOMAN, helene.Gender);
        Assert.Equal(new DateTime(2023, 2, 15), helene.PrescriptionDate);
        Assert.Equal(run.Manager.DoctorManager.Doctors.Single(d => d.UserInformations.LastName == "Bérard").Id, helene.DoctorIDAttached);
        Assert.Equal(run.Manager.DoctorManager.Doctors.Single(d => d.UserInformations.LastName == "Moreau").Id, run.Manager.PatientManager.Patients.Single(p => p.UserInformations.FirstName == "François").DoctorIDAttached);
        Assert.Contains("Noël Garçon", run.Show("SceneScript.PatientPanel/ListPatientDropdown"));

        run.Answering(run.Folder + "/missing.mdb", "call SceneScript.ImportGPDataBrowsing InterfaceManager.inputfield_patients", "call SceneScript.ImportGPDataProcessing");
        Assert.Equal(3, Directory.GetFiles(run.GPData + "/Patients").Length);
    }
}
