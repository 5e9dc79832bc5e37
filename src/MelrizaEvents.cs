/*
 * Describes each analytics event as a plain class. The sender fills its public fields, and its
 * ToArgs method turns them into an ordered list of name/value pairs. A sender builds the shared
 * Generic list first, then appends one event's ToArgs list and uses that event's id as the event
 * name. Each event class also carries a static isAllowedInRelease flag that decides whether it is
 * logged outside debug builds. Every value is a string, int, float or bool, which are the only
 * types the sender converts into Firebase parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MelrizaEvents
{
    /// <summary>
    /// Player-state fields placed at the front of every event; the sender creates and fills a new
    /// instance for each event, so no state is kept between events.
    /// </summary>
    public class Generic
    {
        /// <summary>
        /// Set from Debug.isDebugBuild by the sender, so analytics can tell test builds from
        /// release ones.
        /// </summary>
        public bool debug_activate;

        /// <summary>
        /// Numeric fields start at -1 and text fields at "undefined", so a field the sender never
        /// sets still goes out as a recognizable marker instead of a real-looking zero.
        /// </summary>
        public int coins_balance = -1;

        public int tickets_balance = -1;

        public int energy_balance = -1;

        public int tickets_limit = -1;

        public int energy_limit = -1;

        public int session_number = -1;

        /// <summary>
        /// Returns a new list on every call, so the caller can append an event's own pairs without
        /// affecting other events; the pair order here is the order the parameters are sent in.
        /// </summary>
        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("coins_balance",        coins_balance),
                new KeyValuePair<string, object>("tickets_balance",      tickets_balance),
                new KeyValuePair<string, object>("energy_balance",       energy_balance),
                new KeyValuePair<string, object>("debug_activate",       debug_activate),
                new KeyValuePair<string, object>("tickets_limit",        tickets_limit),
                new KeyValuePair<string, object>("energy_limit",         energy_limit),
                new KeyValuePair<string, object>("session_number",       session_number)
            };
        }
    }

    public class AdStarted
    {
       //  Meta data
        public readonly string id = "AdStarted";

        /// <summary>
        /// Sent as the enum member's name through ToString, so the parameter is text rather than a
        /// number.
        /// </summary>
        public AnalyticsManagerV2.AdType type;

        /// <summary>
        /// Ad location given by the caller; it must not be null when sent, because the sender calls
        /// GetType on every value.
        /// </summary>
        public string source = "undefined";

        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("ad_type",             type.ToString()),
                new KeyValuePair<string,    object>("source",            source)
            };
        }

        /// <summary>
        /// True, so this event is logged in release builds as well as debug builds.
        /// </summary>
        public static readonly bool isAllowedInRelease = true;
    }

    public class AdViewed
    {
       //  Meta data
        public readonly string id = "AdViewed";

        public AnalyticsManagerV2.AdType type;

        public string source = "undefined";

        public string reward = "undefined";

        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("ad_type",             type.ToString()),
                new KeyValuePair<string,    object>("source",            source),
                new KeyValuePair<string,    object>("reward",            reward)
            };
        }

        public static readonly bool isAllowedInRelease = true;
    }

    /// <summary>
    /// Purchase event; its isAllowedInRelease below is false, so it reaches Firebase only from
    /// debug builds.
    /// </summary>
    public class Payment
    {
       //  Meta data
        public readonly string id = "Payment";

        public string productId = "undefined";

        public AnalyticsManagerV2.PaymentType type;

        public float value_in_usd = -1.0f;

        /// <summary>
        /// Price in the purchase's own currency, paired with currency_used; it stays -1 until set.
        /// </summary>
        public float gross_amount = -1.0f;

        public string currency_used = "undefined";

        /// <summary>
        /// The currency_used field goes out under the key "currency", so searching the analytics
        /// data for the field name will not find it.
        /// </summary>
        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("type",             type.ToString()),
                new KeyValuePair<string, object>("productId",        productId),
                new KeyValuePair<string, object>("value_in_usd",     value_in_usd),
                new KeyValuePair<string, object>("gross_amount",     gross_amount),
                new KeyValuePair<string, object>("currency",         currency_used)
            };
        }

        public static readonly bool isAllowedInRelease = false;
    }

    /// <summary>
    /// Reward event; like Payment, it is logged only in debug builds.
    /// </summary>
    public class Reward
    {
       //  Meta data
        public readonly string id = "Reward";

        public string name = "undefined";

        public int amount = -1;

        public string reward_source = "undefined";

        public string reward_source_product_id = "undefined";

        public AnalyticsManagerV2.RewardType type;

        /// <summary>
        /// Sent as 1 or 0, because the sender turns bools into integers.
        /// </summary>
        public bool was_duplicate;

        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("type",                        type.ToString()),
                new KeyValuePair<string, object>("name",                        name),
                new KeyValuePair<string, object>("amount",                      amount),
                new KeyValuePair<string, object>("reward_source",               reward_source),
                new KeyValuePair<string, object>("reward_source_product_id",    reward_source_product_id),
                new KeyValuePair<string, object>("was_duplicate",               was_duplicate)
            };
        }

        public static readonly bool isAllowedInRelease = false;
    }

    /// <summary>
    /// Match-start event; every field keeps its "undefined" or -1 default unless the sender sets
    /// it, and the event is logged only in debug builds.
    /// </summary>
    public class GameStarted
    {
       //  Meta data
        public readonly string id = "GameStarted";

        public bool is2v2;

        public string game_id = "undefined";

        public string game_mode = "undefined";

        public string game_mode_specification = "undefined";

        public string game_type = "undefined";

        public string game_start_cause = "undefined";

        public int score_to_end = -1;

        public string stadium_name = "undefined";

        public string mission_number = "undefined";

        public string mission_name = "undefined";

        public string mission_description = "undefined";

        public string vehicle_selection_menu = "undefined";

        public string arena_selection = "undefined";

        public string helmet_selection = "undefined";

        public string vehicle_skin_selection = "undefined";

        public string tires_selection = "undefined";

        public string match_name = "undefined";

        public List<KeyValuePair<string, object>> ToArgs()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("game_id",                       game_id),
                new KeyValuePair<string, object>("game_mode",                     game_mode),
                new KeyValuePair<string, object>("game_mode_specification",       game_mode_specification),
                new KeyValuePair<string, object>("is2v2",                         is2v2),
                new KeyValuePair<string, object>("game_type",                     game_type),
                new KeyValuePair<string, object>("game_start_cause",              game_start_cause),
                new KeyValuePair<string, object>("score_to_end",                  score_to_end),
                new KeyValuePair<string, object>("stadium_name",                  stadium_name),
                new KeyValuePair<string, object>("mission_number",                mission_number),
                new KeyValuePair<string, object>("mission_name",                  mission_name),
                new KeyValuePair<string, object>("mission_description",           mission_description),
                new KeyValuePair<string, object>("vehicle_selection_menu",        vehicle_selection_menu),
                new KeyValuePair<string, object>("arena_selection",               arena_selection),
                new KeyValuePair<string, object>("helmet_selection",              helmet_selection),
                new KeyValuePair<string, object>("vehicle_skin_selection",        vehicle_skin_selection),
                new KeyValuePair<string, object>("tires_selection",               tires_selection),
                new KeyValuePair<string, object>("match_name",                    match_name)
            };
        }

        public static readonly bool isAllowedInRelease = false;
    }

    /// <summary>
    /// Tutorial progress event, logged in every build.
    /// </summary>
    public class TutorialStep
    {
          //  Meta data
        public readonly string id = "TutorialStep";

        public int step = -1;

        public string name = "undefined";

        public int group = -1;

        public List<KeyValuePair<string, object>> ToArgs()
        {
            // Step number and group go out as strings rather than ints, under keys that differ
            // from the field names; a step of 3 is sent as "3" and an unset group as "-1".
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("step_number", step.ToString()),
                new KeyValuePair<string, object>("step_name", name),
                new KeyValuePair<string, object>("step_group", group.ToString()),
            };
        }

        public static readonly bool isAllowedInRelease = true;
    }

    /// <summary>
    /// Records which A/B test variant the player got; the sender also stores the pair as a user
    /// property.
    /// </summary>
    public class ABTestExperiment
    {
          //  Meta data
        public readonly string id = "ABTestExperiment";

        public string experimentName = "undefined";

        public string variant = "undefined";

        public bool wasOnline;

        public List<KeyValuePair<string, object>> ToArgs()
        {
            // wasOnline is turned into the text "online" or "offline" here, so unlike other bools
            // it is not sent as 1 or 0; the experiment name goes out under the key "name".
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("name",              experimentName),
                new KeyValuePair<string, object>("variant",           variant),
                new KeyValuePair<string, object>("connection_status", wasOnline ? "online" : "offline"),
			};
        }

        public static readonly bool isAllowedInRelease = true;
    }
}
