/*
 * Keeps one live view per type, plus one loaded level, on a single canvas that survives scene
 * loads. Init must run first: it sets the static ins and builds the canvas once. Open loads the
 * prefab at UI/<TypeName>, parents it to the canvas, records it by type and calls OnOpen. Close
 * drops the record, calls OnClose and destroys the object. LoadLevel puts a prefab from Levels/ on
 * the same canvas, beneath the fight view if that view is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager _ins;

    public static UIManager ins
    {
        get
        {
            return _ins;
        }
    }

    Transform m_Canvas;
    GameObject m_Level;
    Dictionary<Type, UI_Base> m_Views = new Dictionary<Type, UI_Base>();

    public void Init()
    {
        _ins = this;
        // A second Init only re-points ins and keeps the canvas already made, so no duplicate
        // canvas appears.
        if (m_Canvas != null)
            return;
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        DontDestroyOnLoad(canvas);
        m_Canvas = canvas.transform;
    }

    /// <summary>
    /// 打开界面，已打开的界面直接返回
    /// </summary>
    public T Open<T>(object param = null) where T : UI_Base
    {
        // An already open view is returned as it is: param is ignored and OnOpen is not called
        // again.
        T view = GetView<T>();
        if (view != null)
            return view;

        GameObject prefab = ResourcesManager.Instance.Load<GameObject>(string.Format("UI/{0}", typeof(T).Name));
        if (prefab == null)
        {
            Debug.LogError(string.Format("[UIManager]:Load view error, non-existent view = {0}", typeof(T).Name));
            return null;
        }
        GameObject obj = Instantiate(prefab, m_Canvas);
        obj.name = typeof(T).Name;
        view = obj.GetComponent<T>();
        m_Views[typeof(T)] = view;
        view.OnOpen(param);
        return view;
    }

    public void Close<T>() where T : UI_Base
    {
        T view = GetView<T>();
        if (view == null)
            return;
        // The record is removed before OnClose runs, so HasOpened already reports false during
        // OnClose.
        m_Views.Remove(typeof(T));
        view.OnClose();
        Destroy(view.gameObject);
    }

    public T GetView<T>() where T : UI_Base
    {
        UI_Base view = null;
        m_Views.TryGetValue(typeof(T), out view);
        // The != check uses Unity's object equality, so an entry whose object was destroyed
        // elsewhere reads as not open.
        return view != null ? view as T : null;
    }

    public bool HasOpened<T>() where T : UI_Base
    {
        return GetView<T>() != null;
    }

    /// <summary>
    /// 加载关卡，放在战斗界面之下
    /// </summary>
    public void LoadLevel(string prefab)
    {
        GameObject obj = ResourcesManager.Instance.Load<GameObject>(string.Format("Levels/{0}", prefab));
        if (obj == null)
        {
            Debug.LogError(string.Format("[UIManager]:Load level error, non-existent level = {0}", prefab));
            return;
        }
        // Only the last loaded level is held in m_Level, and UnloadLevel destroys only that one.
        m_Level = Instantiate(obj, m_Canvas);
        m_Level.name = prefab;
        UI_Fight fight = GetView<UI_Fight>();
        // The new level is the last child. Taking the fight view's index moves the fight view one
        // place later, so the level draws beneath it. For example, with fight at 2, the level goes
        // to 2 and fight moves to 3.
        if (fight != null)
            m_Level.transform.SetSiblingIndex(fight.transform.GetSiblingIndex());
    }

    public void UnloadLevel()
    {
        if (m_Level != null)
            Destroy(m_Level);
        m_Level = null;
    }
}
