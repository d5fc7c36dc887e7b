using System;
using System.Diagnostics;
using System.IO;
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

    public string Show(string target)
    {
        return Commands.Show(Commands.Resolve(target), string.Empty);
    }
}
