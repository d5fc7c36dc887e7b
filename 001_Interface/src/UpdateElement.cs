using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the older updater (UpdateDownloader): one software with a newer setup on the server.
/// </summary>
public class UpdateElement : MonoBehaviour
{
    public Toggle toggle_isActive;
    public Text label_softwareName;
    public Slider slider_progression;
    public string currentVersion;
    public string serverSetupName;
    public string path;
}
