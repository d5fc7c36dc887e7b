/*
 * Displays one software update row: every frame, Update copies the public data fields (name,
 * current and newer version, progression, download speed, status) into the assigned texts and
 * slider, so other code only has to set those fields. Start caches the status text's
 * RectTransform, which Update then repositions, so text_status must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateItem : MonoBehaviour
{
    public UnityEngine.UI.Toggle toggle_isActive;
    public UnityEngine.UI.Text text_softwareName;
    public UnityEngine.UI.Text text_softwareVersion;
    public UnityEngine.UI.Text text_newerVersion;
    public UnityEngine.UI.Text text_status;
    public UnityEngine.UI.Text text_progression;
    public UnityEngine.UI.Slider slider_progression;

    // Données
    public string softwareName;
    /// <summary>
    /// Each component prints as it stands, so (1, 2, 0) shows as "v 1.2.0".
    /// </summary>
    public Vector3 softwareVersion;
    public Vector3 newerVersion;
    public float downloadSpeed;
    /// <summary>
    /// Read as a 0..1 fraction: 0.456 shows as "46%" and is also the slider value.
    /// </summary>
    public float progression;
    public Status status;

    // Paramètres
    public bool isActive = true;

    // Variables privées
    private RectTransform RectTransform_status;

    /// <summary>
    /// Status de l'item
    /// </summary>
    public enum Status
    {
        NONE,
        WAITING,
        DOWNLOADING,
        SKIP,
        DOWNLOADED
    }

    private void Start()
    {
        RectTransform_status = text_status.GetComponent<RectTransform>();
    }

    private void Update()
    {
        /* Première ligne */
        text_softwareName.text = softwareName;
        text_softwareVersion.text = "v " + softwareVersion.x + "." + softwareVersion.y + "." + softwareVersion.z;
        text_newerVersion.text = "v " + newerVersion.x + "." + newerVersion.y + "." + newerVersion.z;

        /* Deuxième ligne */
        // Progrssion
        text_progression.text = Mathf.RoundToInt(progression * 100) + "%";
        slider_progression.value = progression;

        // Statut 
        switch (status)
        {
            case Status.NONE:
                text_status.text = "Mise à jour requise.";
                break;
            case Status.SKIP:
                text_status.text = "Mise à jour annulée.";
                break;
            case Status.WAITING:
                text_status.text = "En attente...";
                break;
            case Status.DOWNLOADING:
                string speedUnit = string.Empty;
                // Comparisons are strict: 2500000 gives "2.50Mb/s", but exactly 1000 falls through
                // to "1000.00b/s". "F2" uses the current culture's decimal separator.
                if (downloadSpeed > 1000000) // sup 1Mb/s
                {
                    speedUnit = (downloadSpeed / 1000000).ToString("F2") + "Mb/s";
                }
                else if (downloadSpeed > 1000) // sup 1Kb/s
                {
                    speedUnit = (downloadSpeed / 1000).ToString("F2") + "Kb/s";
                }
                else // inférieur à 1Kb/s
                {
                    speedUnit = downloadSpeed.ToString("F2") + "b/s";
                }
                text_status.text = "Téléchargement... (" + speedUnit + ")";
                break;
            case Status.DOWNLOADED:
                text_status.text = "Téléchargé";
                break;
        }

        // Position du text_status
        RectTransform_status.anchorMin = new Vector2(RectTransform_status.anchorMin.x, status == Status.NONE || status == Status.SKIP ? 0 : 0.5f);
        slider_progression.gameObject.SetActive(status != Status.NONE && status != Status.SKIP);
    }

    /// <summary>
    /// Returns the mean as a float, e.g. [1, 2] gives 1.5; an empty list returns 0 instead of
    /// dividing by zero.
    /// </summary>
    private float Average(System.Collections.Generic.List<int> list)
    {
        if (list.Count == 0)
        {
            return 0f;
        }

        float sum = 0f;
        foreach (int nb in list)
        {
            sum += nb;
        }
        return sum / list.Count;
    }

    /// <summary>
    /// Matches the bool signature of a Toggle's onValueChanged event.
    /// </summary>
    public void ChangeUpdate(bool value)
    {
        this.isActive = value;
    }
}
