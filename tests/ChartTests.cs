using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Interface;
using UnityEngine;
using Xunit;

public class ChartTests
{
    /// <summary>
    /// A logged-in practitioner whose selected patient has two recorded sessions of the module
    /// (speeds 1.0 and 1.1 set, 1.1 and 1.21 reached, no falls), with the chart panel open on that
    /// module and both sessions ticked.
    /// </summary>
    static LauncherRun ChartPanel()
    {
        LauncherRun run = new LauncherRun();
        foreach (string folder in new[] { "Practionners", "Patients", "Sessions" })
            Directory.CreateDirectory(run.GPData + "/" + folder);
        Patient patient = new Patient(new UserInformations("Durand", "Hélène"), new DateTime(1975, 4, 12), "", null, "Vertige", Gender.WOMAN, null, "", "");
        double[][] values = { new[] { 1.1, 33.0, 1.0 }, new[] { 1.21, 66.0, 1.1 } };
        for (int i = 0; i < 2; i++)
        {
            SettingsManager input = new SettingsManager();
            input.SessionParametersManager.AddParameter("Vitesse", new AParameter(new Dictionary<string, string> { { "French", "Vitesse" }, { "English", "Speed" } }, values[i][2], true, AParameter.Type.INPARAMETER, " m/s"));
            SettingsManager output = new SettingsManager();
            output.SessionParametersManager.AddParameter("Vitesse", new AParameter(new Dictionary<string, string> { { "French", "Vitesse" }, { "English", "Speed" } }, values[i][0], true, AParameter.Type.OUTPARAMETER, " m/s"));
            output.SessionParametersManager.AddParameter("Score", new AParameter(new Dictionary<string, string> { { "French", "Score" }, { "English", "Score" } }, values[i][1], true, AParameter.Type.RESULTPARAMETER));
            output.SessionParametersManager.AddParameter("Chutes", new AParameter(new Dictionary<string, string> { { "French", "Chutes" }, { "English", "Falls" } }, 0, true, AParameter.Type.RESULTPARAMETER));
            Session session = new Session("balance-training", new DateTime(2026, 3, 1 + i, 10, 0, 0), new DateTime(2026, 3, 1 + i, 10, 5, 0), "", patient.Id, input, output);
            patient.SessionsID.Add(session.Id);
            CommunicationManager.ExportClass(run.GPData + "/Sessions/" + session.Id + ".json", session);
        }
        Practionner practionner = new Practionner(new UserInformations("Martin", "Paul"), "", DateTime.Now, null, "", "", "", null, new List<string> { patient.Id }, "", "", null, null);
        CommunicationManager.ExportClass(run.GPData + "/Practionners/Paul.Martin;" + practionner.Id + ".json", practionner, true);
        CommunicationManager.ExportClass(run.GPData + "/Patients/Hélène.Durand;" + patient.Id + ".json", patient, true);

        run.Start();
        run.Do("set SceneScript.Level0Container/LoginPanel/PractionnerListDropdown/InputField Paul Martin", "call SceneScript.ConnectDisconnectPractionnerButtonActions",
            "set InterfaceManager.patientSearchBar Dur", "call InterfaceManager.SelectPatient InterfaceManager.patientSearchBar");
        run.Until(() => run.Manager.SessionManager.Sessions.Count == 2);
        // The session list sorts the sessions newest first; then the panel opens.
        run.Do("wait 1.5", "set InterfaceManager.panel_choice/#1 true");
        // The panel takes the sessions loaded for the patient at its next refresh.
        ChartPanelScript panel = UnityEngine.Object.FindObjectOfType<ChartPanelScript>();
        run.Until(() => !panel._needRefreshModules && !panel._needRefreshSessions);
        run.Do("call InterfaceManager.graph_modulesContent/#0:MouseEventsAction.OnPointerClick",
            "set InterfaceManager.graph_sessionContent/#0 true", "set InterfaceManager.graph_sessionContent/#1 true", "frames 2",
            "set LoadParams.content/#0 true", "set LoadParams.content/#1 true", "frames 1");
        return run;
    }

