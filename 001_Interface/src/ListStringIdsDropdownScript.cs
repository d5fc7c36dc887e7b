/*
 * Starts StringIds empty on Awake, discarding any inspector values.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ListStringIdsDropdownScript : MonoBehaviour
{
    public List<string> StringIds;

    void Awake()
    {
        StringIds = new List<string>();
    }
}
