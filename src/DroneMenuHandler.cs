/*
 * Runs the flying drone menu. There is one lazily created instance per DroneType, parented to this
 * object, and a set of layouts whose slot positions come from the children of each layout object.
 * EnterMenuItem warps a drone off-screen in its hide direction and flies it into a slot, and
 * HideMenuItem frees the slot and flies the drone back out. Init runs once, from Start or from the
 * first GetDroneObject call, and must precede any layout access.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class DroneMenuHandler : MonoBehaviour {

	/// <summary>
	/// Enum order is the index into _drones and the member count sizes that array, so values must
	/// stay contiguous from zero.
	/// </summary>
	public enum DroneType
	{
		Replay,
		Casino,
		Tutorial,
		RewardNormal,
		RewardBig,
		SpecialOffer,
		LeagueStatus,
		LeagueNextRankReached,
		LeagueChest,
		LeagueStarLost,
		None
	}

	void Start () {
		Init ();
	}

    /// <summary>
    /// Drones multiply their unscaled frame time by this value. At the default 3 set in Init, a
    /// 1-second flight finishes in about a third of a second.
    /// </summary>
    public float MoveSpeedMultiplier
    {
        get;
        set;
    }

    public bool DynamicLayout
    {
        get;
        set;
    }

	public DroneLayout Layout
	{
		get{ return _layout; }
		set{ _layout = value; }
	}

    public GameObject[] layouts;

	public GameObject prefabReplayDrone;
	public GameObject prefabCasinoDrone;
	public GameObject prefabTutorialDrone;
	public GameObject prefabRewardNormalDrone;
	public GameObject prefabRewardBigDrone;
	public GameObject prefabSpecialOfferDrone;
    public GameObject prefabLeagueStatusDrone;
    public GameObject prefabLeagueNextRankReachedDrone;
    public GameObject prefabLeagueChest;
	public GameObject prefabLeagueLostStar;

    GameObject[] _drones;
    DroneLayout _layout;

    public GameObject GetDroneObject(DroneType type)
    {
        if (!init)
        {
            Init();
        }

		// Drones are created on first request and cached, so repeated calls return the same
		// object.
		if (_drones [(int)type] == null)
        {
			_drones[(int)type] = InstantiateDrone(type);
        }

		// Reward drones refresh their coin labels on every request because the amounts depend on
		// the current match score.
		if (type == DroneType.RewardNormal || type == DroneType.RewardBig) {
			_drones [(int)type].GetComponent<DroneReward> ().UpdateCoinTexts ();
		}

		return _drones[(int)type];
    }
    bool init = false;
    List<DroneLayout> _layouts;

    /// <summary>
    /// Init later replaces this 400 x 300 window size with the screen size in pixels.
    /// </summary>
    public DroneMenuHandler()
    {
        _windowSize = new Vector2(400f, 300f);
        _layouts = new List<DroneLayout>();
    }

    void Init()
    {
        if (!init)
        {
            init = true;
            MoveSpeedMultiplier = 3f;
            DynamicLayout = false;
			_drones = new GameObject[Enum.GetNames(typeof(DroneType)).Length];
            int layoutIndex = 0;
            foreach (var l in layouts)
            {
                DroneLayout layout = new DroneLayout();
                layout.positionAmount = l.transform.childCount;
                layout.positions = new Vector2[l.transform.childCount];
                layout.items = new DroneMenuItem[l.transform.childCount];

                int childIndex = 0;
                foreach (Transform child in l.transform)
                {
                    // Slot positions are taken in world space from each child RectTransform, in
                    // child order.
                    layout.positions[childIndex++] = (Vector2)child.GetComponent<RectTransform>().position;
                }
                _layouts.Add(layout);
                layoutIndex++;
            }

            // Layout 0 is the default, so layouts must hold at least one object or this indexing
            // throws.
            SetLayoutIndex(0);
            _windowSize = new Vector2(Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Switching layouts leaves shown drones where they are, because their slots live in the
    /// previous layout's items array.
    /// </summary>
    public void SetLayoutIndex(int index)
    {
        Layout = _layouts[index];
    }

    GameObject InstantiateDrone(DroneType type)
    {
        GameObject drone = null;
        switch (type)
        {
            case DroneType.Replay:
                drone = Instantiate(prefabReplayDrone);
                break;
			case DroneType.Casino:
				drone = Instantiate(prefabCasinoDrone);
				break;
			case DroneType.Tutorial:
				drone = Instantiate (prefabTutorialDrone);
				break;
            case DroneType.RewardNormal:
                drone = Instantiate(prefabRewardNormalDrone);
                break;
            case DroneType.RewardBig:
                drone = Instantiate(prefabRewardBigDrone);
                break;
            case DroneType.SpecialOffer:
                drone = Instantiate(prefabSpecialOfferDrone);
                break;
            case DroneType.LeagueStatus:
                drone = Instantiate(prefabLeagueStatusDrone);
                break;
            case DroneType.LeagueNextRankReached:
                drone = Instantiate(prefabLeagueNextRankReachedDrone);
                break;
            case DroneType.LeagueChest:
                drone = Instantiate(prefabLeagueChest);
                break;
            case DroneType.LeagueStarLost:
                drone = Instantiate(prefabLeagueLostStar);
                break;
            default:
                break;
        }
        // None has no prefab, so a request for it returns null and nothing is cached.
        if (drone == null) return null;

        // SetHandler gives the drone access to the speed multiplier, slot positions and hide
        // offsets.
        drone.transform.parent = transform;
        drone.GetComponent<DroneMenuItem>().SetHandler(this);
        return drone;
    }

    public GameObject EnterMenuItem(DroneType item, int position)
    {
        var drone = GetDroneObject(item);
        EnterMenuItem(drone != null ? drone.GetComponent<DroneMenuItem>() : null, position);
        return drone;
    }

    /// <summary>
    /// The item starts one window width or height from its slot, in its hide direction. A Left
    /// drone for slot (200, 100) on a 1280-wide screen starts at (-1080, 100) and flies to the
    /// slot.
    /// </summary>
    public void EnterMenuItem(DroneMenuItem item , int position)
    {
        // Warp it to the spot
        item.gameObject.transform.position = PositionVector(position) + OffsetVector(item);
        // Recording the item in its slot lets HideMenuItem and HideAllMenuItems find it later.
        Layout.items[position] = item;
        item.MoveToPosition(position);
    }

    public Vector2 OffsetVector(DroneMenuItem item)
    { 
        // A full window offset in the hide direction puts the drone entirely off-screen.
        if (item.hideDirection == DroneMenuItem.Direction.Up){
            return new Vector2(0, _windowSize.y);
        }
        else if (item.hideDirection == DroneMenuItem.Direction.Down)
        {
            return new Vector2(0, -_windowSize.y);
        }
        else if (item.hideDirection == DroneMenuItem.Direction.Left)
        {
            return new Vector2(-_windowSize.x, 0);
        }
        else if (item.hideDirection == DroneMenuItem.Direction.Right)
        {
            return new Vector2(_windowSize.x, 0);
        }
        return new Vector2();
    }

    public void HideMenuItem(DroneMenuItem item)
    {
        // Every slot holding this item is cleared, in case it was entered at several positions.
        for (int i = 0; i < Layout.items.Length; ++i)
        {
            if (Layout.items[i] == item)
            {
                Layout.items[i] = null;
            }
        }
        item.MoveToHide();
    }

    public void HideMenuItem(int position)
    {

    }

    public void HideAllMenuItems()
    {
        for (int i = 0; i < Layout.items.Length; ++i)
        {
            if (Layout.items[i] == null) continue;

            HideMenuItem(Layout.items[i]);
        }
    }

    public Vector2 PositionVector(int position)
    {
        return Layout.positions[position];
    }
}

public partial class DroneLayout
{
    public int positionAmount;
    public DroneMenuItem[] items;
}
