/*
 * Edits one doctor record from the shared doctor list and saves it as a JSON file. A doctor is
 * chosen either from a given search field (LoadDoctor) or from the doctor search bar of an open
 * add- or edit-patient panel (LoadCurrentDoctor, also run by ResetPanel). Either way the inputs
 * are filled and the record is kept in _doctor. ValidateEditDoctor writes the inputs back into
 * that record, makes it the current doctor and rewrites its file. RemoveCurrent deletes the record
 * and its file and detaches it from the current patient. Both read _doctor, so a load must run
 * first.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
	public class EditDoctor : MonoBehaviour
	{
		//INPUTFIELDS EDIT USER
		public InputField inputField_LastName;
		public InputField inputField_FirstName;
		public InputField inputField_location;
		public InputField inputField_city;
		public InputField inputField_cp;
		public InputField inputField_mail;
		public InputField inputField_phone;
		public InputFieldDropdown inputField_specialiy;
		public InputField inputField_ADELI;

		/// <summary>
		/// The record found by the last load; validate and remove both act on it, and a failed load
		/// sets it to null.
		/// </summary>
		private Doctor _doctor;

		void Start()
		{
		}

		void Update()
		{
			// Rebuilt every frame, so specialities added elsewhere, including by
			// ValidateEditDoctor, appear without reopening the panel.
			inputField_specialiy.options.Clear ();
			foreach (ASpeciality aSpeciality in InterfaceManager.singleton.sceneScript.GPManager.specialities)
				inputField_specialiy.options.Add (aSpeciality.value);
			inputField_specialiy.options.Sort ((x, y) => x.CompareTo(y));
		}

		public void OnEnable()
		{
		}

		//Remise à 0 de l'interface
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
			LoadCurrentDoctor ();
		}

		//Charger un médecin à partir du champ de recherche en paramètre
		public void LoadDoctor(InputField input)
		{
			// Takes the first doctor whose "LastName FirstName" starts with the typed text,
			// ignoring case; e.g. "dup" finds "Dupont Marie". An empty search matches the first
			// doctor in the list. With no match, the fields keep their previous text.
			_doctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find (x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith (input.text, true, null));
			if(_doctor != null)
			{
				Debug.Log ("Find Doctor");
				inputField_LastName.text = _doctor.UserInformations.LastName;
				inputField_FirstName.text = _doctor.UserInformations.FirstName;
				inputField_location.text = _doctor.UserInformations.Address;
				inputField_city.text = _doctor.UserInformations.City;
				// A zip code of -1 means none is known and is shown as an empty field.
				if (_doctor.UserInformations.ZipCode != -1) 
					inputField_cp.text = _doctor.UserInformations.ZipCode.ToString ();
				else
					inputField_cp.text = string.Empty;
				inputField_mail.text = _doctor.UserInformations.Mail;
				inputField_phone.text = _doctor.UserInformations.PhoneNumber;
				// The doctor stores only a speciality Id; it is mapped back to its display text,
				// or to blank when no speciality has that Id.
				ASpeciality aSpeciality = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find (x => x.Id == _doctor.Specialty);
				if (aSpeciality != null) 
					inputField_specialiy.inputField.text = aSpeciality.value;
				else
					inputField_specialiy.inputField.text = string.Empty;
				inputField_ADELI.text = _doctor.Adeli;
			}
		}

		public void LoadCurrentDoctor()
		{
			Debug.Log ("Load Current Doctor");
			// Cleared first, so that with no patient panel open or no matching doctor, the fields
			// are left untouched.
			_doctor = null;
			AddPatient go_add = FindObjectOfType<AddPatient>();
			EditPatient go_edit = FindObjectOfType<EditPatient>();
			if (go_add) {
				_doctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find (x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith (go_add.doctorSearchBar.inputField.text, true, null));
			}
			// When both panels exist, the edit panel's search bar decides, because it runs last
			// and overwrites the first result.
			if (go_edit) {
				_doctor = InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.Find (x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith (go_edit.doctorSearchBar.inputField.text, true, null));
			}
			if (_doctor != null) {
				inputField_LastName.text = _doctor.UserInformations.LastName;
				inputField_FirstName.text = _doctor.UserInformations.FirstName;
				inputField_location.text = _doctor.UserInformations.Address;
				inputField_city.text = _doctor.UserInformations.City;
				if (_doctor.UserInformations.ZipCode != -1) 
					inputField_cp.text = _doctor.UserInformations.ZipCode.ToString ();
				inputField_mail.text = _doctor.UserInformations.Mail;
				inputField_phone.text = _doctor.UserInformations.PhoneNumber;
				ASpeciality aSpeciality = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find (x => x.Id == _doctor.Specialty);
				if (aSpeciality != null) 
					inputField_specialiy.inputField.text = aSpeciality.value;
				else
					inputField_specialiy.inputField.text = string.Empty;
				inputField_ADELI.text = _doctor.Adeli;
			}
		}

		// Validation de la modification du médecin
		public void ValidateEditDoctor()
		{
			if (inputField_LastName.text == string.Empty || inputField_FirstName.text == string.Empty)
				return;
			
			// Built before the name fields change, because the file name comes from first name,
			// last name and Id; after the edit the old path could no longer be rebuilt for
			// deletion.
			string previousFile = InterfaceManager.singleton.GPDataFolderPath + "/Doctors/" + _doctor.UserInformations.FirstName + "." + _doctor.UserInformations.LastName + ";" + _doctor.Id + ".json";
			//Edit doctor
			_doctor.UserInformations.LastName = inputField_LastName.text;
			_doctor.UserInformations.FirstName = inputField_FirstName.text;
			_doctor.UserInformations.Address = inputField_location.text;
			_doctor.UserInformations.City = inputField_city.text;
			try {
				// Empty or non-numeric input is stored as -1, the same marker the load methods
				// show as an empty field.
				_doctor.UserInformations.ZipCode = Int32.Parse (inputField_cp.text);
			} catch (Exception e) {
				_doctor.UserInformations.ZipCode = -1;
			}
			_doctor.UserInformations.Mail = inputField_mail.text;
			_doctor.UserInformations.PhoneNumber = inputField_phone.text;
			_doctor.Adeli = inputField_ADELI.text;

			//STORE THERAPIST CURRENT ON SETTINGS
			InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor = _doctor;

			// A speciality is matched by its exact display text. An empty field leaves the
			// doctor's existing speciality Id unchanged, and unknown text creates a new
			// speciality.
			ASpeciality speciality = InterfaceManager.singleton.sceneScript.GPManager.specialities.Find(x => x.value == inputField_specialiy.inputField.text);
			if (inputField_specialiy.inputField.text != string.Empty) { //IF A SPECIALITY IS SELECTED, WORK WITH IT
				if (speciality == null)	//IF SPECIALITY DON'T EXIST YET, CREATE IT
				{
					speciality = new ASpeciality (inputField_specialiy.inputField.text);
					InterfaceManager.singleton.sceneScript.GPManager.specialities.Add (speciality);	//ADD TO SPECIALITY LIST
				}
				_doctor.Specialty = speciality.Id;	//SET SPECIALITY ID
			}
					
			//Save doctor file
			File.Delete (previousFile);
			// The old file is deleted before this write under the current names, so a renamed
			// doctor ends up with one file, not two.
			CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Doctors/" + _doctor.UserInformations.FirstName + "." + _doctor.UserInformations.LastName + ";" + _doctor.Id + ".json", _doctor, true);

			//Close this panel
			gameObject.SetActive (false);
		}

		public void RemoveCurrent()
		{
			if (_doctor != null) {
				// The current patient loses its link to this doctor first, and its file is
				// rewritten below so the detached state is saved.
				if (InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient != null && InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.DoctorIDAttached == _doctor.Id)
					InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.DoctorIDAttached = null;
				// Removal is by Id, so every list entry with this Id goes, duplicates included.
				InterfaceManager.singleton.sceneScript.GPManager.DoctorManager.Doctors.RemoveAll (x => x.Id == _doctor.Id);
				File.Delete (InterfaceManager.singleton.GPDataFolderPath + "/Doctors/" + _doctor.UserInformations.FirstName + "." + _doctor.UserInformations.LastName + ";" + _doctor.Id + ".json");
				if (InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient != null)
					CommunicationManager.ExportClass (InterfaceManager.singleton.GPDataFolderPath + "/Patients/" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.UserInformations.FirstName + "." + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.UserInformations.LastName + ";" + InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient.Id + ".json", InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient, true);
				_doctor = null;
				InterfaceManager.singleton.sceneScript.GPManager.CurrentDoctor = null;
				gameObject.SetActive (false);
			}
		}
	}
}
