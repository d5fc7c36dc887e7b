/*
 * Puts this object last among its siblings whenever enabled, drawing it on top.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
