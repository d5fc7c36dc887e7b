using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Start;
using UnityEngine;
using Xunit;

public class UpdaterTests
{
    /// <summary>
    /// The launcher's folder with the module installed at 1.0.0, its settings naming the module
    /// folder, and an update server (Python's http.server on a free local port) offering setups.
    /// </summary>
    static string UpdaterOn(LauncherRun launcher, string server, Action<string> run)
    {
        LauncherRun.InstallModule(launcher.Folder + "/modules", "1.0.0");
        CommunicationManager.ExportClass(launcher.GPData + "/Settings.json", new GPManagerSettings("", new List<string> { launcher.Folder + "/modules" }), true);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Process python = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port) { WorkingDirectory = server, RedirectStandardError = true, RedirectStandardOutput = true });
        try
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 10)
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            Scenes.BuildUpdater(launcher.Folder, "http://127.0.0.1:" + port, launcher.Folder + "/downloads");
            Commands.RunFrames(3);
            run(launcher.Folder + "/updater.lock");
        }
        finally
        {
            python.Kill();
        }
        return File.ReadAllText(launcher.Folder + "/updater.lock");
    }

    static string Server()
    {
        string server = Directory.CreateTempSubdirectory("updates").FullName;
        File.WriteAllText(server + "/Setup_BalanceTrainer_1.2.0.exe", "older");
        File.WriteAllText(server + "/Setup_BalanceTrainer_1.9.9.exe", "older");
        byte[] setup = new byte[200000];
        new Random(4).NextBytes(setup);
        File.WriteAllBytes(server + "/Setup_BalanceTrainer_1.10.0.exe", setup);
        File.WriteAllText(server + "/Setup_Other_3.0.0.exe", "not installed");
        return server;
    }

    static string Days(int days)
    {
        DateTime date = DateTime.Now.AddDays(days);
        return date.Day + "/" + date.Month + "/" + date.Year;
    }

    [Fact]
    public void TheNewestSetupOfAnInstalledModuleIsOfferedDownloadedAndOpened()
    {
        LauncherRun launcher = new LauncherRun();
        string server = Server();
        string printed = null;
        string postponed = UpdaterOn(launcher, server, lockFile =>
        {
            UpdateItem row = Assert.Single(UnityEngine.Object.FindObjectsOfType<UpdateItem>());
            Assert.Equal("BalanceTrainer", row.softwareName);
            Assert.Equal(new Vector3(1, 10, 0), row.newerVersion);
            Assert.Contains("text=\"v 1.0.0\"", launcher.Show("UpdateManager.content"));
            printed = launcher.Answering(string.Empty, "call UpdateManager.OnPressUpdate", "wait 20");
        });
        Assert.True(Application.isQuitting);
        Assert.Equal(File.ReadAllBytes(server + "/Setup_BalanceTrainer_1.10.0.exe"), File.ReadAllBytes(launcher.Folder + "/downloads/Setup_BalanceTrainer_1.10.0.exe"));
        Assert.Contains("OpenURL: " + launcher.Folder + "/downloads/Setup_BalanceTrainer_1.10.0.exe", printed);
        Assert.Equal(Days(7), postponed);
    }

    [Fact]
    public void CancellingPostponesByTheChosenDelay()
    {
        string server = Server();
        LauncherRun launcher = new LauncherRun();
        Assert.Equal(Days(1), UpdaterOn(launcher, server, lockFile => launcher.Do("call UpdateManager.OnPressCancel Updater/CancelDropdown")));
        // While the lock holds a later date, the start's updater quits without asking the server.
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        Program.Main(new[] { "updater", "http://127.0.0.1:1", launcher.Folder + "/downloads" });
        Console.SetOut(output);
        Assert.Contains("postponed", printed.ToString());
        Assert.DoesNotContain("Searching for setups", printed.ToString());
        Assert.Equal(Days(7), UpdaterOn(launcher, server, lockFile => launcher.Do("set Updater/CancelDropdown 1", "call UpdateManager.OnPressCancel Updater/CancelDropdown")));
        // A server offering no setup postpones by one day.
        Assert.Equal(Days(1), UpdaterOn(launcher, Directory.CreateTempSubdirectory("updates").FullName, lockFile => { }));
    }
}
