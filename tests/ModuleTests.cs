using System.IO;
using System.Linq;
using Interface;
using UnityEngine;
using Xunit;

public class ModuleTests
{
    [Fact]
    public void TheModuleListShowsInstalledModulesAndFilters()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        run.WithPatient(run.Folder + "/modules");
        LaunchModule card = Object.FindObjectOfType<LaunchModule>();
        Assert.True(card.isInstalled);
        Assert.Contains("Balance training", run.Show("LauncherPanel.content"));
        Assert.Single(card.GetTemplatesList());

        run.Do("set LauncherPanel.toggleChoice/#0 true", "frames 2");
        Assert.DoesNotContain("Balance training", run.Show("LauncherPanel.content"));
        run.Do("set LauncherPanel.toggleChoice/#1 true", "frames 2", "set LauncherPanel.toggleBilan true", "frames 2");
        Assert.Contains("Balance training", run.Show("LauncherPanel.content"));

        Directory.Delete(run.Folder + "/modules", true);
        run.Do("call LauncherPanel.Refresh", "frames 2");
        Assert.False(Object.FindObjectOfType<LaunchModule>().isInstalled);
    }

    [Fact]
    public void ALaunchRecordsASessionForTheSelectedPatientOnly()
    {
        LauncherRun run = new LauncherRun().Start();
        string installed = LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        run.WithPatient(run.Folder + "/modules");
        int quits = 0;
        run.Scene.OnSoftwareQuit.AddListener(() => quits++);

        Patient patient = run.Manager.CurrentPatient;
        run.Do("call InterfaceManager.DisconnectPatient", "call LauncherPanel.content/#0:LaunchModule.Launch_Module");
        run.Until(() => quits == 1, 20);
        Assert.Empty(Directory.GetFiles(run.GPData + "/Sessions"));

        run.Manager.CurrentPatient = patient;
        run.Do("call LauncherPanel.content/#0:LaunchModule.Launch_Module");
        Assert.True(File.Exists(installed + "/Input.json") && File.Exists(installed + "/gp.lock"));
        Session session = run.NextSession(0);
        Assert.Equal(2, quits);
        Assert.Equal(new[] { session.Id }, patient.SessionsID);
        Assert.Equal("balance-training", session.SelectedModuleID);
        Assert.StartsWith("Time:", (string)session.OutputValues.SessionParametersManager.ParameterManager.Parameters["Durée de la séance"].Content);
        Assert.Equal(30.0, System.Convert.ToDouble(session.OutputValues.SessionParametersManager.ParameterManager.Parameters["Score"].Content));
        Assert.False(File.Exists(installed + "/Input.json") || File.Exists(installed + "/Output.json") || File.Exists(installed + "/gp.lock"));
        Assert.Contains(session.Id, File.ReadAllText(Directory.GetFiles(run.GPData + "/Patients").Single()));
    }

    [Fact]
    public void TheNewestInstalledVersionIsLaunched()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/old", "1.9.0");
        string newest = LauncherRun.InstallModule(run.Folder + "/new", "1.10.0");
        run.WithPatient(run.Folder + "/old;" + run.Folder + "/new");
        run.Do("call LauncherPanel.content/#0:LaunchModule.Launch_Module");
        Assert.Equal(new[] { newest + "/gp.lock" }, Directory.GetFiles(run.Folder, "gp.lock", SearchOption.AllDirectories));
        run.NextSession(0);
    }

    [Fact]
    public void ASessionIsRelaunchedWithItsValuesAndSavedAsATemplate()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        run.WithPatient(run.Folder + "/modules");
        run.Do("call LauncherPanel.content/#0:LaunchModule.OpenTemplatePanel", "call TemplateLauncher.UseTemplate 0");
        Session first = run.NextSession(0);
        Assert.Equal(0.8, System.Convert.ToDouble(first.InputValues.SessionParametersManager.ParameterManager.Parameters["Vitesse"].Content));

        run.Do("set InterfaceManager.content_sessions/#0 true", "set InterfaceManager.toggles_launchChoice/#2 true", "call InterfaceManager.LaunchParameteredSession");
        Session second = run.NextSession(1);
        Assert.Equal(0.88, System.Convert.ToDouble(second.InputValues.SessionParametersManager.ParameterManager.Parameters["Vitesse"].Content));

        run.Do("set InterfaceManager.content_sessions/#0 true", "set Panel_SaveAs/Name Suivant", "call SceneScript.SaveCurrentOutputSessionAsTemplate Panel_SaveAs/Name");
        Assert.True(File.Exists(run.GPData + "/Templates/Input;Entraînement à l'équilibre;1;Suivant;Suivant.json"));
        run.Do("call LauncherPanel.Refresh", "frames 2", "call LauncherPanel.content/#0:LaunchModule.OpenTemplatePanel");
        Assert.Contains("Suivant", run.Show("TemplateLauncher.content"));
        run.Do("call TemplateLauncher.UseTemplate 1");
        Session third = run.NextSession(2);
        Assert.Equal(0.97, System.Convert.ToDouble(third.InputValues.SessionParametersManager.ParameterManager.Parameters["Vitesse"].Content));
    }

    [Fact]
    public void SessionsAreListedShownCommentedFilteredAndRemoved()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        run.WithPatient(run.Folder + "/modules");
        run.Do("call LauncherPanel.content/#0:LaunchModule.Launch_Module");
        Session older = run.NextSession(0);
        run.Do("call LauncherPanel.content/#0:LaunchModule.Launch_Module");
        Session newer = run.NextSession(1);
        Session foreign = new Session("other-module", System.DateTime.Now.AddDays(-1), System.DateTime.Now.AddDays(-1), "", run.Manager.CurrentPatient.Id, null, null);
        run.Manager.SessionManager.AddSession(foreign);
        run.Do("call InterfaceManager.RefreshSessions", "frames 1");
        Assert.Equal(new[] { newer.Id, older.Id }, Object.FindObjectOfType<InterfaceManager>().content_sessions.transform.Cast<Transform>().Select(row => row.name));

        run.Do("set InterfaceManager.content_sessions/#1 true");
        Assert.Equal(older, run.Manager.CurrentSession);
        Assert.Contains("text=\"Score\"", run.Show("InterfaceManager.content_outputs"));
        Assert.Contains("text=\"1.1 m/s\"", run.Show("InterfaceManager.content_settings_3"));

        run.Do("set InterfaceManager.content_text Bonne séance", "call SceneScript.SaveNewCommentary");
        Assert.Equal("Bonne séance", ((Session)CommunicationManager.ImportClass(run.GPData + "/Sessions/" + older.Id + ".json", typeof(Session), true)).Comment);

        run.Do("call InterfaceManager.content_filters/#0:ModuleFilter.OnPointerClick", "frames 1");
        Assert.Contains(foreign.Id, run.Show("InterfaceManager.content_sessions"));
        run.Do("call InterfaceManager.content_filters/#0:ModuleFilter.OnPointerClick", "frames 1");
        Assert.DoesNotContain(foreign.Id, run.Show("InterfaceManager.content_sessions"));

        Assert.Equal(older, run.Manager.CurrentSession);
        run.Do("call InterfaceManager.RemoveCurrentSession");
        Assert.False(File.Exists(run.GPData + "/Sessions/" + older.Id + ".json"));
        Assert.Equal(new[] { newer.Id }, run.Manager.CurrentPatient.SessionsID);
    }
}
