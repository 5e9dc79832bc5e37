/*
 * The body of the skin customisation dialog. Initialize takes a working copy of the character's
 * saved outfit and shows the skin sets of the first skin group as thumbnail buttons; the group tabs
 * switch the group. Clicking the thumbnail of an unlocked set puts it on: SkinManager.UpdateOutfit
 * changes the working copy and the saved outfit, and the preview is rebuilt. Locked sets show but
 * cannot be clicked. Release removes the thumbnails again. The tabs (the "skin part toggles") can
 * be hidden and shown, with their in and out animations when asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomSkinMenuController : MonoBehaviour
{
	[Serializable]
	public class SkinPartToggle
	{
		public SkinGroups Group;
		public Button Button;
	}

	[SerializeField] private List<SkinPartToggle> _skinPartToggles = new List<SkinPartToggle>();
	[SerializeField] private Transform _thumbnailContainer;
	[SerializeField] private Button _thumbnailTemplate;
	[SerializeField] private SkinPreview _preview;

	private CarID _character;
	private bool _isPlayer1;
	private SportsCustomOutfit _outfit;
	private List<GameObject> _thumbnailSlots = new List<GameObject>();
	private List<GameObject> _thumbnailObjects = new List<GameObject>();

	public void Initialize(CarID character, bool isPlayer1)
	{
		Release();

		_character = character;
		_isPlayer1 = isPlayer1;
		_outfit = SingletonBase<SkinManager>.Instance.GetCustomOufit(character, isPlayer1);

		foreach (SkinPartToggle toggle in _skinPartToggles)
		{
			SkinGroups group = toggle.Group;
			if (toggle.Button != null)
			{
				toggle.Button.onClick.AddListener(() => SelectGroup(group));
			}
		}

		SelectGroup(_skinPartToggles.Count > 0 ? _skinPartToggles[0].Group : SkinGroups.Car);
		UpdatePreview();
	}

	/// <summary>
	/// Removes the thumbnails and the tab listeners set up by Initialize.
	/// </summary>
	public void Release()
	{
		foreach (SkinPartToggle toggle in _skinPartToggles)
		{
			if (toggle.Button != null)
			{
				toggle.Button.onClick.RemoveAllListeners();
			}
		}
		ClearThumbnails();
	}

	private void SelectGroup(SkinGroups group)
	{
		ClearThumbnails();

		foreach (SkinPartToggle toggle in _skinPartToggles)
		{
			if (toggle.Button != null)
			{
				// The open tab is the one that cannot be clicked.
				toggle.Button.interactable = toggle.Group != group;
			}
		}

		List<SkinManager.SkinThumbnail> thumbnails = SingletonBase<SkinManager>.Instance.GetThumbnails(_character, group, _isPlayer1);
		foreach (SkinManager.SkinThumbnail thumbnail in thumbnails)
		{
			CreateThumbnailSlot(thumbnail);
		}
	}

	private void CreateThumbnailSlot(SkinManager.SkinThumbnail thumbnail)
	{
		if (_thumbnailTemplate == null)
		{
			if (thumbnail.ThumbGameObjectInstance != null)
			{
				_thumbnailObjects.Add(thumbnail.ThumbGameObjectInstance);
			}
			return;
		}

		GameObject slot = Instantiate(_thumbnailTemplate.gameObject, _thumbnailContainer);
		slot.name = thumbnail.Id;
		slot.SetActive(true);
		_thumbnailSlots.Add(slot);

		if (thumbnail.ThumbGameObjectInstance != null)
		{
			thumbnail.ThumbGameObjectInstance.transform.SetParent(slot.transform, false);
			_thumbnailObjects.Add(thumbnail.ThumbGameObjectInstance);
		}

		Button button = slot.GetComponent<Button>();
		button.interactable = SingletonBase<SkinManager>.Instance.HasSkinPart(thumbnail.Id, thumbnail.skinGroup);
		button.onClick.AddListener(() => SelectSkin(thumbnail));
	}

	private void SelectSkin(SkinManager.SkinThumbnail thumbnail)
	{
		SkinManager skinManager = SingletonBase<SkinManager>.Instance;
		if (!skinManager.HasSkinPart(thumbnail.Id, thumbnail.skinGroup))
		{
			return;
		}
		if (skinManager.CharacterIsWearingSkin(thumbnail.Id, thumbnail.skinGroup, _character, _isPlayer1))
		{
			return;
		}

		skinManager.UpdateOutfit(_outfit, thumbnail.skinGroup, thumbnail.Id, _isPlayer1);
		UpdatePreview();
	}

	private void UpdatePreview()
	{
		if (_preview == null || _outfit == null || _outfit.SkinsetGroupToSkinsetID == null)
		{
			return;
		}

		_preview.CreateIcon(_character, _isPlayer1,
			_outfit.SkinsetGroupToSkinsetID[SkinGroups.Helmet],
			_outfit.SkinsetGroupToSkinsetID[SkinGroups.Car],
			_outfit.SkinsetGroupToSkinsetID[SkinGroups.Effects]);
	}

	private void ClearThumbnails()
	{
		foreach (GameObject thumbnail in _thumbnailObjects)
		{
			if (thumbnail != null)
			{
				Destroy(thumbnail);
			}
		}
		foreach (GameObject slot in _thumbnailSlots)
		{
			if (slot != null)
			{
				Destroy(slot);
			}
		}
		_thumbnailObjects.Clear();
		_thumbnailSlots.Clear();
	}

	public void HideSkinPartToggles(bool animate, float delay, Action onStart, Action onStep, Action onComplete)
	{
		StartCoroutine(SetTogglesVisible(false, animate, delay, onStart, onStep, onComplete));
	}

	public void ShowSkinPartToggles(bool animate, float delay, Action onStart, Action onStep, Action onComplete)
	{
		StartCoroutine(SetTogglesVisible(true, animate, delay, onStart, onStep, onComplete));
	}

	/// <summary>
	/// Without animation the tabs switch at once. With it, each tab that has an AnimatedElement
	/// plays its in animation after being switched on, or its out animation before being switched
	/// off; tabs without one just switch.
	/// </summary>
	private IEnumerator SetTogglesVisible(bool visible, bool animate, float delay, Action onStart, Action onStep, Action onComplete)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (onStart != null)
		{
			onStart();
		}

		foreach (SkinPartToggle toggle in _skinPartToggles)
		{
			if (toggle.Button == null)
			{
				continue;
			}

			GameObject toggleGO = toggle.Button.gameObject;
			AnimatedElement element = animate ? toggleGO.GetComponent<AnimatedElement>() : null;

			if (visible)
			{
				toggleGO.SetActive(true);
				if (element != null)
				{
					yield return StartCoroutine(element.GetInAnimation(0f, null, onStep, null));
				}
			}
			else
			{
				if (element != null && toggleGO.activeInHierarchy)
				{
					yield return StartCoroutine(element.GetOutAnimation(0f, null, onStep, null));
				}
				toggleGO.SetActive(false);
			}
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}
}
