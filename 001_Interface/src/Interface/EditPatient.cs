using UnityEngine;

namespace Interface
{
    /// <summary>
    /// The patient edition panel; EditDoctor reads the doctor typed in its search bar.
    /// </summary>
    public class EditPatient : MonoBehaviour
    {
        public InputFieldDropdown doctorSearchBar;
    }
}
