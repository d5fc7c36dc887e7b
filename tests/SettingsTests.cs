using System.IO;
using System.Linq;
using Interface;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void FoldersLanguageAndDateFormatAreSavedAndFoundAfterARestart()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        run.Do("call SceneScript.LoadLocalSettings");
        run.Answering(run.Folder + "/modules", "call SceneScript.BrowseGPModulePath");
        run.Do("set InterfaceManager.languageDropdown 0", "call InterfaceManager.SetLanguage InterfaceManager.languageDropdown",
            "set InterfaceManager.dateFormatDropdown 1", "frames 2", "call SceneScript.SaveGPGlobalSettings", "frames 2");
        Assert.Contains("Balance", run.Show("SceneScript.CategoryListingPopup/CategoryListingPanel/Viewport/Content"));

        run.Start();
        Assert.Equal(new[] { run.Folder + "/modules" }, run.Manager.GlobalSettings.ModulesLocationPaths);
        Assert.Contains("input=\"" + run.Folder + "/modules\"", run.Show("InterfaceManager.settingsInputPath"));
        Assert.Equal("French", run.Manager.GlobalSettings.language);
        Assert.Equal("French", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Contains("équilibre", File.ReadAllText(run.GPData + "/BalanceTrainingModule.json"));
        Assert.Equal(1, run.Manager.GlobalSettings.dateFormatIndex);
        Assert.Equal("03/01/2026 10:00", InterfaceManager.DateToString(new System.DateTime(2026, 3, 1, 10, 0, 0)));

        run.Do("set SceneScript.CreatePractionnerPanel/Body/PractionnerLastName/Field Martin",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.CreatePractionnerPanel", "set InterfaceManager.panel_softwares true", "frames 2");
        Assert.Contains("Entraînement à l'équilibre", run.Show("LauncherPanel.content"));
        Assert.True(Object.FindObjectOfType<LaunchModule>().isInstalled);
    }

    [Fact]
    public void PackagesOfTheCatalogueAreDetectedInTheTypedFolders()
    {
        LauncherRun run = new LauncherRun().Start();
        LauncherRun.InstallModule(run.Folder + "/modules", "1.0.0");
        Directory.CreateDirectory(run.Folder + "/modules/Other/Other_Data/Resources");
        File.WriteAllText(run.Folder + "/modules/Other/Other_Data/Resources/info.info", "2.0.0");
        Directory.CreateDirectory(run.Folder + "/empty");
        run.Do("set InterfaceManager.settingsInputPath " + run.Folder + "/empty;" + run.Folder + "/modules",
            "call SceneScript.RefreshPackagesDetectedSettingsPanel InterfaceManager.settingsInputPath", "frames 1");

        string[] rows = run.Show("InterfaceManager.settingsPanelContent").Split('\n').Where(l => l.Contains("text=")).Select(l => l.Split('"')[1]).ToArray();
        Assert.Equal(new[] { "BalanceTrainer v1.0.0", "Found at location '" + run.Folder + "/modules'" }, rows);
        Assert.Equal(new[] { run.Folder + "/empty", run.Folder + "/modules" }, run.Manager.GlobalSettings.ModulesLocationPaths);
    }
}