    [Fact]
    public void TheChartPanelPlotsTheTickedSessions()
    {
        LauncherRun run = ChartPanel();
        string histogram = run.Show("InterfaceManager.choiceGraphPanel/Graphs/Graph_Histogram/content");
        Assert.Equal(new[] { "Speed ( m/s)", "Score" }, histogram.Split('\n').Where(l => l.Contains("prefab_text(Clone)")).Select(l => l.Split('"')[1]));
        Assert.Equal(new[] { "1.21 m/s", "1.10 m/s", "66", "33" }, histogram.Split('\n').Where(l => l.Contains("Child0 text=")).Select(l => l.Split('"')[1]));
        Assert.Equal(new[] { "03/02/2026 10:00", "03/01/2026 10:00" }, run.Show("InterfaceManager.choiceGraphPanel/Legend/content").Split('\n').Where(l => l.Contains("UI_text")).Select(l => l.Split('"')[1]));

        run.Do("set PanelGraph.dropdown_types 1", "frames 1");
        GraphManager graphs = UnityEngine.Object.FindObjectOfType<GraphManager>();
        Assert.Equal(AModule.GraphType.LINECHART, graphs.type);
        Assert.Equal(new[] { "Graph_Line" }, graphs.graphs.Where(g => g.activeSelf).Select(g => g.name));
        Assert.Equal(new[] { "Speed ( m/s)", "Score" }, run.Show("InterfaceManager.choiceGraphPanel/Legend/content").Split('\n').Where(l => l.Contains("UI_text")).Select(l => l.Split('"')[1]));

        // A line of one ticked session has its points at one place on the axis.
        run.Do("set InterfaceManager.graph_sessionContent/#1 false", "frames 1");
        Transform line = UnityEngine.Object.FindObjectOfType<Graph_Line>().content.transform;
        Vector2[] points = line.Cast<Transform>().SelectMany(c => c.GetComponent<UnityEngine.UI.Extensions.UILineRenderer>().Points.Concat(new[] { ((RectTransform)c).anchorMin })).ToArray();
        Assert.Equal(2, line.Cast<Transform>().Count(c => c.name == "prefab_points(Clone)"));
        Assert.All(points, p => Assert.True(float.IsFinite(p.x)));

        // Each parameter of the panel's list, a result one included, is plotted in each chart type.
        string printed = run.Answering(string.Empty, "set InterfaceManager.graph_parametersContent/#0 true", "set InterfaceManager.graph_parametersContent/#1 true",
            "call InterfaceManager.choiceGraphPanel/ChartTypeScrollView/Viewport/Content/#1:MouseEventsAction.OnPointerClick",
            "call InterfaceManager.choiceGraphPanel/ChartTypeScrollView/Viewport/Content/#3:MouseEventsAction.OnPointerClick");
        Assert.DoesNotContain("Error", printed);

        // The falls, zero in each session, are drawn at zero in each chart type.
        run.Do("set InterfaceManager.graph_sessionContent/#1 true", "set LoadParams.content/#0 false", "set LoadParams.content/#1 false", "set LoadParams.content/#2 true");
        foreach (string type in new[] { "0", "1", "2" })
        {
            run.Do("set PanelGraph.dropdown_types " + type, "frames 1");
            Transform graph = graphs.graphs.Single(g => g.activeSelf).transform;
            Assert.NotEqual(0, graph.Find("content").childCount);
            Assert.All(Descendants(graph).Select(t => t as RectTransform).Where(t => t != null),
                t => Assert.True(float.IsFinite(t.anchorMin.x + t.anchorMin.y + t.anchorMax.x + t.anchorMax.y), graph.name + "/" + t.name));
        }
    }

