/*
 * Base shop element whose enable and disable hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

public class IapShopElement : MonoBehaviour
{
    public virtual void EnableIAPShopElement()
    {
    }

    public virtual void DisableIAPShopElement()
    {
    }
}
