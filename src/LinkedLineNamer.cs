/*
 * In the editor only, renames this GameObject to "from-to" after its LinkedLine's endpoints, each
 * frame both endpoints are set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LinkedLineNamer : MonoBehaviour {

    private LinkedLine myLine;

    void Update()
    {
        if (Application.isPlaying)
            return;

        if (myLine == null)
            myLine = GetComponent<LinkedLine>();

        if (myLine.from != null && myLine.to != null)
        {
            gameObject.name = myLine.from.name + "-" + myLine.to.name;
        }
    }

}
