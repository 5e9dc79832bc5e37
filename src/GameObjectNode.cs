/*
 * A scene object that is a node in a linked graph. It holds serialized links to next nodes, a
 * runtime list of previous nodes, and an id taken from a shared static counter in Start if none
 * was set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectNode : MonoBehaviour {

    [Header("Node Settings")]
    [SerializeField]
    private List<GameObjectNode> nextNodes = new List<GameObjectNode>();

    /// <summary>
    /// Not serialized, so each instance starts with it empty; PreviousNodes recreates it if it is
    /// null.
    /// </summary>
    private List<GameObjectNode> previousNodes = new List<GameObjectNode>();


    [DDUtils.ReadOnlyInInspector]
    private int id = -1;

    private static int _sid;

    public List<GameObjectNode> NextNodes
    {
        get
        {
            return nextNodes;
        }
    }

    public List<GameObjectNode> PreviousNodes
    {
        get
        {
            if (previousNodes == null)
            {
                previousNodes = new List<GameObjectNode>();
            }

            return previousNodes;
        }
    }



    /// <summary>
    /// Each read returns the current value and then increments it, handing out 0, 1, 2 and so on
    /// across all nodes.
    /// </summary>
    public static int Sid
    {
        get
        {
            _sid++;
            return _sid - 1;
        }
    }

    void Start()
    {
        if (this.id == -1)
        {
            this.id = Sid;
        }
    }
}
