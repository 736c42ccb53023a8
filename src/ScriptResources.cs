/*
 * Holds a dialog prefab reference and a list of named textures, set up as name and texture pairs,
 * that can be looked up by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptResources : MonoBehaviour
{
    public GameObject DialogPrefab;
    [System.Serializable]
    public class TextureEntry
    {
        public string name;
        public Texture2D texture;
    };
    public List<TextureEntry> textures;

    public Texture2D GetTextureByName (string name)
    {
        Texture2D result = null;
        // Linear scan that returns the first entry whose name matches, or null when none does.
        foreach (TextureEntry entry in textures)
        {
            if (entry.name.CompareTo (name) == 0)
            {
                result = entry.texture;
                break;
            }
        }
        return result;
    }
}
