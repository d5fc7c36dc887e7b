/*
 * A form panel that creates a Doctor from its inputs. ResetPanel empties the fields at Start, and
 * Update keeps the speciality suggestions in sync with the manager's sorted list. AddNewDoctor
 * builds the doctor, registers it with the manager and makes it the current doctor. It then
 * exports it as Doctors/<FirstName>.<LastName>;<Id>.json and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class AddDoctor : MonoBehaviour
    {
        public InputField inputField_LastName;
        public InputField inputField_FirstName;
        public InputField inputField_location;
        public InputField inputField_city;
        public InputField inputField_cp;
        public InputField inputField_mail;
        public InputField inputField_phone;
        public InputFieldDropdown inputField_specialiy;
        public InputField inputField_ADELI;

        // Use this for initialization
        void Start()
        {
            // Start runs only once for the component. Reopening the panel keeps earlier text
            // unless ResetPanel is called again.
            ResetPanel();
        }

        // Update is called once per frame
        void Update()
        {
            // The list is rebuilt every frame and sorted with string.CompareTo, so a speciality
            // created by AddNewDoctor or elsewhere appears at once.
            inputField_specialiy.options.Clear();
            foreach(ASpeciality spe in InterfaceManager.singleton.sceneScript.GPManager.specialities)
            {
                inputField_specialiy.options.Add(spe.value);
            }
            inputField_specialiy.options.Sort(delegate (string x, string y) { return x.CompareTo(y); });
        }

        public void ResetPanel()
        {
            inputField_LastName.text = string.Empty;
            inputField_FirstName.text = string.Empty;
            inputField_location.text = string.Empty;
            inputField_city.text = string.Empty;
            inputField_cp.text = string.Empty;
            inputField_mail.text = string.Empty;
            inputField_phone.text = string.Empty;
            inputField_specialiy.inputField.text = string.Empty;
            inputField_ADELI.text = string.Empty;
        }

        public void AddNewDoctor()
        {
            // Both names are required, and they also form the exported file name. If either is
            // empty, nothing is created or written.
            if(inputField_LastName.text == string.Empty || inputField_FirstName.text == string.Empty)
            {
                return;
            }
            Doctor newDoc = new Doctor();
            newDoc.UserInformations.LastName = inputField_LastName.text;
            newDoc.UserInformations.FirstName = inputField_FirstName.text;
            newDoc.UserInformations.City = inputField_city.text;
            newDoc.UserInformations.Address = inputField_location.text;
            // An empty or non-numeric zip code is caught and ignored. ZipCode then keeps the value
            // the new Doctor started with.
            try
            { 
            newDoc.UserInformations.ZipCode = int.Parse(inputField_cp.text);
            }
            catch(System.Exception){}
            newDoc.UserInformations.Mail = inputField_mail.text;
            newDoc.UserInformations.PhoneNumber = inputField_phone.text;
            newDoc.Adeli = inputField_ADELI.text;

            InterfaceManager.singleton.sceneScript.GPManager.AddDoctor(newDoc);

            // When there is a current patient, its file is re-exported right after the doctor is
            // added. It uses the same <FirstName>.<LastName>;<Id>.json naming as the other record
            // files.
            if (InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient != null)
            {
                CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Patients/" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.UserInformations.FirstName + "." + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.UserInformations.LastName + ";" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.Id + ".json", InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient, true);
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor = newDoc;

            // The lookup matches on the typed text but is used only when that text is non-empty.
            // New text creates and registers an ASpeciality, while empty text leaves Specialty
            // unset.
            ASpeciality spe = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find(x => x.value == inputField_specialiy.inputField.text);
            if (inputField_specialiy.inputField.text != string.Empty)
            {
                if (spe == null)
                {
                    spe = new ASpeciality(inputField_specialiy.inputField.text);
                    InterfaceManager.singleton.sceneScript.GPManager.specialities.Add(spe);
                }
                newDoc.Specialty = spe.Id;
            }

            // The export comes after the speciality step, so the file includes the Id assigned
            // just above.
            CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Doctors/" + newDoc.UserInformations.FirstName + "." + newDoc.UserInformations.LastName + ";" + newDoc.Id + ".json", newDoc, true);

            // Hiding the panel does not clear its fields. ResetPanel must be called to empty them.
            this.gameObject.SetActive(false);
        }
    }
}
