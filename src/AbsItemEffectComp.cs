/*
 * Abstract Unity component that holds an item record given through SetDrItem and exposes its name.
 * Removing it only hides its game object, while DestoryItem destroys it.
 */
using GameFramework;
using GameFramework.Event;

using UnityEngine;

public abstract class AbsItemEffectComp : MonoBehaviour
{
    protected BralaVik.DRItems mItems;

    public string Name
    {
        get
        {
            if (mItems != null)
            {
                return mItems.Name;
            }
            // Empty until SetDrItem has supplied a record.
            return string.Empty;
        }
    }

    protected abstract void OnClick();

    public void SetDrItem(BralaVik.DRItems item)
    {
        mItems = item;
    }
    public void Init()
    {
    }
    public virtual void Remove()
    {
        gameObject.SetActive(false);
    }

    public virtual void DestoryItem()
    {
        Destroy(gameObject);
    }
}
