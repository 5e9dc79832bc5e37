/*
 * Empty menu screen type that passes itself as the type argument of Menu.
 */
using UnityEngine;

public class IapShopMenu : Menu<IapShopMenu>
{
    
}
