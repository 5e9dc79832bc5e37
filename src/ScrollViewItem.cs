/*
 * Base of the entries a ScrollViewBehavior lists; the view places and shows them, and the
 * subclass holds what the entry displays.
 */
using UnityEngine;

public class ScrollViewItem : MonoBehaviour
{
}
