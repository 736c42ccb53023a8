/*
 * Asset holding a list of LE_Object prefabs, a string array of resource paths, and nested
 * LE_ObjectMap assets that can form a tree. The path array is hidden in the Inspector and is the
 * only field with a public setter.
 */
using UnityEngine;

public class LE_ObjectMap : ScriptableObject
{
    [SerializeField]
    private LE_Object[] m_objectPrefabs = new LE_Object[0];

    [SerializeField, HideInInspector]
    private string[] m_objectPrefabResourcePaths = new string[0];

    [SerializeField]
    private LE_ObjectMap[] m_subObjectMaps = new LE_ObjectMap[0];

    public LE_Object[] ObjectPrefabs { get { return m_objectPrefabs; } }
    public string[] ObjectPrefabResourcePaths { get { return m_objectPrefabResourcePaths; } set { m_objectPrefabResourcePaths = value; } }
    public LE_ObjectMap[] SubObjectMaps { get { return m_subObjectMaps; } }
}
