using UnityEngine;

/// <summary>
/// A level object that the editor places and the level file saves. An instance is named after the
/// resource path of its prefab, which the save stores and the load instantiates again.
/// </summary>
public class LE_Object : MonoBehaviour
{
    [SerializeField]
    private string m_objName = string.Empty;
    [SerializeField]
    private string m_customData = string.Empty;
    [SerializeField]
    private bool m_removeCollider = false;
    [SerializeField]
    private bool m_isWithColorProperty = false;
    [SerializeField]
    private Color m_colorProperty = Color.white;
    [SerializeField]
    private string m_iconPath = string.Empty;
    /// <summary>
    /// How many instances of this prefab a level may hold; 0 means no limit.
    /// </summary>
    [SerializeField]
    private int m_maxInstancesInLevel = 0;

    public string ObjName { get { return m_objName; } set { m_objName = value; } }
    public string CustomData { get { return m_customData; } set { m_customData = value; } }
    public bool RemoveCollider { get { return m_removeCollider; } set { m_removeCollider = value; } }
    public bool IsWithColorProperty { get { return m_isWithColorProperty; } set { m_isWithColorProperty = value; } }
    public string IconPath { get { return m_iconPath; } set { m_iconPath = value; } }
    public int MaxInstancesInLevel { get { return m_maxInstancesInLevel; } set { m_maxInstancesInLevel = value; } }

    /// <summary>
    /// Setting the colour also tints every renderer of the object.
    /// </summary>
    public Color ColorProperty
    {
        get { return m_colorProperty; }
        set
        {
            m_colorProperty = value;
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.material.color = value;
            }
        }
    }
}
