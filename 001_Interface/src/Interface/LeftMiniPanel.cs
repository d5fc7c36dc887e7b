/*
 * Drives one collapsible section of the left menu. Each frame, Update shows only the panel and
 * selection marker at _selectedIndex while the section is selected. It also restacks the buttons
 * vertically, leaving room for the patient list content after the second button, and disables the
 * entry of the manager's current patient. The selection and toggle methods only change flags and
 * the patient list, so their effect appears on the next Update.
 */
using System.Collections.Generic;
using Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class LeftMiniPanel : MonoBehaviour
    {
        public Button[]     buttons;
        public GameObject[] panels;
        /// <summary>
        /// Starts at 0, meaning the first button and panel.
        /// </summary>
        private int         _selectedIndex;
        public bool         isSelected;
        public bool         isContentActive;
        public GameObject   content;
        public LeftMiniPanel   previous;

        private Vector2 _prevAnchoredPosition;
        private Vector2 _firstAnchoredPosition;
        /// <summary>
        /// Index of the button that is pushed down by the patient list content's height.
        /// </summary>
        private int     contentIndex = 1;

        public GameObject prefab_patient;

        private List<GameObject> _patients = new List<GameObject>();

        // Use this for initialization
        void Start()
        {
            // These start positions are captured once, and Update repositions the section and its
            // buttons relative to them every frame, so any other change to those positions is
            // overwritten.
            _prevAnchoredPosition  = GetComponent<RectTransform>().anchoredPosition;
            _firstAnchoredPosition = buttons[0].GetComponent<RectTransform>().anchoredPosition;
            buttons[_selectedIndex].GetComponent<LeftButton>().isSelectedFeedBack.SetActive( isSelected);
            
            
        }

        // Update is called once per frame
        void Update()
        {
            //Synchronise selected
            for (int i = 0; i < panels.Length; i++) panels[i].SetActive(isSelected && i == _selectedIndex);
            // The loop runs over panels.Length but also indexes buttons, so buttons needs at least
            // as many entries as panels.
            for(int i = 0; i<panels.Length; i++)
                buttons[i].GetComponent<LeftButton>().isSelectedFeedBack.SetActive(isSelected && i == _selectedIndex);
            

            //position
            if (previous)
                GetComponent<RectTransform>().anchoredPosition = _prevAnchoredPosition - previous.GetSize();

            if (content)
            {
                float contentSize = isContentActive ? content.GetComponent<RectTransform>().sizeDelta.y : 0;
                // Buttons are stacked 45 units apart, starting from the first one's start
                // position; the button at contentIndex drops further by the content height while
                // the list is open. With content 200 high and open, button 1 sits 245 below button
                // 0, and button 2 a further 45 below button 1.
                for (int i = 0; i < buttons.Length; i++)
                {
                    
                    if (i == 0)
                        buttons[i].GetComponent<RectTransform>().anchoredPosition = _firstAnchoredPosition;
                    else if (i == contentIndex)
                        buttons[i].GetComponent<RectTransform>().anchoredPosition = buttons[i - 1].GetComponent<RectTransform>().anchoredPosition - Vector2.up * (45 + Mathf.Abs(contentSize));
                    else
                    {
                        buttons[i].GetComponent<RectTransform>().anchoredPosition = buttons[i - 1].GetComponent<RectTransform>().anchoredPosition - Vector2.up * ( 45 );
                        
                    }
                }
            }
            
            // This is reapplied every frame, so entries added later also pick up the current
            // patient's disabled state.
            if(InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient != null)
                clickOnPatient(InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient);
        }

        public void changeSelection(int index)
        {
            _selectedIndex = index;
            // Choosing any entry but the first closes an open patient list.
            if (index != 0 && isContentActive)
                TogglePatientList();
        }

        public void selectPanel(bool selection)
        {
            isSelected = selection;
        }

        public Vector2 GetSize()
        {
            // Always zero, so a previous section never shifts this one away from its starting
            // position.
            return Vector2.zero;
        }

        public void TogglePatientList()
        {
            // Opening the list clears the old entries; closing it leaves them in place.
            isContentActive = !isContentActive;
            if(isContentActive)OpenPatientList();
        }

        /// <summary>
        /// Forces the list open and clears the entries even if it was already open.
        /// </summary>
        public void ActivePatientList()
        {
            isContentActive = true;
            if(isContentActive)OpenPatientList();
        }

        public void OpenPatientList()
        {
            foreach(GameObject o in _patients){
                Destroy(o);
            }
            _patients.Clear();
        }

        /// <summary>
        /// Each entry's button stays clickable unless its patient is the one given.
        /// </summary>
        public void clickOnPatient(Patient patient)
        {
            foreach (var o in _patients)
            {
                Patient currentPatient = o.GetComponent<PatientElement>().patient;
                o.GetComponent<PatientElement>().button.interactable = currentPatient != patient;
            }
        }

        public List<GameObject> GetPatientsGO()
        {
            return _patients;
        }

        /// <summary>
        /// Also clears the manager's current patient, so the next Update no longer disables any
        /// entry.
        /// </summary>
        public void desselectPatients()
        {
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient = null;
            foreach (var o in _patients)
            {
                o.GetComponent<PatientElement>().button.interactable = true;
            }
            return;
        }
    }
}
