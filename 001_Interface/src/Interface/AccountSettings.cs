/*
 * Edits the signed-in practitioner's account through a form. OnEnable copies CurrentPractionner
 * into the inputs and snapshots them with CopyToPrevious. Update recolours each field that differs
 * from the snapshot and marks empty names and a mismatched confirmation. Validate writes the
 * inputs back, replaces the practitioner's JSON file and snapshots again. _previousInformations
 * and _images are filled in one fixed field order and UnsavedFeedback pairs them by index, so both
 * lists must change together. LeavePanel uses the resulting _modifications flag to open the save
 * prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class AccountSettings : MonoBehaviour
    {
        /// <summary>
        /// Awake keeps the first instance here. A later one destroys only its own component, not
        /// its GameObject.
        /// </summary>
        public static AccountSettings singleton = null;

        [Header("Scene Elements")]
        public InputField Nom;
        public InputField Prenom;
        public InputField Password;
        public InputField Password_Confirmation;
        public InputField Adresse;
        public InputField CodePostal;
        public InputField Ville;
        public InputField Telephone;
        public InputField Mail;
        public InputField ADELI;
        public InputFieldDropdown specialite;
        public MultipleChoiceDropdown partage;
        public InputField notes;
        public InputField questionSecrete;
        public InputField reponseSecrete;

        public GameObject popup_saveModifications;

        /// <summary>
        /// Holds one string per tracked field, in the same order as _images. Index 0 is Nom, 1 is
        /// Prenom and 12 is reponseSecrete; Validate reads these indices directly.
        /// </summary>
        private List<string> _previousInformations = new List<string>();
        /// <summary>
        /// True when any tracked image currently shows colorUnsaved. It is only recomputed by
        /// UnsavedFeedback.
        /// </summary>
        private bool _modifications = false;
        public Color colorBase = Color.white;
        public Color colorUnsaved = new Color(0.95f, 0.4f, 0.4f, 1f);
        /// <summary>
        /// Holds the background images of the tracked fields. Password_Confirmation is not among
        /// them, so its colour only reflects whether it matches Password.
        /// </summary>
        private List<Image> _images = new List<Image>();

        // Use this for initialization
        private void Awake()
        {
            if (!singleton)
            {
                singleton = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void Start()
        {
            Debug.Log("Start AccountSetting");
            // Filled once, in the same order CopyToPrevious uses, so entry i of each list belongs
            // to the same field.
            _images.Clear();
            _images.Add(Nom.GetComponent<Image>());
            _images.Add(Prenom.GetComponent<Image>());
            _images.Add(Adresse.GetComponent<Image>());
            _images.Add(CodePostal.GetComponent<Image>());
            _images.Add(Ville.GetComponent<Image>());
            _images.Add(Telephone.GetComponent<Image>());
            _images.Add(Mail.GetComponent<Image>());
            _images.Add(ADELI.GetComponent<Image>());
            // For specialite the coloured image is on its inner input field, but for partage it is
            // on the component's own object.
            _images.Add(specialite.inputField.GetComponent<Image>());
            _images.Add(partage.GetComponent<Image>());
            _images.Add(notes.GetComponent<Image>());
            _images.Add(questionSecrete.GetComponent<Image>());
            _images.Add(reponseSecrete.GetComponent<Image>());
            _images.Add(Password.GetComponent<Image>());
        }

        /// <summary>
        /// UnsavedFeedback runs first so that edits since the last frame count. The popup opens
        /// only when some field differs from the snapshot and the given toggle is off.
        /// </summary>
        public void LeavePanel(Toggle button)
        {
            Debug.Log("Try To Leave");
            UnsavedFeedback();
            Debug.Log("If(_modifications:" + _modifications + " && !button.isOn:" + !button.isOn + ")");
            if (_modifications && !button.isOn)
            {
                Debug.Log("Active PopUp");
                popup_saveModifications.SetActive(true);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Both texts pass through the same EncodePasswordToBase64 call. The confirmation turns
            // red whenever the encoded results differ and white otherwise.
            if (SceneScript.EncodePasswordToBase64(Password.text) != SceneScript.EncodePasswordToBase64(Password_Confirmation.text))
            {
                Password_Confirmation.GetComponent<Image>().color = new Color(0.91015625f, 0.19921875f, 0.19921875f, 1f);
            }
            else
            {
                Password_Confirmation.GetComponent<Image>().color = Color.white;
            }
            // The unsaved colours come first, so an empty required name stays red over them.
            UnsavedFeedback();
            Nom.GetComponent<Image>().color = Nom.text == string.Empty ? new Color(0.91015625f, 0.19921875f, 0.19921875f, 1f) : Color.white;
            Prenom.GetComponent<Image>().color = Prenom.text == string.Empty ? new Color(0.91015625f, 0.19921875f, 0.19921875f, 1f) : Color.white;

            // The options are rebuilt from the manager's list every frame and sorted with
            // string.CompareTo. A speciality added by Validate therefore shows up without
            // reopening the panel.
            specialite.options.Clear();
            foreach (ASpeciality aspe in InterfaceManager.singleton.sceneScript.GPManager.specialities)
            {
                specialite.options.Add(aspe.value);
            }
            specialite.options.Sort(delegate (string x, string y) { return x.CompareTo(y); });
        }


        private void OnEnable()
        {
            Nom.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.LastName;
            Prenom.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.FirstName;
            Adresse.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.Address;
            // ZipCode is an integer, and -1 is what Validate stores when parsing fails. That value
            // is shown as an empty field instead of "-1".
            CodePostal.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.ZipCode.ToString();
            if (CodePostal.text == "-1") CodePostal.text = string.Empty;
            Ville.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.City;
            Telephone.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.PhoneNumber;
            Mail.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.Mail;
            ADELI.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Adeli;
            // The practitioner stores its speciality by Id. A missing or unknown Id leaves the
            // field empty.
            var speci = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find(x => x.Id == InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Specialty);
            if (speci != null)
            {
                specialite.inputField.text = speci.value;
            }
            else
            {
                specialite.inputField.text = string.Empty;
            }
            // Every practitioner except the current one becomes an option carrying its Practionner
            // object, which Validate reads back.
            partage.ClearOptions();
            foreach (Practionner prac in InterfaceManager.singleton.sceneScript.GPManager.PractionnerManager.Practionners)
            {
                if (prac != InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner)
                {
                    var option = new Dropdown.OptionData(prac.UserInformations.LastName + " " + prac.UserInformations.FirstName);
                    partage.AddOption(option, prac, false);
                    // Count - 1 is the option just added. It starts selected when that
                    // practitioner's Id is in InformationsSharedWith.
                    partage.Options[partage.Options.Count - 1].Selected = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.InformationsSharedWith.Contains(prac.Id);
                }
            }
            notes.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.AdditionalNotes;
            questionSecrete.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SecretQuestion;
            reponseSecrete.text = InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SecretAnswer;
            // The snapshot is taken after the fields are filled, so a freshly opened panel shows
            // no unsaved colours. Password is not loaded here, so its snapshot is whatever text
            // the field already holds.
            CopyToPrevious();
        }

        private void CopyToPrevious()
        {
            _previousInformations.Clear();
            _previousInformations.Add(Nom.text);
            _previousInformations.Add(Prenom.text);
            _previousInformations.Add(Adresse.text);
            _previousInformations.Add(CodePostal.text);
            _previousInformations.Add(Ville.text);
            _previousInformations.Add(Telephone.text);
            _previousInformations.Add(Mail.text);
            _previousInformations.Add(ADELI.text);
            _previousInformations.Add(specialite.inputField.text);
            // The multi-choice selection is compared as the text DictionnaryToString builds from
            // partage.Results.
            _previousInformations.Add(DictionnaryToString(partage.Results));
            _previousInformations.Add(notes.text);
            _previousInformations.Add(questionSecrete.text);
            _previousInformations.Add(reponseSecrete.text);
            _previousInformations.Add(Password.text);
        }

        private void UnsavedFeedback()
        {
            // OnEnable can run before Start fills _images. Until then there is nothing to colour,
            // and _modifications keeps its previous value.
            if(_images.Count == 0)
            {
                return;
            }
            _modifications = false;
            int i = 0;
            // The index i walks the snapshot and the image list together, so each field is
            // compared with the entry at its own position.
            _images[i].color = _previousInformations[i] == Nom.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Prenom.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Adresse.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == CodePostal.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Ville.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Telephone.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Mail.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == ADELI.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == specialite.inputField.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == DictionnaryToString(partage.Results) ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == notes.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == questionSecrete.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == reponseSecrete.text ? colorBase : colorUnsaved;
            i++;
            _images[i].color = _previousInformations[i] == Password.text ? colorBase : colorUnsaved;
            i++;
            // _modifications is derived from the colours just set, not from the comparisons. It is
            // true when at least one tracked image equals colorUnsaved.
            for (int j = 0; j < _images.Count; j++)
            {
                if (_images[j].color == colorUnsaved)
                {
                    _modifications = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Renders entries as {key=value,...} in enumeration order. For example, keys A and B with
        /// values true and false give "{A=True,B=False}", and an empty dictionary gives "{}".
        /// </summary>
        private string DictionnaryToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }


        /// <summary>
        /// Copies every field into CurrentPractionner, creating a speciality if the typed one is
        /// new. It then replaces the practitioner's JSON file and takes a new snapshot so the form
        /// shows as saved.
        /// </summary>
        public void Validate()
        {
            // A missing name, or a password that its confirmation does not match, saves nothing.
            if(Nom.text == string.Empty || Prenom.text == string.Empty || SceneScript.EncodePasswordToBase64(Password.text) != SceneScript.EncodePasswordToBase64(Password_Confirmation.text))
            {
                return;
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.LastName = Nom.text;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.FirstName = Prenom.text;
            // The guard has already passed this same comparison, so the encoded password is stored
            // here. When both fields are empty, the next block overwrites it with an empty string.
            if (SceneScript.EncodePasswordToBase64(Password.text) == SceneScript.EncodePasswordToBase64(Password_Confirmation.text))
            {
                InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Password = SceneScript.EncodePasswordToBase64(Password.text);
            }
            if (Password.text == string.Empty && Password_Confirmation.text == string.Empty)
            {
                InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Password = string.Empty;
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.Address = Adresse.text;
            // Any parse failure stores -1, including an empty field, which int.Parse rejects with
            // a FormatException. OnEnable shows -1 again as an empty field.
            try
            {
                InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.ZipCode = int.Parse(CodePostal.text);
            }
            catch (Exception)
            {
                InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.ZipCode = -1;
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.City = Ville.text;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.PhoneNumber = Telephone.text;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.Mail = Mail.text;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Adeli = ADELI.text;
            // The speciality is matched by its displayed text. Text that matches no entry creates
            // a new ASpeciality, whose constructor runs Save, and adds it to the list. The
            // practitioner keeps only its Id.
            var speci = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find(x => x.value == specialite.inputField.text);
            if (speci == null)
            {
                speci = new ASpeciality(specialite.inputField.text);
                InterfaceManager.singleton.sceneScript.GPManager.specialities.Add(speci);
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Specialty = speci.Id;
            List<string> tmp = new List<string>();
            // Only selected options are kept. The Id of the Practionner attached to each one in
            // OnEnable goes into a new list, which replaces the old share list.
            foreach (var i in partage.Options)
            {
                if (i.Selected)
                {
                    tmp.Add((i.Data.ObjInstance as Practionner).Id);
                }
            }
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.InformationsSharedWith = tmp;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.AdditionalNotes = notes.text;
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SecretQuestion = questionSecrete.text;
            // An answer equal to its snapshot still holds the stored value that OnEnable loaded,
            // so it is kept as is. Any edited answer is encoded before it is stored.
            InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.SecretAnswer = reponseSecrete.text == _previousInformations[12] ? reponseSecrete.text : SceneScript.EncodePasswordToBase64(reponseSecrete.text);
            // Files are named <Prenom>.<Nom>;<Id>.json. The old file is found from snapshot
            // indices 1 and 0 and deleted before the export under the current names, so a rename
            // does not leave a second file behind. File.Delete does nothing if that file is
            // missing.
            System.IO.File.Delete(InterfaceManager.singleton.GPDataFolderPath + "/Practionners/" + _previousInformations[1] + "." + _previousInformations[0] + ";" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id + ".json");
            CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Practionners/" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.FirstName + "." + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.UserInformations.LastName + ";" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner.Id + ".json", InterfaceManager.singleton.sceneScript.GPManager.CurrentPractionner, true);

            Debug.Log("Validate");
            // The snapshot now matches the saved values. The next UnsavedFeedback turns every
            // field back to colorBase and clears _modifications.
            CopyToPrevious();
        }

        public void ButtonProfile()
        {

        }
    }
}
