/*
 * Writes "v" plus GameManager's build version into the attached Text, once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionText : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text = "v" + GameManager.Instance.BuildVersion;
    }

}
