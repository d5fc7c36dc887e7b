/*
 * Drives the new-patient form. Each frame it refills the doctor and pathology search lists from
 * GPManager. AddNewPatient turns the fields into a Patient, links it to the current practitioner,
 * the chosen doctor, the shared practitioners and a pathology, then writes the affected records as
 * JSON files. ResetPanel clears the form and rebuilds the share list, which leaves out the current
 * practitioner. GPManager.CurrentDoctor works as a one-shot handoff that Update copies into the
 * doctor search field.
 */
namespace Interface
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UI;

    public class AddPatient : MonoBehaviour
    {
        public InputField inputField_LastName;
        public InputField inputField_FirstName;
        public DateInputField inputField_BirthDate;
        public Dropdown dropdown_gender;
        public InputField inputField_secu;
        public InputField inputField_location;
        public InputField inputField_city;
        public InputField inputField_cp;
        public InputField inputField_mail;
        public InputField inputField_phone;
        public InputFieldDropdown pathologieSearch;
        public MultipleDropdown dropdown_mc_sharedWith;
        public GameObject buttonEdit;
        public InputFieldDropdown doctorSearchBar;

        // Use this for initialization
        private void Start()
        {
            this.ResetPanel();
        }

        // Update is called once per frame
        private void Update()
        {
            // docotor
            doctorSearchBar.options.Clear();
            // Both option lists are cleared and rebuilt every frame, so entries added elsewhere
            // appear without a refresh. Doctor options read 'LastName FirstName'.
            foreach (Doctor item in InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors)
            {
                doctorSearchBar.options.Add(item.UserInformations.LastName + " " + item.UserInformations.FirstName);
            }
            doctorSearchBar.options.Sort((x, y) => x.CompareTo(y));

            // pathology
            pathologieSearch.options.Clear();
            foreach (APathologie item in InterfaceManager.singleton.sceneScript.GPManager.pathologies)
            {
                pathologieSearch.options.Add(item.value);
            }
            pathologieSearch.options.Sort((x, y) => x.CompareTo(y));

            // doctor edit
            Doctor doctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find(x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(this.doctorSearchBar.inputField.text, true, null));
            // Shown when some doctor's 'LastName FirstName' starts with the typed text, ignoring
            // case. Empty text is excluded because it is a prefix of every name.
            buttonEdit.SetActive(doctor != null && this.doctorSearchBar.inputField.text != string.Empty);

            // Consumed once: the name is copied into the field and CurrentDoctor is cleared, so
            // later typing is not overwritten.
            if (InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor != null)
            {
                doctorSearchBar.inputField.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor.UserInformations.LastName + " " + InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor.UserInformations.FirstName;
                InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor = null;
            }
        }

        public void ResetPanel()
        {
            this.inputField_LastName.text = string.Empty;
            this.inputField_FirstName.text = string.Empty;
            this.inputField_BirthDate.SetText(string.Empty);
            this.dropdown_gender.value = 0;
            this.inputField_secu.text = string.Empty;
            this.inputField_location.text = string.Empty;
            this.inputField_city.text = string.Empty;
            this.inputField_cp.text = string.Empty;
            this.inputField_mail.text = string.Empty;
            this.inputField_phone.text = string.Empty;
            this.doctorSearchBar.inputField.text = string.Empty;
            this.pathologieSearch.inputField.text = string.Empty;
            // Clearing CurrentDoctor keeps Update from refilling the doctor field with an earlier
            // choice.
            InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor = null;
            // The share list is filled now and again after the end of the frame by WaitAframe.
            StartCoroutine(WaitAframe());
            dropdown_mc_sharedWith.ClearOptions();
            foreach (Practionner pratic in InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners)
            {
                if (InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner == null || pratic.Id != InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id)
                {
                    dropdown_mc_sharedWith.AddOption(pratic.UserInformations.LastName + " " + pratic.UserInformations.FirstName);
                }
            }
        }

        public void AddNewPatient()
        {
            // Both names are required; without them nothing is created or saved.
            if (this.inputField_LastName.text == string.Empty || this.inputField_FirstName.text == string.Empty)
            {
                return;
            }
            Patient newPatient = new Patient();
            newPatient.UserInformations.LastName = this.inputField_LastName.text;
            newPatient.UserInformations.FirstName = this.inputField_FirstName.text;

            try
            {
                // The three date parts joined by '/' are parsed exactly against
                // InterfaceManager.GetDateFormat() in invariant culture. An empty or mismatched
                // date leaves BirthDate at the Patient default.
                newPatient.BirthDate = DateTime.ParseExact(this.inputField_BirthDate.GetText(), InterfaceManager.GetDateFormat(), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Set to nothing
            }

            // The dropdown index is cast straight to Gender, so the dropdown order must follow the
            // enum order.
            newPatient.Gender = (Gender)this.dropdown_gender.value;
            newPatient.SocSecurityNumber = this.inputField_secu.text;

            newPatient.UserInformations.City = this.inputField_city.text;
            newPatient.UserInformations.Address = this.inputField_location.text;

            try
            {
                // A postcode that is not a whole number, including an empty field, leaves ZipCode
                // unchanged.
                newPatient.UserInformations.ZipCode = int.Parse(this.inputField_cp.text);
            }
            catch (Exception)
            {
                // Set to nothing
            }

            newPatient.UserInformations.Mail = this.inputField_mail.text;
            newPatient.UserInformations.PhoneNumber = this.inputField_phone.text;

            // A doctor matches if the typed text starts either 'FirstName LastName' or 'LastName
            // FirstName', ignoring case. The first match in the list wins, e.g. 'dup' picks the
            // first doctor whose last name begins with Dup.
            Doctor doctorAttached = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find(x => (x.UserInformations.FirstName + " " + x.UserInformations.LastName).StartsWith(this.doctorSearchBar.inputField.text, true, null)
            || (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(this.doctorSearchBar.inputField.text, true, null));
            // Empty text would match every doctor, so it means no doctor.
            if (this.doctorSearchBar.inputField.text == string.Empty)
            {
                doctorAttached = null;
            }

            if (doctorAttached != null)
            {
                newPatient.DoctorIDAttached = doctorAttached.Id;
            }

            // A current practitioner is required here; the patient is attached to it.
            newPatient.PractionnerIDAttached = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id;
            var values = this.dropdown_mc_sharedWith.GetValues();
            foreach (int i in values)
            {
                // Each selected index maps back to its option text, then to the practitioner with
                // exactly that 'LastName FirstName'. With duplicate names, the first one in the
                // list is used.
                Practionner practionner = InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners.Find(x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName) == dropdown_mc_sharedWith.options[i]);

                // SharedPatients maps a practitioner id to the ids of patients shared with them.
                // The list is created on the first share and appended to after that.
                if (!InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SharedPatients.ContainsKey(practionner.Id))
                {
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SharedPatients[practionner.Id] = new List<string> { newPatient.Id };
                }
                else
                {
                    InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SharedPatients[practionner.Id].Add(newPatient.Id);
                }
            }

            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.AllPatients.Add(newPatient.Id);
            InterfaceManager.singleton.sceneScript.GPManager.AddPatient(newPatient);

            if (doctorAttached != null)
            {
                // A copy of the id is stored, or an empty string when the patient has no id.
                doctorAttached.PatientsIDAssigned.Add(newPatient.Id != null ? (string)newPatient.Id.Clone() : string.Empty);
            }

            // Then save
            CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Practionners/" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.FirstName + "." + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.LastName + ";" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id + ".json", InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner, true);

            // The practitioner record was saved just before this, with its new AllPatients and
            // SharedPatients entries.
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient = newPatient;

            // The pathology is looked up by exact text. Unknown non-empty text creates a new
            // pathology and adds it to the shared list; empty text leaves the patient without one.
            APathologie pathology = InterfaceManager.singleton.sceneScript.GPManager.pathologies.Find(x => x.value == pathologieSearch.inputField.text);
            if (pathologieSearch.inputField.text != string.Empty)
            {
                if (pathology == null)
                {
                    pathology = new APathologie(this.pathologieSearch.inputField.text);
                    InterfaceManager.singleton.sceneScript.GPManager.pathologies.Add(pathology);
                }
                newPatient.Pathology = pathology.Id;
            }

            if (doctorAttached != null)
            {
                // Records are saved as 'FirstName.LastName;Id.json' in a folder per type. The
                // patient is saved last, after its pathology has been set.
                CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Doctors/" + doctorAttached.UserInformations.FirstName + "." + doctorAttached.UserInformations.LastName + ";" + doctorAttached.Id + ".json", doctorAttached, true);
            }

            CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Patients/" + newPatient.UserInformations.FirstName + "." + newPatient.UserInformations.LastName + ";" + newPatient.Id + ".json", newPatient, true);

            // The panel hides itself once all records are written.
            this.gameObject.SetActive(false);
        }
        /// <summary>
        /// Repeats ResetPanel's share-list fill after the frame has ended.
        /// </summary>
        IEnumerator WaitAframe()
        {
            yield return new WaitForEndOfFrame();
            dropdown_mc_sharedWith.ClearOptions();
            foreach (Practionner pratic in InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners)
            {
                if (InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner == null || pratic.Id != InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id)
                {
                    dropdown_mc_sharedWith.AddOption(pratic.UserInformations.LastName + " " + pratic.UserInformations.FirstName);
                }
            }
            yield return null;
        }
    }
}
