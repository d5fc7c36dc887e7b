/*
 * Keeps a doctor search list in step with the loaded doctors and enables an edit button only while
 * the typed text starts a known doctor's name.
 */
namespace Interface
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DoctorEdition : MonoBehaviour
    {
        public InputFieldDropdown doctorSearch;
        public Button buttonEdit;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            // Rebuilt and sorted each frame, so doctors added elsewhere show up at once.
            doctorSearch.options.Clear();
            foreach (Doctor item in InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors)
            {
                doctorSearch.options.Add(item.UserInformations.LastName + " " + item.UserInformations.FirstName);
            }
            doctorSearch.options.Sort((x, y) => x.CompareTo(y));

            // The match is a case-insensitive prefix of 'LastName FirstName'. Empty text matches
            // any doctor, hence the extra check below.
            Doctor doctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find(x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(this.doctorSearch.inputField.text, true, null));

            buttonEdit.interactable = doctor != null && this.doctorSearch.inputField.text != string.Empty;
        }
    }
}
