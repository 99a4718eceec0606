/*
 * Tags a single field with a property name and a settable IsDirty flag for Unity property drawers
 * to read.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class SetPropertyAttribute : PropertyAttribute
{

    public SetPropertyAttribute(string name)
    {
        Name = name;
    }

    /// <summary>
    /// 属性名称
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 属性开关
    /// </summary>
    public bool IsDirty { get; set; }
}
