/*
 * Unity asset pairing a serialized title with an array of help pages.
 */
using UnityEngine;

public class LE_HelpTopic : ScriptableObject
{
    [SerializeField]
    private string m_title = string.Empty;
    [SerializeField]
    private LE_GUIHelpPageBase[] m_pages=new LE_GUIHelpPageBase[]{};

    public string Title
    {
        get
        {
            return m_title;
        }
    }

    public LE_GUIHelpPageBase[] Pages
    {
        get
        {
            // Returns the stored array itself, so writes to its elements change this asset.
            return m_pages;
        }
    }
}
