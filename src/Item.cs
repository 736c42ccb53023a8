/*
 * Describes items read through XML serialization, each with a level range and a list of properties
 * whose values depend on level. Item.GetValue picks a property by index and passes it the item's
 * LevelMin and LevelMax. GetDescription fills numbered placeholders in the description text with
 * those level-based values.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using GalraTix;


[System.Serializable]
public class ItemProperties
{
    [XmlAttribute("Name")]
    public string Name;
    [XmlAttribute("ValueMin")]
    public int ValueMin;
    [XmlAttribute("ValueMax")]
    public int ValueMax;
    public int GetValueByLevel(int level, int levelMin, int levelMax)
    {
        // The result of UtilsMath.LinearFunc is rounded down to an int, so a fractional value
        // never rounds up.
        return UnityEngine.Mathf.FloorToInt(UtilsMath.LinearFunc(levelMin, levelMax, ValueMin, ValueMax, level));
    }
}

[System.Serializable]
public class Item
{
    [XmlAttribute("ID")]
    public int ID;
    [XmlAttribute("Name")]
    public string Name;
    [XmlAttribute("Description")]
    public string Description;
    [XmlAttribute("LevelMin")]
    public int LevelMin;
    [XmlAttribute("LevelMax")]
    public int LevelMax;
    [XmlAttribute("Texture")]
    public string Texture;
    [XmlElement("ItemProperties")]
    public List<ItemProperties> properties = new List<ItemProperties>();

    public int GetValue(int level, int idx = 0)
    {
        if (idx < properties.Count)
        {
            return properties[idx].GetValueByLevel(level, LevelMin, LevelMax);
        }
        else
        {
            // -1 marks an index at or past properties.Count.
            return -1;
        }
    }

    public string GetDescription(int level)
    {
        string desc = Description;
        for(int i = 0; i < properties.Count; ++i)
        {            
            // Placeholders are zero-based, so "[1]" is replaced with the second property's value
            // at the given level.
            string key = "[" + i + "]";
            string value = string.Empty + GetValue(level, i);
            desc = desc.Replace(key, value);
        }
        return desc;
    }


}
