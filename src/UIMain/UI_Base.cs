/*
 * Base for views that UIManager opens. Subclasses add the buttons they wire in OnOpen to m_Btns.
 * OnClose strips their listeners and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Base : MonoBehaviour
{
    protected List<Button> m_Btns = new List<Button>();

    protected virtual void Start()
    {
    }

    public virtual void OnOpen(object param = null)
    {
    }

    public virtual void OnClose()
    {
        for (int i = 0; i < m_Btns.Count; i++)
        {
            if (m_Btns[i] != null)
                m_Btns[i].onClick.RemoveAllListeners();
        }
        m_Btns.Clear();
    }
}
