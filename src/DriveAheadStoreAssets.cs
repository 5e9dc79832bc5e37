/*
 * Holds the store's fixed data: coin prices for characters and levels, the IDs that make up the
 * bundled packs, ticket limits, starter-pack amounts and a single coin currency. In-game prices
 * are read from the two static dictionaries, keyed by character or level ID. Real-money prices are
 * not stored here; they are fetched by product ID from the IAP manager singleton. VirtualCurrency,
 * VirtualGood and VirtualCurrencyPack are plain mutable records of a name, a description and an
 * item ID, and the pack also carries an amount and the ID of a currency.
 */
using System.Collections.Generic;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.UI;

public class DriveAheadStoreAssets
{
    /// <summary>
    /// Test product ID strings, one for each purchase outcome named in its constant.
    /// </summary>
    public const string ANDROID_TEST_BUY_ID = "android.test.purchased";
    public const string ANDROID_TEST_CANCELED_ID = "android.test.canceled";
    public const string ANDROID_TEST_REFUNDED_ID = "android.test.refunded";
    public const string ANDROID_TEST_ITEM_UNAVAILABLE_ID = "android.test.item_unavailable";

    /// <summary>
    /// Coin prices by rarity. All three tiers hold the same value, so every entry in the tables
    /// below costs the same whichever tier it names.
    /// </summary>
    public const int CHARACTER_COMMON = 2000;
    public const int CHARACTER_UNCOMMON = 2000;
    public const int CHARACTER_EPIC = 2000;

    public const int LEVEL_COMMON = 1000;
    public const int LEVEL_UNCOMMON = 1000;
    public const int LEVEL_EPIC = 1000;

    public const int STARTER_PACK_COIN_AMOUNT = 10000;
    public const int STARTER_PACK_TICKET_AMOUNT = 30;
    public const int STARTER_PACK_SMALL_COIN_AMOUNT = 5000;
    public const int STARTER_PACK_SMALL_TICKET_AMOUNT = 15;
    
    /// <summary>
    /// The basketball character and level IDs are also keys in the price tables below, so changing
    /// one of these constants moves its price entry along with it.
    /// </summary>
    public const int BASKETBALL_PACK_CHARACTER_ID = 12;
    public const int BASKETBALL_PACK_LEVEL1_ID = 126;
    public const int BASKETBALL_PACK_LEVEL2_ID = 127;
    public const int BASKETBALL_PACK_LEVEL3_ID = 131;
    public const int BASKETBALL_PACK_TICKET_AMOUNT = 10;
    
    public const int CHARACTER_PACK_1_ID = 3;
    public const int CHARACTER_PACK_2_ID = 2;
    public const int CHARACTER_PACK_3_ID = 1;
    public const int CHARACTER_PACK_4_ID = 7;
    
    public const int CHARACTER_FOX_ID = 14;
    
    /// <summary>
    /// Ticket limits and the refill interval in hours are plain values; nothing in this class
    /// enforces them.
    /// </summary>
    public const int MAX_UNCLAIMED_TICKETS = 3;
    public const int MAX_TICKETS = 10;
    public const int HOURS_BETWEEN_TICKETS = 8;
    
    /// <summary>
    /// Maps a character ID to its coin price. Collection initializers call Add, so a repeated key
    /// throws when the class is first used. That happens, for example, if a pack constant is
    /// changed to equal another listed ID.
    /// </summary>
    public static Dictionary<int, int> CHARACTERPRIZES = new Dictionary<int, int>
    {
        {1, CHARACTER_COMMON},
        {2, CHARACTER_COMMON},
        {3, CHARACTER_COMMON},
        {4, CHARACTER_COMMON},
        {5, CHARACTER_COMMON},
        {6, CHARACTER_COMMON},
        {7, CHARACTER_COMMON},
        {8, CHARACTER_COMMON},
        {9, CHARACTER_COMMON},
        {10, CHARACTER_COMMON},
        {11, CHARACTER_COMMON},
        {BASKETBALL_PACK_CHARACTER_ID, CHARACTER_COMMON},
        {13, CHARACTER_COMMON},
        {CHARACTER_FOX_ID, CHARACTER_COMMON}
    };

