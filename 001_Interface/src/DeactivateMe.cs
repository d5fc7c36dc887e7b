using UnityEngine;

public class DeactivateMe : MonoBehaviour {

    //Always deactivated on awake
    void Awake()
    {
        // The object can stay active in the scene yet be hidden once play starts.
        gameObject.SetActive(false);
    }
}
