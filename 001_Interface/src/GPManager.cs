/*
 * A ScriptableObject that groups the package, module, doctor, patient, practionner and session
 * managers with the current selections and a module ID filter. The static CreateInstance overloads
 * get the object from ScriptableObject.CreateInstance, as Unity expects for ScriptableObjects, and
 * then fill it with one of the Init overloads. The Add methods only forward to the matching
 * manager. Init and Clone copy each manager through its own Clone, but keep the Current fields as
 * shared references, so a copy points at the same doctor, patient, practionner, session and
 * session GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

//Genesis World package manager, instance consisting of different managers.
public class GPManager : ScriptableObject
{
    public GPManagerSettings GlobalSettings;

    public PackageManager PackageManager;
    public ModuleManager ModuleManager;
    public DoctorManager DoctorManager;
    public PatientManager PatientManager;
    public PractionnerManager PractionnerManager;
    public SessionManager SessionManager;

    public Doctor CurrentDoctor;
    public Patient CurrentPatient;
    public Practionner CurrentPractionner;

    public Session CurrentSession;
    public GameObject CurrentSessionGO;
    public List<string> ModuleIDsFilter;

    /// <summary>
    /// Neither Init overload nor Clone touches these two lists, so a copy keeps only its own
    /// initial empty lists.
    /// </summary>
    public List<APathologie> pathologies = new List<APathologie>();
    public List<ASpeciality> specialities = new List<ASpeciality>();

    //Init
    public GPManager()
    {
        Init();
    }

    /// <summary>
    /// The constructors only forward to the matching Init overload; the CreateInstance factories
    /// below make the object the way Unity expects and then call the same Init.
    /// </summary>
    public GPManager(GPManagerSettings globalSettings, PackageManager packageManager = null,
        ModuleManager moduleManager = null, DoctorManager doctorManager = null, PatientManager patientManager = null,
        PractionnerManager practionnerManager = null, SessionManager sessionManager = null, Doctor currentDoctor = null,
        Patient currentPatient = null, Practionner currentPractionner = null, Session currentSession = null, GameObject currentSessionGO = null,
        List<string> moduleIDsFilter = null)
    {
        Init(globalSettings, packageManager, moduleManager, doctorManager, patientManager, practionnerManager, sessionManager,
            currentDoctor, currentPatient, currentPractionner, currentSession, currentSessionGO, moduleIDsFilter);
    }

    public GPManager(GPManager other)
    {
        Init(other);
    }

    //Methods
    public void Init()
    {
        // Resets to a fresh state: default settings, empty managers and filter, and no current
        // doctor, patient, practionner, session or session GameObject.
        GlobalSettings = new GPManagerSettings();
        PackageManager = new PackageManager();
        ModuleManager = new ModuleManager();
        DoctorManager = new DoctorManager();
        PatientManager = new PatientManager();
        PractionnerManager = new PractionnerManager();
        SessionManager = new SessionManager();
        CurrentDoctor = null;
        CurrentPatient = null;
        CurrentPractionner = null;
        CurrentSession = null;
        CurrentSessionGO = null;
        ModuleIDsFilter = new List<string>();
    }

    /// <summary>
    /// Each manager, the settings and the filter are cloned when given and newly created when null,
    /// so no manager is left null and none is shared with the caller. The Current arguments are
    /// stored as given, null included.
    /// </summary>
    public void Init(GPManagerSettings globalSettings, PackageManager packageManager = null,
        ModuleManager moduleManager = null, DoctorManager doctorManager = null, PatientManager patientManager = null,
        PractionnerManager practionnerManager = null, SessionManager sessionManager = null, Doctor currentDoctor = null,
        Patient currentPatient = null, Practionner currentPractionner = null, Session currentSession = null, GameObject currentSessionGO = null,
        List<string> moduleIDsFilter = null)
    {
        GlobalSettings = globalSettings != null ? globalSettings.Clone() : new GPManagerSettings();
        PackageManager = packageManager != null ? packageManager.Clone() : new PackageManager();
        ModuleManager = moduleManager != null ? moduleManager.Clone() : new ModuleManager();
        DoctorManager = doctorManager != null ? doctorManager.Clone() : new DoctorManager();
        PatientManager = patientManager != null ? patientManager.Clone() : new PatientManager();
        PractionnerManager = practionnerManager != null ? practionnerManager.Clone() : new PractionnerManager();
        SessionManager = sessionManager != null ? sessionManager.Clone() : new SessionManager();
        CurrentDoctor = currentDoctor;
        CurrentPatient = currentPatient;
        CurrentPractionner = currentPractionner;
        CurrentSession = currentSession;
        CurrentSessionGO = currentSessionGO;
        ModuleIDsFilter = moduleIDsFilter != null ? moduleIDsFilter.Clone() : new List<string>();
    }

    /// <summary>
    /// Uses the same copying rules as the overload above, applied to another instance. other itself
    /// must not be null, because its fields are read without a check.
    /// </summary>
    public void Init(GPManager other)
    {
        GlobalSettings = other.GlobalSettings != null ? other.GlobalSettings.Clone() : new GPManagerSettings();
        PackageManager = other.PackageManager != null ? other.PackageManager.Clone() : new PackageManager();
        ModuleManager = other.ModuleManager != null ? other.ModuleManager.Clone() : new ModuleManager();
        DoctorManager = other.DoctorManager != null ? other.DoctorManager.Clone() : new DoctorManager();
        PatientManager = other.PatientManager != null ? other.PatientManager.Clone() : new PatientManager();
        PractionnerManager = other.PractionnerManager != null ? other.PractionnerManager.Clone() : new PractionnerManager();
        SessionManager = other.SessionManager != null ? other.SessionManager.Clone() : new SessionManager();
        CurrentDoctor = other.CurrentDoctor;
        CurrentPatient = other.CurrentPatient;
        CurrentPractionner = other.CurrentPractionner;
        CurrentSession = other.CurrentSession;
        CurrentSessionGO = other.CurrentSessionGO;
        ModuleIDsFilter = other.ModuleIDsFilter != null ? other.ModuleIDsFilter.Clone() : new List<string>();
    }

    public static GPManager CreateInstance()
    {
        GPManager result = ScriptableObject.CreateInstance<GPManager>();
        result.Init();
        return result;
    }

    public static GPManager CreateInstance(GPManagerSettings globalSettings, PackageManager packageManager = null,
        ModuleManager moduleManager = null, DoctorManager doctorManager = null, PatientManager patientManager = null,
        PractionnerManager practionnerManager = null, SessionManager sessionManager = null, Doctor currentDoctor = null,
        Patient currentPatient = null, Practionner currentPractionner = null, Session currentSession = null, GameObject currentSessionGO = null,
        List<string> moduleIDsFilter = null)
    {
        GPManager result = ScriptableObject.CreateInstance<GPManager>();
        result.Init(globalSettings, packageManager, moduleManager, doctorManager, patientManager, practionnerManager,
            sessionManager, currentDoctor, currentPatient, currentPractionner, currentSession, currentSessionGO, moduleIDsFilter);
        return result;
    }

    public static GPManager CreateInstance(GPManager other)
    {
        GPManager result = ScriptableObject.CreateInstance<GPManager>();
        result.Init(other);
        return result;
    }

    /// <summary>
    /// Each Init overload leaves every manager non-null, so these forwarding methods have a target
    /// unless a public manager field is later set to null.
    /// </summary>
    public void AddPackage(APackage package)
    {
        PackageManager.AddPackage(package);
    }

    public void AddModule(AModule module)
    {
        ModuleManager.AddModule(module);
    }

    public void AddDoctor(Doctor doctor)
    {
        DoctorManager.AddDoctor(doctor);
    }

    public void AddPatient(Patient patient)
    {
        PatientManager.AddPatient(patient);
    }

    public void AddPractionner(Practionner practionner)
    {
        PractionnerManager.AddPractionner(practionner);
    }

    public void AddSession(Session session)
    {
        SessionManager.AddSession(session);
    }

    //Deep copy
    public GPManager Clone()
    {
        // Goes through CreateInstance(other), so the copy follows Init(other): cloned managers,
        // settings and filter, and shared Current references.
        return CreateInstance(this);
    }
}
