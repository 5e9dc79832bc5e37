/*
 * Serializable record of whether a reward has been claimed.
 */
namespace Serializer
{
    using System;

    [Serializable]
    public class RewardDataObject
    {
        #region Fields

        public RewardStateEnum RewardState;

        #endregion

        #region Methods

        public RewardDataObject(RewardStateEnum state)
        {
            RewardState = state;
        }

        /// <summary>
        /// Explicit values fix how states are stored: 0 is unclaimed and 1 is claimed.
        /// </summary>
        public enum RewardStateEnum
        {
            Unclaimed = 0,
            Claimed = 1,
        }

        #endregion
    }
}
