/*
 * The outline drawn all round a UI text; its colour is the Outline's effectColor.
 */
using UnityEngine.UI;

public class CircleOutline : Outline
{
}
