/*
 * Deactivates the assigned target GameObject whenever Close is invoked.
 */
using UnityEngine;

public class CloseScript : MonoBehaviour {

    public GameObject target;

    public void Close()
    {
        target.SetActive(false);
    }
}
