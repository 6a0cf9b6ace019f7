using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Materials set in the Inspector, indexed by name in a static dictionary that all instances share.
/// </summary>
public class MaterialLibrary : MonoBehaviour
{
    public List<Material> list = new List<Material>();
    private static Dictionary<string, Material> dict = new Dictionary<string, Material>();

    private void Awake()
    {
        for (int i = 0; i < list.Count; i++)
        {
            // A duplicate name replaces the earlier entry, including a name already added by another instance.
            dict[list[i].name] = list[i];
        }

        // Cleared so that only the dictionary is used after Awake.
        list = null;
    }

    public static Material GetMaterial(string name)
    {
        if (dict.ContainsKey(name))
        {
            return dict[name];
        }

        return null;
    }
}
