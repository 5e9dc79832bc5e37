/*
 * Holds paired release and debug data assets for tournaments, ads, AI leaderboard opponents,
 * offers and purchases, and hands out one of each pair depending on the build. Every property
 * checks Debug.isDebugBuild on each access, so editor and development builds read the debug asset
 * and release builds the other. Init only affects debug builds, where it forces the safe-zone
 * layout to the configured test device.
 */
using System.Collections;
using DDSports;
using UnityEngine;

public class DDDatabase : SingletonBase<DDDatabase>, IDDEventObserver
{
    /// <summary>
    /// Device forced onto the safe-zone layout in debug builds; it is None by default.
    /// </summary>
    [SerializeField] private DDUtils.Devices _testDevice = DDUtils.Devices.None;

    [SerializeField] private TournamentData _tournamentData;
    [SerializeField] private TournamentData _tournamentDataDebug;
    
    [SerializeField] private AdData _adData;
    [SerializeField] private AdData _adDataDebug;

    [SerializeField] private TournamentLeaderboardAIOpponents _aiLeaderboardData;
    [SerializeField] private TournamentLeaderboardAIOpponents _aiLeaderboardDataDebug;
    
    
    [SerializeField] private OfferData _offerData;
    [SerializeField] private OfferData _offerDataDebug;
    
    [SerializeField] private IAPData _IAPData;
    [SerializeField] private IAPData _IAPDataDebug;
    
    public static DDUtils.Devices GetTestDevice()
    {
        return SingletonBase<DDDatabase>.Instance._testDevice;
    }

    public TournamentData TournamentData
    {
        get
        {
            return Debug.isDebugBuild ? _tournamentDataDebug : _tournamentData;
        }
    }
    
    public AdData AdData
    {
        get
        {
            return Debug.isDebugBuild ? _adDataDebug : _adData;
        }
    }
    
    public TournamentLeaderboardAIOpponents AILeaderboardData
    {
        get
        {
            return Debug.isDebugBuild ? _aiLeaderboardDataDebug : _aiLeaderboardData;
        }
    }
    
    public OfferData OfferData
    {
        get
        {
            return Debug.isDebugBuild ? _offerDataDebug : _offerData;
        }
    }
    
    public IAPData IAPData
    {
        get
        {
            return Debug.isDebugBuild ? _IAPDataDebug : _IAPData;
        }
    }

    public IEnumerator Init()
    {
        if (Debug.isDebugBuild)
        {
            DDUtils.SafeZoneRectAdvanced._ForcedDevice = GetTestDevice();
        }
        yield break;
    }
    
    
    /// <summary>
    /// Accepts events through the observer interface but ignores all of them.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
    }
    
    public string ObserverId()
    {
        return "DDDatabase";
    }
}
