using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LauncherStartTests
{
    [Fact]
    public void TheLauncherStartsOnItsDataAndQuitsOnCloseParam()
    {
        LauncherRun run = new LauncherRun();
        Directory.CreateDirectory(run.GPData + "/Practionners");
        Directory.CreateDirectory(run.GPData + "/Patients");
        foreach (string name in new[] { "Paul.Martin", "Anne.Roux" })
            CommunicationManager.ExportClass(run.GPData + "/Practionners/" + name + ";" + name.Length + ".json",
                new Practionner(new UserInformations(name.Split('.')[1], name.Split('.')[0]), string.Empty, DateTime.Now, null, "", "", "", null, null, "", "", null, name.Length.ToString()), true);
        CommunicationManager.ExportClass(run.GPData + "/Patients/Léa.Petit;p1.json", new Patient(new UserInformations("Petit", "Léa"), null, "", null, "", Gender.WOMAN, null, "10", ""), true);

        run.Start();

        Assert.Equal(2, run.Manager.PractionnerManager.Practionners.Count);
        Assert.Equal("Léa", run.Manager.PatientManager.Patients[0].UserInformations.FirstName);
        Assert.Equal("BalanceTrainer", run.Manager.PackageManager.Packages[0].Name);
        Assert.Equal("balance-training", run.Manager.ModuleManager.Modules[0].Id);
        Assert.True(File.Exists(run.GPData + "/BalanceTrainingModule.json"));
        Assert.True(Directory.Exists(run.GPData + "/Sessions") && Directory.Exists(run.GPData + "/Templates"));
        Assert.NotNull(CommunicationManager.ImportClass(run.GPData + "/Settings.json", typeof(GPManagerSettings), true));
        Assert.Contains("GenericLogo", run.Show("SceneScript.PackageScrollViewContent"));

        File.WriteAllText(run.Folder + "/close.param", string.Empty);
        run.Do("frames 1");
        Assert.True(Application.isQuitting);
        Assert.False(File.Exists(run.Folder + "/close.param"));
    }
}
