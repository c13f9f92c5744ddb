/*
 * Holds a name and an empty virtual ShowGui hook for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseObjectData
{
    public string Name;

    public BaseObjectData()
    {
        
    }

    public virtual void ShowGui()
    {
        
    }
}
