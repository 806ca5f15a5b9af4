/*
 * Extends IUIListObject with a hook that receives the newly and previously selected UI objects.
 */
#region Using Namespace

using UnityEngine;

#endregion

public interface ICustomUIListObject : IUIListObject
{
    void FireSelectChanged(IUIObject selectUIObj, IUIObject prevSelectUIObj);  
}
