using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;

/// <summary>
/// A launcher started as the start starts it, on a new working folder whose GPData.path names
/// its GPData folder; actions are typed as a user types them.
/// </summary>
class LauncherRun
{
    public readonly string Folder = Directory.CreateTempSubdirectory("launcher").FullName;

    public string GPData
    {
        get { return Path.Combine(Folder, "GPData"); }
    }

    public LauncherRun()
    {
        Directory.CreateDirectory(GPData);
        File.WriteAllText(Path.Combine(Folder, "GPData.path"), GPData + Environment.NewLine);
    }

    public SceneScript Scene
    {
        get { return UnityEngine.Object.FindObjectOfType<SceneScript>(); }
    }

    public GPManager Manager
    {
        get { return Scene.GPManager; }
    }

    public LauncherRun Start()
    {
        Scenes.BuildLauncher(Folder);
        Commands.RunFrames(3);
        Until(() => Manager.PatientManager.Patients.Count == Directory.GetFiles(GPData + "/Patients").Length);
        return this;
    }

    public void Do(params string[] actions)
    {
        foreach (string action in actions)
            Commands.Execute(action);
    }

    /// <summary>Runs frames until the condition holds, at most for the given time.</summary>
    public void Until(Func<bool> condition, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            Commands.Wait(0.05f);
    }

    /// <summary>Lays out the stand-in exercise program as an installed package under location.</summary>
    public static string InstallModule(string location, string version)
    {
        string folder = Path.Combine(location, "BalanceTrainer");
        Directory.CreateDirectory(folder + "/BalanceTrainer_Data/Resources");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "module.py"), folder + "/BalanceTrainer.exe", true);
        File.SetUnixFileMode(folder + "/BalanceTrainer.exe", UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        File.WriteAllText(folder + "/BalanceTrainer_Data/Resources/info.info", version + Environment.NewLine);
        return folder;
    }

    /// <summary>Logged in as a new practitioner with a selected patient, modules under location.</summary>
    public LauncherRun WithPatient(string location)
    {
        Do("set SceneScript.CreatePractionnerPanel/Body/PractionnerLastName/Field Martin",
            "call SceneScript.CreatePractionnerFromValuesEntered SceneScript.CreatePractionnerPanel",
            "set AddPatient.inputField_LastName Durand", "set AddPatient.inputField_FirstName Hélène", "call AddPatient.AddNewPatient",
            "set InterfaceManager.settingsInputPath " + location,
            "call SceneScript.RefreshPackagesDetectedSettingsPanel InterfaceManager.settingsInputPath",
            "call SceneScript.SaveGPGlobalSettings true", "set InterfaceManager.panel_softwares true", "frames 2");
        return this;
    }

    /// <summary>Runs frames until a new session file is recorded and the program has quit.</summary>
    public Session NextSession(int before)
    {
        Until(() => Directory.GetFiles(GPData + "/Sessions").Length > before && Directory.GetFiles(Folder, "gp.lock", SearchOption.AllDirectories).Length == 0, 20);
        // The session list takes the new session at its next refresh.
        Until(() => UnityEngine.Object.FindObjectOfType<Interface.InterfaceManager>().content_sessions.transform.Cast<Transform>().Any(row => row.name == Manager.SessionManager.Sessions[0].Id));
        return Manager.SessionManager.Sessions[0];
    }

    /// <summary>Lays out the MdbToTxt program as the launcher runs it: Extractor/MdbToTxt.exe under folder.</summary>
    public static string InstallExtractor(string folder)
    {
        string extractor = Directory.CreateDirectory(Path.Combine(folder, "Extractor")).FullName;
        foreach (string file in new[] { "MdbToTxt.dll", "MdbToTxt.runtimeconfig.json", "MdbToTxt.deps.json", "OleDb.dll" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(extractor, file), true);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "MdbToTxt"), Path.Combine(extractor, "MdbToTxt.exe"), true);
        return extractor;
    }

    /// <summary>Runs the actions with the dialogs answering dialogAnswer; returns what was printed.</summary>
    public string Answering(string dialogAnswer, params string[] actions)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetIn(new StringReader(dialogAnswer + Environment.NewLine));
        Console.SetOut(printed);
        try
        {
            Do(actions);
            Do("frames 3");
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    public string Show(string target)
    {
        return Commands.Show(Commands.Resolve(target), string.Empty);
    }
}