    /// <summary>
    /// Maps a level ID to its coin price. The IDs are sparse: 102, 109, 111, 120 and 122 have no
    /// entry. Check with ContainsKey or TryGetValue before indexing, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, int> LEVELPRICES = new Dictionary<int, int>
    {
        {51, LEVEL_COMMON},
        {52, LEVEL_COMMON},
        {95, LEVEL_COMMON},
        {98, LEVEL_COMMON},
        {101, LEVEL_COMMON},
        {103, LEVEL_COMMON},
        {104, LEVEL_COMMON},
        {105, LEVEL_COMMON},
        {106, LEVEL_COMMON},
        {107, LEVEL_COMMON},
        {108, LEVEL_COMMON},
        {110, LEVEL_COMMON},
        {112, LEVEL_COMMON},
        {113, LEVEL_COMMON},
        {114, LEVEL_COMMON},
        {115, LEVEL_COMMON},
        {116, LEVEL_COMMON},
        {117, LEVEL_COMMON},
        {118, LEVEL_COMMON},
        {119, LEVEL_COMMON},
        {121, LEVEL_COMMON},
        {123, LEVEL_COMMON},
        {124, LEVEL_COMMON},
        {125, LEVEL_COMMON},
        {BASKETBALL_PACK_LEVEL1_ID, LEVEL_COMMON},
        {BASKETBALL_PACK_LEVEL2_ID, LEVEL_COMMON},
        {128, LEVEL_COMMON},
        {129, LEVEL_COMMON},
        {130, LEVEL_COMMON},
        {BASKETBALL_PACK_LEVEL3_ID, LEVEL_COMMON},
        {132, LEVEL_COMMON},
        {133, LEVEL_COMMON},
        {134, LEVEL_COMMON},
        {135, LEVEL_COMMON},
        {136, LEVEL_COMMON},
        {137, LEVEL_COMMON},
        {138, LEVEL_COMMON},
        {139, LEVEL_COMMON},
        {140, LEVEL_COMMON},
        {141, LEVEL_COMMON},
        {142, LEVEL_COMMON}
    };

    /// <summary>
    /// This is the only currency exposed. GetCurrencies builds a new array on each call, but every
    /// array holds this same shared instance.
    /// </summary>
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency("Coin", "Coin currency", "coin_currency_id");

    public int GetVersion()
    {
        return 19;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { COIN_CURRENCY };
    }

    /// <summary>
    /// Passes the product ID straight to IAPManager.Instance.GetPriceAndCurrency and returns its
    /// string. The manager instance must already exist when this is called.
    /// </summary>
    public static string GetMarketPriceAndCurrencyForItem(string itemID)
    {
        return IAPManager.Instance.GetPriceAndCurrency(itemID);
    }
}

public class VirtualCurrency 
{
    public VirtualCurrency(string name, string description, string itemId)
    {
        Name = name;
        Description = description;
        ItemId = itemId;
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemId { get; set; }
}

public class VirtualGood
{
    public VirtualGood(string name, string description, string itemId)
    {
        Name = name;
        Description = description;
        ItemId = itemId;
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemId { get; set; }
}

/// <summary>
/// Adds CurrencyAmount and CurrencyId to the usual name, description and item ID. Nothing here
/// checks that CurrencyId matches an existing currency.
/// </summary>
public class VirtualCurrencyPack
{
    public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyId)
    {
        Name = name;
        Description = description;
        ItemId = itemId;
        CurrencyAmount = currencyAmount;
        CurrencyId = currencyId;
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemId { get; set; }
    public int CurrencyAmount { get; set; }
    public string CurrencyId { get; set; }

}
