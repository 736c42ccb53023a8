/*
 * Unity asset holding a serialized help-topic array; Topics returns that same array, uncopied.
 */
using UnityEngine;

public class LE_HelpMenu : ScriptableObject
{
    [SerializeField]
    private LE_HelpTopic[] m_topics=new LE_HelpTopic[]{};

    public LE_HelpTopic[] Topics
    {
        get
        {
            return m_topics;
        }
    }
}
