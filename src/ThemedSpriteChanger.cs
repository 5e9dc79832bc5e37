/*
 * A dialog's picture that changes with the season's theme.
 */
using UnityEngine;

public class ThemedSpriteChanger : MonoBehaviour
{
}