    static IEnumerable<Transform> Descendants(Transform transform)
    {
        return new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Descendants));
    }

    [Fact]
    public void TheChartTypesPlotTheInputAndOutputValuesOfTheTickedSessions()
    {
        LauncherRun run = ChartPanel();
        // Only the older session, the second in the list, stays ticked; the output side is
        // switched on beside the input side.
        run.Do("set InterfaceManager.graph_sessionContent/#0 false", "set InterfaceManager.graph_parametersContent/#0 true", "set InterfaceManager.graph_parametersContent/#1 true",
            "set InterfaceManager.choiceGraphPanel/ModulePropertiesButtonContainer/OutputButton true",
            "call ChartPanelScript.SwapToggleColors InterfaceManager.choiceGraphPanel/ModulePropertiesButtonContainer/OutputButton",
            "call InterfaceManager.choiceGraphPanel/ChartTypeScrollView/Viewport/Content/#0:MouseEventsAction.OnPointerClick");
        ChartAndGraph.BarData bars = UnityEngine.Object.FindObjectOfType<ChartAndGraph.CanvasBarChart>().DataSource;
        Assert.Equal(new[] { "Input", "Output" }, bars.Categories);
        Assert.Equal(new[] { "Vitesse", "Score" }, bars.Groups);
        Assert.Equal(new[] { 1.0, 1.1, 33 }, new[] { bars.GetValue("Input", "Vitesse"), bars.GetValue("Output", "Vitesse"), bars.GetValue("Output", "Score") });

        run.Do("call InterfaceManager.choiceGraphPanel/ChartTypeScrollView/Viewport/Content/#1:MouseEventsAction.OnPointerClick");
        Dictionary<string, List<KeyValuePair<DateTime, double>>> lines = UnityEngine.Object.FindObjectOfType<ChartAndGraph.GraphChart>().DataSource.Points;
        Assert.Equal(new[] { 1.0, 1.1, 33 }, new[] { "InputVitesse", "OutputVitesse", "OutputScore" }.Select(category => lines[category].Single().Value));

        // Both sessions on both sides: each parameter is one axis of the radar.
        run.Do("set InterfaceManager.graph_sessionContent/#0 true",
            "call InterfaceManager.choiceGraphPanel/ChartTypeScrollView/Viewport/Content/#3:MouseEventsAction.OnPointerClick");
        ChartAndGraph.RadarData radar = UnityEngine.Object.FindObjectOfType<ChartAndGraph.CanvasRadarChart>().DataSource;
        Assert.Equal(new[] { "Vitesse", "Score" }, radar.Groups);
        Assert.Equal(new[] { 1.0, 1.1, 33 }, new[] { radar.GetValue("InputVitesse", "Vitesse"), radar.GetValue("OutputVitesse", "Vitesse"), radar.GetValue("OutputScore", "Score") });
    }

    [Fact]
    public void APresetIsSavedInThePractitionerFileAndReset()
    {
        LauncherRun run = ChartPanel();
        run.Do("set InterfaceManager.choiceGraphPanel/ModulePropertiesButtonContainer/OutputButton true",
            "call ChartPanelScript.SwapToggleColors InterfaceManager.choiceGraphPanel/ModulePropertiesButtonContainer/OutputButton",
            "call ChartPanelScript.SwapGraphMode InterfaceManager.choiceGraphPanel/CustomizableGraphPresetButton",
            "call ChartPanelScript.SaveDefaultUserPreset");
        Func<Practionner> saved = () => (Practionner)CommunicationManager.ImportClass(Directory.GetFiles(run.GPData + "/Practionners").Single(), typeof(Practionner), true);
        Preset preset = saved().UserPresets["balance-training"];
        Assert.True(preset.DisplayOutputValues);
        Assert.Equal(AModule.GraphType.HISTOGRAM, preset.GraphType);
        Assert.Contains("(inactive)", run.Show("InterfaceManager.choiceGraphPanel/SaveDefaultGraphPresetButton"));

        run.Do("call ChartPanelScript.ResetDefaultPreset");
        Assert.Empty(saved().UserPresets);
        Assert.Contains("isOn=False", run.Show("InterfaceManager.choiceGraphPanel/ModulePropertiesButtonContainer/OutputButton"));
    }

    [Fact]
    public void TheTickedValuesAreExportedAsCsvAndACancelWritesNothing()
    {
        LauncherRun run = ChartPanel();
        string csv = run.Folder + "/report.csv";
        string printed = run.Answering(csv, "call ChartPanelScript.StartSaveCSV");
        Assert.Equal(new[] { ",03/02/2026 10:00,03/01/2026 10:00", "Speed,1.21,1.1", "Score,66,33" }, File.ReadAllLines(csv).Where(l => l != string.Empty));
        Assert.Contains("OpenURL: " + csv, printed);

        run.Do("set ExportationManager.CSVType 0");
        run.Answering(csv, "call ChartPanelScript.StartSaveCSV");
        Assert.Equal("Speed;1.21;1.1", File.ReadAllLines(csv)[1]);

        File.Delete(csv);
        run.Answering(string.Empty, "call ChartPanelScript.StartSaveCSV");
        Assert.False(File.Exists(csv));
    }

    [Fact]
    public void APdfReportHoldsThePeopleTheModuleAndTheValues()
    {
        LauncherRun run = ChartPanel();
        string pdf = run.Folder + "/report.pdf";
        string printed = run.Answering(pdf, "call ChartPanelScript.StartSaveReporting");
        Assert.Contains("OpenURL: " + pdf, printed);

        Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -") { RedirectStandardOutput = true });
        string text = pdftotext.StandardOutput.ReadToEnd();
        pdftotext.WaitForExit();
        foreach (string expected in new[] { "Paul Martin", "Hélène Durand", "04/12/1975", "Balance training", "Speed", "Score", "03/01/2026 10:00", "1.1 m/s", "1.2 m/s", "66" })
            Assert.Contains(expected, text);
    }
}
