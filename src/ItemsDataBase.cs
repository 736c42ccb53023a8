/*
 * Holds item definitions loaded at Start from Items.xml under the data path, replacing any list
 * set in the inspector. It also offers lookups, random picks and a name-to-texture table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsDataBase : MonoBehaviour {
	public static ItemsDataBase Instance;
    public List<Item> items = new List<Item>();
    public List<ItemTexture> itemTextures = new List<ItemTexture>();


	void Awake() {
		Instance = this;
	}


	// Use this for initialization
	void Start () {
		LoadItems();
	}

    public void SaveItems()
    {
        MyXML.SerializeToXML(items, Application.dataPath + "/Items.xml");
    }
    public void LoadItems()
    {
        items = MyXML.DeserializeFromXML<Item>(Application.dataPath + "/Items.xml");
    }

    /// <summary>
    /// A linear search that returns the first match, or null.
    /// </summary>
    public Item GetItemByName(string name)
    {
        foreach (Item it in items)
        {
            if (it.Name == name)
            {
                return it;
            }
        }
        return null;
    }

    public Item GetItemById(int id)
    {
        foreach (Item it in items)
        {
            if (it.ID == id)
            {
                return it;
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps items whose level range overlaps the requested one, so an item for levels 3 to 7
    /// qualifies for 5 to 10. Returns null when no item does.
    /// </summary>
    public Item GetRandomItem(int minLevel, int maxLevel)
    {
        List<Item> possibleItems = new List<Item>();
        foreach(Item it in items)
        {
            if (it.LevelMax >= minLevel && it.LevelMin <= maxLevel)
            {
                possibleItems.Add(it);
            }
        }
        if(possibleItems.Count > 0)
        {
            int index = Random.Range(0, possibleItems.Count);
            return possibleItems[index];
        }
        return null;
    }

    public int GetRandomLevelFromItem(Item item, int minLevel, int maxLevel)
    {
        int randomLevel = 0;
        int newMinLevel = Mathf.Max(item.LevelMin, minLevel);
        int newMaxLevel = Mathf.Min(item.LevelMax, maxLevel);
        // The integer upper bound is exclusive, hence the plus one. An item for 3 to 7 with a
        // request for 5 to 10 yields 5, 6 or 7.
        randomLevel = Random.Range(newMinLevel, newMaxLevel + 1);
        return randomLevel;
    }

    public Item GetRandomItem()
    {
        // Needs a non-empty list.
        return items[Random.Range(0, items.Count)];
    }
    /// <summary>
    /// Returns null when no entry has the name.
    /// </summary>
    public Texture GetTexture(string name)
    {
        Texture texture = null;
        foreach(ItemTexture it in itemTextures)
        {
            if(it.TextureName.CompareTo(name) == 0)
            {
                texture = it.TextureData;
                break;
            }
        }
        return texture;
    }


    [System.Serializable]
    public class ItemTexture
    {
        public string TextureName;
        public Texture TextureData;
    }


}
