/*
 * Serializable record holding one mission's progress state.
 */
namespace Serializer
{
    using System;

    [Serializable]
    public class MissionDataObject
    {
        #region Fields

        public MissionStateEnum MissionState;

        #endregion

        #region Methods

        public MissionDataObject(MissionStateEnum state)
        {
            MissionState = state;
        }

        /// <summary>
        /// The explicit values rise with progress, from unplayed through played to one, two and
        /// three stars.
        /// </summary>
        public enum MissionStateEnum
        {
            Unplayed = 0,
            Played = 1,
            Star1 = 2,
            Star2 = 3,
            Star3 = 4,
        }

        #endregion
    }
}
