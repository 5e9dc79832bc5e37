/*
 * Marker component whose transform Menu animates on show and close.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBackground : MonoBehaviour
{

}
