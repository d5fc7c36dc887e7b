using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// An entry of the side menu's patient list.
    /// </summary>
    public class PatientElement : MonoBehaviour
    {
        public Patient patient;
        public Button button;
    }
}
