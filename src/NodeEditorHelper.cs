/*
 * Component that keeps a private SportsNode reference on its GameObject.
 */
using UnityEngine;

public class NodeEditorHelper : MonoBehaviour
{
    private SportsNode node;
}
