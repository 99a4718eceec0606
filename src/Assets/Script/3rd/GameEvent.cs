/*
 * Implements a process-wide event bus keyed by enum values, reached only through static methods
 * that forward to one private instance. Handlers are stored per key in mEventDic; those registered
 * as use-once are also listed in mUseOnceEventDic and are removed from both right after their
 * first call. Dispatch walks a copy of the list, so handlers may add or remove handlers without
 * disturbing the current pass.
 */
using System;
using System.Collections.Generic;

public class GameEvent
{
    /// <summary>
    /// Created by the static initializer, so ins is set before any static method runs.
    /// </summary>
    private static GameEvent _ins = new GameEvent();

    private Dictionary<Enum, List<GameEventHandler>> mEventDic;
    /// <summary>
    /// Holds a subset of mEventDic; membership here marks a handler for removal after its first
    /// dispatch.
    /// </summary>
    private Dictionary<Enum, List<GameEventHandler>> mUseOnceEventDic;//使用一次即释放的事件
        
    public static GameEvent ins
    {
        get
        {
            return _ins;
        }
    }

    private GameEvent()
    {
        mEventDic = new Dictionary<Enum, List<GameEventHandler>>();
        mUseOnceEventDic = new Dictionary<Enum, List<GameEventHandler>>();
    }

    #region Events
    //添加事件
    private void AddEvent(Enum type, GameEventHandler handler, bool isUseOnce = false)
    {
        if (!mEventDic.ContainsKey(type))
        {
            mEventDic[type] = new List<GameEventHandler>();
        }
        // A handler already registered for the type is ignored, even when isUseOnce differs from
        // the first registration.
        if (mEventDic[type].Contains(handler))
        {
            return;
        }
        mEventDic[type].Add(handler);
        if (isUseOnce)
        {
            if (!mUseOnceEventDic.ContainsKey(type))
                mUseOnceEventDic.Add(type, new List<GameEventHandler>());
            mUseOnceEventDic[type].Add(handler);
        }
    }

    //移除事件
    private void RemoveEvent(Enum type, GameEventHandler handler)
    {
        var list = mEventDic.ContainsKey(type) ? mEventDic[type] : null;

        if (list != null && list.Contains(handler))
        {
            list.Remove(handler);
        }

        // Removal from both dictionaries keeps the use-once list a subset of the main list.
        if (mUseOnceEventDic.ContainsKey(type))
        {
            mUseOnceEventDic[type].Remove(handler);
        }
    }

    //移除指定类型所有的事件
    private void RemoveEvent(Enum type)
    {
        // Drops the whole entry, unlike the single-handler overload, which leaves an empty list
        // under the key.
        if (mEventDic.ContainsKey(type))
        {
            mEventDic.Remove(type);
        }

        if (mUseOnceEventDic.ContainsKey(type))
        {
            mUseOnceEventDic.Remove(type);
        }
    }

    //移除所有事件
    private void RemoveEvent()
    {
        mEventDic.Clear();
        mUseOnceEventDic.Clear();
    }

    //发送事件
    private void DispatchEvent(Enum type, params object[] args)
    {
        // 遍历副本，事件处理中移除事件不影响本次派发
        var list = mEventDic.ContainsKey(type) ? new List<GameEventHandler>(mEventDic[type]) : null;

        if (list != null && hasEvent(type))
        {
            for (short i = 0; i < list.Count; i++)
            {
                list[i](args);
                // After each call, a use-once handler is removed from both dictionaries; the copy
                // keeps the loop index stable.
                if (mUseOnceEventDic.ContainsKey(type) && mUseOnceEventDic[type].Contains(list[i]))
                {
                    RemoveEvent(type, list[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reports whether the key exists, not whether it has handlers, so it stays true after every
    /// handler was removed one by one.
    /// </summary>
    private bool hasEvent(Enum type)
    {
        return mEventDic.ContainsKey(type);
    }

    private void Dispose()
    {
        mUseOnceEventDic.Clear();
        mEventDic.Clear();

        mEventDic = null;
        mUseOnceEventDic = null;
    }
    #endregion

    #region Static Function
    /// <summary>
    /// 添加一个事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="handler"></param>
    /// <param name="isUseOnce">是否只使用一次即释放</param>
    public static void Add(Enum type, GameEventHandler handler, bool isUseOnce = false)
    {
        if (ins != null)
            ins.AddEvent(type, handler, isUseOnce);
    }

    /// <summary>
    /// 移除一个事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="handler"></param>
    public static void Remove(Enum type, GameEventHandler handler)
    {
        if (ins != null)
            ins.RemoveEvent(type, handler);
    }

    /// <summary>
    /// 移除一类事件
    /// </summary>
    /// <param name="type"></param>
    public static void Remove(Enum type)
    {
        if (ins != null)
            ins.RemoveEvent(type);
    }

    /// <summary>
    /// 移除所有事件
    /// </summary>
    public static void Remove()
    {
        if (ins != null)
            ins.RemoveEvent();
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="args"></param>
    public static void Dispatch(Enum type, params object[] args)
    {
        if (ins != null)
            ins.DispatchEvent(type, args);
    }

    /// <summary>
    /// 是否存在某事件
    /// </summary>
    /// <returns></returns>
    public static bool HasEvent(Enum type)
    {
        // Same key-presence check as hasEvent.
        return ins != null && ins.hasEvent(type);
    }

    #endregion
}
