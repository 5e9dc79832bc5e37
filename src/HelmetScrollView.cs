/*
 * Declares an empty HelmetScrollView class with no members or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
public class HelmetScrollView
{
}
