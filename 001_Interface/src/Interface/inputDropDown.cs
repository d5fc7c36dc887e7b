/*
 * Search box over the patients, practitioners or doctors held by GPManager. The list is picked by
 * the first flag set among searchInPatients, searchInPractitioners and searchInDoctors, in that
 * order. Refresh filters that list by case-insensitive name prefix, sorts it and places one
 * template_item clone per match in panel, naming each clone with the record's Id. Select maps a
 * clicked clone back to its record through that Id, while Search takes the first prefix match
 * without a list. blockedPanel is shown while Refresh searches and hidden when the text is empty
 * or a choice is made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class inputDropDown : MonoBehaviour
    {
        public InputField inputField;

        /// <summary>
        /// If several flags are set, the earlier branch wins in Refresh, Select and Search.
        /// </summary>
        public bool searchInPatients;
        public bool searchInPractitioners;
        public bool searchInDoctors;
        /// <summary>
        /// When set, the field is emptied after a pick instead of showing the chosen name.
        /// </summary>
        public bool clearInputField;

        public GameObject blockedPanel;
        /// <summary>
        /// panel is shown, sized and moved for the results; clones go under content, which falls
        /// back to panel.
        /// </summary>
        public GameObject panel;
        public GameObject content;
        public GameObject template_item;

        /// <summary>
        /// Results of the last Refresh for each mode; only the active mode's list is filled.
        /// </summary>
        private List<Patient> dropdrownElementsPatient = new List<Patient>();
        private List<Practionner> dropdrownElementsPractionner = new List<Practionner>();
        private List<Doctor> dropdrownElementsDoctors = new List<Doctor>();
        /// <summary>
        /// Clones created by Refresh, kept so the next Refresh can destroy them.
        /// </summary>
        private List<GameObject> items = new List<GameObject>();

        public Patient selectedPatient;
        public Practionner selectedPractionner;
        public Doctor selectedDoctor;

        /// <summary>
        /// Reset on each enable so Update fills in the remembered practitioner once per enable.
        /// </summary>
        private bool intialized = false;

        public UnityEngine.Events.UnityEvent OnSelectionClick;

        // Start is called before the first frame update
        void Start()
        {
            if (content == null)
                content = panel;
            // Running Refresh once here lets a field that already holds text open its matches.
            Refresh();
        }

        private void OnEnable()
        {
            intialized = false;
        }

        // Update is called once per frame
        void Update()
        {
            // Waits until a remembered practitioner Id exists, then runs once. The flag is set
            // even when no practitioner has that Id, and in that case the field is left as is.
            if (!intialized && searchInPractitioners && InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.PractionnerIDRemembered != null)
            {
                intialized = true;
                Practionner p = InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners.Find(x => x.Id == InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.PractionnerIDRemembered);
                // The field shows "Last First", the same form Refresh lists and excludes on exact
                // match.
                if (p != null)
                    inputField.text = p.UserInformations.LastName + " " + p.UserInformations.FirstName;
                blockedPanel.SetActive(false);
            }
        }

        /// <summary>
        /// An empty prefix matches every record, and show forces the search that empty text would
        /// otherwise skip, so the full sorted list opens.
        /// </summary>
        public void OpenAll()
        {
            inputField.text = string.Empty;
            Refresh(true);
        }

        /// <summary>
        /// With the field emptied, Refresh clears the results and hides panel in the active mode.
        /// </summary>
        public void ClearAll()
        {
            if (clearInputField)
                inputField.text = string.Empty;
            Refresh();
        }

        public void Refresh(bool show = false)
        {
            string text = inputField.text;
            // Empty text without show skips the search: all result lists are emptied, which later
            // hides panel.
            if (text != string.Empty || show)
            {
                if (searchInPatients)
                {
                    dropdrownElementsPatient.Clear();
                    foreach (Patient p in InterfaceManager.singleton.sceneScript.GPManager.PatientManager.Patients)
                    {
                        // A record matches if the text starts its first name, its last name,
                        // "First Last" or "Last First", ignoring case: "jean d" finds Jean Dupont,
                        // as does "dup".
                        if ((p.UserInformations.FirstName.StartsWith(text, true, null) || p.UserInformations.LastName.StartsWith(text, true, null) ||
                        (p.UserInformations.FirstName + " " + p.UserInformations.LastName).StartsWith(text, true, null) ||
                        (p.UserInformations.LastName + " " + p.UserInformations.FirstName).StartsWith(text, true, null)))
                        {

                            // A record whose "Last First" equals the text exactly, with case, is
                            // left out, so once a pick has written "Dupont Jean" into the field
                            // that entry is not offered again.
                            if ((p.UserInformations.LastName + " " + p.UserInformations.FirstName).Equals(text))
                                continue;
                            dropdrownElementsPatient.Add(p);
                        }
                    }
                }
                else if (searchInPractitioners)
                {
                    dropdrownElementsPractionner.Clear();
                    foreach (Practionner p in InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners)
                    {
                        if ((p.UserInformations.FirstName.StartsWith(text, true, null) || p.UserInformations.LastName.StartsWith(text, true, null) ||
                        (p.UserInformations.FirstName + " " + p.UserInformations.LastName).StartsWith(text, true, null) ||
                        (p.UserInformations.LastName + " " + p.UserInformations.FirstName).StartsWith(text, true, null)))
                        {

                            if ((p.UserInformations.LastName + " " + p.UserInformations.FirstName).Equals(text))
                                continue;
                            dropdrownElementsPractionner.Add(p);
                        }
                    }
                }
                else if (searchInDoctors)
                {
                    dropdrownElementsDoctors.Clear();
                    foreach (Doctor d in InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors)
                    {
                        if ((d.UserInformations.FirstName.StartsWith(text, true, null) || d.UserInformations.LastName.StartsWith(text, true, null) ||
                        (d.UserInformations.FirstName + " " + d.UserInformations.LastName).StartsWith(text, true, null) ||
                        (d.UserInformations.LastName + " " + d.UserInformations.FirstName).StartsWith(text, true, null)))
                        {

                            if ((d.UserInformations.LastName + " " + d.UserInformations.FirstName).Equals(text))
                                continue;
                            dropdrownElementsDoctors.Add(d);
                        }
                    }
                }
                // Shown whenever a search ran, even if it found nothing.
                blockedPanel.SetActive(true);
            }
            else
            {
                dropdrownElementsPatient.Clear();
                dropdrownElementsPractionner.Clear();
                dropdrownElementsDoctors.Clear();
                blockedPanel.SetActive(false);
            }

            // Old rows are destroyed before new ones are made, so rows never pile up between
            // refreshes.
            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();


            if (searchInPatients)
            {
                // With no matches, panel is hidden and nothing is laid out.
                if (dropdrownElementsPatient.Count == 0)
                {
                    panel.SetActive(false);
                    return;
                }

                // Sorted by "Last First" with string.CompareTo, which is culture-sensitive.
                dropdrownElementsPatient.Sort((x, y) =>
                {
                    return (x.UserInformations.LastName + " " + x.UserInformations.FirstName).CompareTo(y.UserInformations.LastName + " " + y.UserInformations.FirstName);
                });

                panel.SetActive(true);
                // The panel is 32 units tall per row and shifted down by half its height: 3 rows
                // give sizeDelta (0, 96) and anchoredPosition (0, -48).
                panel.GetComponent<RectTransform>().sizeDelta = Vector2.up * dropdrownElementsPatient.Count * 32;
                panel.GetComponent<RectTransform>().anchoredPosition = -Vector2.up * dropdrownElementsPatient.Count * 16;
                int i = 0;
                foreach (Patient p in dropdrownElementsPatient)
                {
                    GameObject clone = Instantiate(template_item, content.transform);
                    // Row i sits at y = -16 - 32i, so rows 0, 1 and 2 are at -16, -48 and -80, one
                    // row height apart.
                    clone.GetComponent<RectTransform>().anchoredPosition = Vector3.up * (-16 - 32 * i);
                    // The label is the clone's third child; the clone's name carries the Id that
                    // Select reads back.
                    clone.transform.GetChild(2).GetComponent<Text>().text = p.UserInformations.LastName + " " + p.UserInformations.FirstName;
                    clone.name = p.Id;
                    items.Add(clone);
                    i++;
                }
            }
            else if (searchInPractitioners)
            {
                // Same layout as the patient branch, over practitioners.
                if (dropdrownElementsPractionner.Count == 0)
                {
                    panel.SetActive(false);
                    return;
                }

                dropdrownElementsPractionner.Sort((x, y) =>
                {
                    return (x.UserInformations.LastName + " " + x.UserInformations.FirstName).CompareTo(y.UserInformations.LastName + " " + y.UserInformations.FirstName);
                });

                panel.SetActive(true);
                panel.GetComponent<RectTransform>().sizeDelta = Vector2.up * dropdrownElementsPractionner.Count * 32;
                panel.GetComponent<RectTransform>().anchoredPosition = -Vector2.up * dropdrownElementsPractionner.Count * 16;
                int i = 0;
                foreach (Practionner p in dropdrownElementsPractionner)
                {
                    GameObject clone = Instantiate(template_item, content.transform);
                    clone.GetComponent<RectTransform>().anchoredPosition = Vector3.up * (-16 - 32 * i);
                    clone.transform.GetChild(2).GetComponent<Text>().text = p.UserInformations.LastName + " " + p.UserInformations.FirstName;
                    clone.name = p.Id;
                    items.Add(clone);
                    i++;
                }
            }
            else if (searchInDoctors)
            {
                // Same layout again, over doctors.
                if (dropdrownElementsDoctors.Count == 0)
                {
                    panel.SetActive(false);
                    return;
                }

                dropdrownElementsDoctors.Sort((x, y) =>
                {
                    return (x.UserInformations.LastName + " " + x.UserInformations.FirstName).CompareTo(y.UserInformations.LastName + " " + y.UserInformations.FirstName);
                });

                panel.SetActive(true);
                panel.GetComponent<RectTransform>().sizeDelta = Vector2.up * dropdrownElementsDoctors.Count * 32;
                panel.GetComponent<RectTransform>().anchoredPosition = -Vector2.up * dropdrownElementsDoctors.Count * 16;
                int i = 0;
                foreach (Doctor p in dropdrownElementsDoctors)
                {
                    GameObject clone = Instantiate(template_item, content.transform);
                    clone.GetComponent<RectTransform>().anchoredPosition = Vector3.up * (-16 - 32 * i);
                    clone.transform.GetChild(2).GetComponent<Text>().text = p.UserInformations.LastName + " " + p.UserInformations.FirstName;
                    clone.name = p.Id;
                    items.Add(clone);
                    i++;
                }
            }
        }

        /// <summary>
        /// toggle is a row made by Refresh; its name is the record's Id.
        /// </summary>
        public void Select(GameObject toggle)
        {
            string name = toggle.name;
            if (searchInPatients)
            {
                selectedPatient = InterfaceManager.singleton.sceneScript.GPManager.PatientManager.Patients.Find(x => x.Id == name);

                // The current patient changes only if the Id was found.
                if (selectedPatient != null)
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient = selectedPatient;
                if (clearInputField)
                    inputField.text = string.Empty;
                else
                    inputField.text = selectedPatient.UserInformations.LastName + " " + selectedPatient.UserInformations.FirstName;
            }
            else if (searchInPractitioners)
            {
                selectedPractionner = InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners.Find(x => x.Id == name);

                if (selectedPractionner != null)
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner = selectedPractionner;
                if (clearInputField)
                    inputField.text = string.Empty;
                else
                    inputField.text = selectedPractionner.UserInformations.LastName + " " + selectedPractionner.UserInformations.FirstName;
            }
            else if (searchInDoctors)
            {
                // Unlike the other two modes, the chosen doctor is not made current in GPManager.
                selectedDoctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find(x => x.Id == name);

                if (clearInputField)
                    inputField.text = string.Empty;
                else
                    inputField.text = selectedDoctor.UserInformations.LastName + " " + selectedDoctor.UserInformations.FirstName;
            }

            // Listeners run after the selection and the field text are updated and before
            // blockedPanel is hidden.
            OnSelectionClick.Invoke();
            blockedPanel.SetActive(false);
        }

        /// <summary>
        /// Takes the first record, in list order rather than sorted, whose "First Last" or "Last
        /// First" starts with the text, ignoring case. Empty text matches the first record. The
        /// field changes only when something was found or clearInputField is set.
        /// </summary>
        public void Search()
        {
            if (searchInPatients)
            {
                selectedPatient = InterfaceManager.singleton.sceneScript.GPManager.PatientManager.Patients.Find(x => (x.UserInformations.FirstName + " " + x.UserInformations.LastName).StartsWith(inputField.text, true, null) || (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(inputField.text, true, null));
                if (selectedPatient != null)
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient = selectedPatient;
                if (clearInputField)
                    inputField.text = string.Empty;
                else if (selectedPatient != null)
                    inputField.text = selectedPatient.UserInformations.LastName + " " + selectedPatient.UserInformations.FirstName;
            }
            else if (searchInPractitioners)
            {
                selectedPractionner = InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners.Find(x => (x.UserInformations.FirstName + " " + x.UserInformations.LastName).StartsWith(inputField.text, true, null) || (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(inputField.text, true, null));
                if (selectedPractionner != null)
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner = selectedPractionner;
                if (clearInputField)
                    inputField.text = string.Empty;
                else if (selectedPractionner != null)
                    inputField.text = selectedPractionner.UserInformations.LastName + " " + selectedPractionner.UserInformations.FirstName;
            }
            else if (searchInDoctors)
            {
                // As in Select, a doctor found here is not made current.
                selectedDoctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find(x => (x.UserInformations.FirstName + " " + x.UserInformations.LastName).StartsWith(inputField.text, true, null) || (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(inputField.text, true, null));
                if (clearInputField)
                    inputField.text = string.Empty;
                else if (selectedDoctor != null)
                    inputField.text = selectedDoctor.UserInformations.LastName + " " + selectedDoctor.UserInformations.FirstName;
            }
        }
    }
}
