/*
 * Serializable node of a progression tree. It pairs the node's own Id with a DataId, a node type
 * and a state.
 */
namespace Serializer
{
    using System;

    [Serializable]
    public class TreeNodeDataObject
    {
        #region Fields

        public int Id;
        public int DataId;
        public NodeStateEnum NState;
        public NodeType NType;

        #endregion

        #region Methods

        /// <summary>
        /// The parameter order (id, type, state, dataId) differs from the field order, so callers
        /// must match it.
        /// </summary>
        public TreeNodeDataObject(int id, NodeType nodeType, NodeStateEnum nodeState, int dataId)
        {
            Id = id;
            DataId = dataId;
            NType = nodeType;
            NState = nodeState;
        }

        public enum NodeStateEnum
        {
            /// <summary>
            /// Inactive is −1, so a default-valued state is Locked, not Inactive.
            /// </summary>
            Inactive = -1,
            Locked = 0,
            Unlockable = 1,
            Unlocked = 2,
            Done = 3,
        }

        public enum NodeType
        {
            MissionNode = 0,
            RewardNode = 1,
        }

        #endregion
    }
}
