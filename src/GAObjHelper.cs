/*
 * Forces the linked object back to active every frame, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GAObjHelper : MonoBehaviour
{
    public GameObject GAObj;

    private void Update()
    {
        if (!GAObj.active)
        {
            GAObj.SetActive(true);
        }
    }
}
