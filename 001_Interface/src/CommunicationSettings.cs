/// <summary>
/// What the launcher and a module exchange in Input.json and Output.json, and what a template
/// holds: the module's Name, the patient's Id (or empty) and the settings.
/// </summary>
public class CommunicationSettings
{
    public string SelectedModule;
    public string SelectedPatient;
    public SettingsManager Settings;

    public CommunicationSettings()
    {
        SelectedModule = string.Empty;
        SelectedPatient = string.Empty;
        Settings = new SettingsManager();
    }

    public CommunicationSettings(string selectedModule, string selectedPatient, SettingsManager settings)
    {
        // Null text becomes empty, and null settings become a new SettingsManager.
        SelectedModule = selectedModule != null ? selectedModule : string.Empty;
        SelectedPatient = selectedPatient != null ? selectedPatient : string.Empty;
        Settings = settings != null ? settings.Clone() : new SettingsManager();
    }
}
