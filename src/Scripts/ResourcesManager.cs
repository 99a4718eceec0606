/*
 * Exposes the most recently awakened component as a static instance that forwards loads to
 * Resources.Load.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{

    private static ResourcesManager _ins;

    public static ResourcesManager Instance
    {
        get
        {
            return _ins;
        }
    }

    void Awake()
    {
        _ins = this;
    }

    public T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
