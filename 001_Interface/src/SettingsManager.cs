/// <summary>
/// Bundles six managers that together make up one set of settings: session parameters, submodules,
/// session settings, manual, usage advice and shortcuts. Session keeps two of these sets, for input
/// and output values. Every constructor leaves all six fields non-null. The default constructor
/// creates empty managers, while the other two call Clone on each supplied manager and create an
/// empty one in place of any null. Clone is the copy constructor applied to this instance.
/// </summary>
public class SettingsManager
{
    public SessionParametersManager SessionParametersManager;
    public SubmodulesManager SubmodulesManager;
    public SessionSettingsManager SessionSettingsManager;
    public ManualManager ManualManager;
    public UsingAdviceManager UsingAdviceManager;
    public ShortcutManager ShortcutManager;

    public SettingsManager()
    {
        this.SessionParametersManager = new SessionParametersManager();
        this.SubmodulesManager = new SubmodulesManager();
        this.SessionSettingsManager = new SessionSettingsManager();
        this.ManualManager = new ManualManager();
        this.UsingAdviceManager = new UsingAdviceManager();
        this.ShortcutManager = new ShortcutManager();
    }

    /// <summary>
    /// Only the first argument is required, and it may itself be null; passing null everywhere
    /// gives the same empty state as the default constructor.
    /// </summary>
    public SettingsManager(SessionParametersManager sessionParametersManager,
        SubmodulesManager submodulesManager = null,
        SessionSettingsManager sessionSettingsManager = null,
        ManualManager manualManager = null,
        UsingAdviceManager usingAdviceManager = null,
        ShortcutManager shortcutManager = null)
    {
        this.SessionParametersManager = sessionParametersManager != null ? (sessionParametersManager.Clone()) : new SessionParametersManager();
        this.SubmodulesManager = submodulesManager != null ? (submodulesManager.Clone()) : new SubmodulesManager();
        this.SessionSettingsManager = sessionSettingsManager != null ? (sessionSettingsManager.Clone()) : new SessionSettingsManager();
        this.ManualManager = manualManager != null ? (manualManager.Clone()) : new ManualManager();
        this.UsingAdviceManager = usingAdviceManager != null ? (usingAdviceManager.Clone()) : new UsingAdviceManager();
        this.ShortcutManager = shortcutManager != null ? (shortcutManager.Clone()) : new ShortcutManager();
    }

    /// <summary>
    /// other itself must not be null; any of its fields that are null are replaced with new empty
    /// managers rather than copied as null.
    /// </summary>
    public SettingsManager(SettingsManager other)
    {
        this.SessionParametersManager = other.SessionParametersManager != null ? (other.SessionParametersManager.Clone()) : new SessionParametersManager();
        this.SubmodulesManager = other.SubmodulesManager != null ? (other.SubmodulesManager.Clone()) : new SubmodulesManager();
        this.SessionSettingsManager = other.SessionSettingsManager != null ? (other.SessionSettingsManager.Clone()) : new SessionSettingsManager();
        this.ManualManager = other.ManualManager != null ? (other.ManualManager.Clone()) : new ManualManager();
        this.UsingAdviceManager = other.UsingAdviceManager != null ? (other.UsingAdviceManager.Clone()) : new UsingAdviceManager();
        this.ShortcutManager = other.ShortcutManager != null ? (other.ShortcutManager.Clone()) : new ShortcutManager();
    }

    public SettingsManager Clone()
    {
        return new SettingsManager(this);
    }
}
