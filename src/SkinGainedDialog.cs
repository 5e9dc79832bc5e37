/*
 * Previews an unlocked skin by building a separate world-space scene for each dialog. Each preview
 * holds a camera made from the prefab and a skin model from GameManager.GetThumbnail, and the
 * camera's render texture is shown in a RawImage. Static counters shared by all instances place
 * each preview at its own far x offset, so previews open at the same time don't overlap. OnDestroy
 * removes the preview objects and resets the offsets once no dialogs remain. ShowRoutine hides the
 * image and the close button, plays the animations, and re-enables the close button once all
 * element animations are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The generic pop up that tells us what we have unlocked.
/// </summary>
public class SkinGainedDialog : Dialog<SkinGainedDialog>
{
	[Header("components")]
	[SerializeField] SkinpartSlotCamera		_skinPartSlotCameraPrefab;
	[SerializeField] RawImage				_previewImage;
	[SerializeField] Text					_title;
	[SerializeField] Button					_closeButton;
	GameObject 								_previewGO;
	GameObject								_skinGO;

	/// <summary>
	/// Number of live dialogs. It rises in Show and falls in OnDestroy.
	/// </summary>
	static int itemCount = 0;
	/// <summary>
	/// Only grows while any dialog is alive and sets the offset slot. It resets to 0 only when
	/// itemCount reaches 0.
	/// </summary>
	static int activeItemCount = 0;

	//Open the popup
	public void Show(string skin, int character)
	{
		itemCount += 1;
		activeItemCount += 1;

		// For example, a second dialog opened while the first still exists gets x = -20000.
		int moveX = -10000 * activeItemCount;
		List<SkinGroups> hidden = new List<SkinGroups>();
		SingletonBase<DialogManager>.Instance.QueueDialog(this);

		_previewGO = new GameObject("Preview Slot");
		// Keeps the preview alive across scene loads. OnDestroy of this dialog is what removes it.
		GameObject.DontDestroyOnLoad(_previewGO);
		_previewGO.transform.position = new Vector3(moveX, 0f, 0f);

		// The camera sits 10 units behind the preview origin, at z = -10, facing the model.
		GameObject previewCamera = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(moveX, 0f, -10f), Quaternion.identity, _previewGO.transform);
		SkinpartSlotCamera previewCameraScript = previewCamera.GetComponent<SkinpartSlotCamera>();
		previewCameraScript.Initialise();

		// This overload leaves the title unchanged and hides no skin groups.
		_skinGO = SingletonBase<GameManager>.Instance.GetThumbnail(character, true, -1, hidden, true, null, skin, true, "UI");
		_skinGO.transform.position = new Vector3(moveX, 0f, 0f);
		_skinGO.transform.SetParent(_previewGO.transform, true);
		// Translate uses local space here, so the model moves 10 units down relative to its own
		// axes.
		_skinGO.transform.Translate(0f, -10f, 0f);

		_previewImage.texture = previewCameraScript.RenderTexture;
	}

	/// <summary>
	/// arr holds three parts: arr[0] is the character index as an integer string, arr[1] is the
	/// skin, and arr[2] is the name of a SkinGroups value. int.Parse and Enum.Parse throw if these
	/// don't match.
	/// </summary>
	public void Show(string[] arr)
	{
		itemCount += 1;
		activeItemCount += 1;

		int moveX = -10000 * activeItemCount;

		List<SkinGroups> hidden = new List<SkinGroups>();
		SkinGroups excludedSkinGroups = (SkinGroups)System.Enum.Parse(typeof(SkinGroups), arr[2]);
		// Hides every group except the named one, so only the unlocked part is rendered. The title
		// is set only for Car, Effects and Helmet. Any other group keeps the current title.
		foreach (SkinGroups tempSkinGroup in System.Enum.GetValues(typeof(SkinGroups)))
		{
			if (tempSkinGroup != excludedSkinGroups)
			{
				hidden.Add(tempSkinGroup);
			}
			else
			{
				if (tempSkinGroup == SkinGroups.Car)
				{
					_title.text = SingletonBase<LocalizationManager>.Instance.GetString("car_skin_unlocked");
				}
				else if (tempSkinGroup == SkinGroups.Effects)
				{
					_title.text = SingletonBase<LocalizationManager>.Instance.GetString("wheel_skin_unlocked");
				}
				else if (tempSkinGroup == SkinGroups.Helmet)
				{
					_title.text = SingletonBase<LocalizationManager>.Instance.GetString("helmet_skin_unlocked");
				}
			}
		}

		SingletonBase<DialogManager>.Instance.QueueDialog(this);
		_previewGO = new GameObject("Preview Slot");
		GameObject.DontDestroyOnLoad(_previewGO);
		_previewGO.transform.position = new Vector3(moveX, 0f, 0f);

		GameObject previewCamera = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(moveX, 0f, -10f), Quaternion.identity, _previewGO.transform);
		SkinpartSlotCamera previewCameraScript = previewCamera.GetComponent<SkinpartSlotCamera>();
		previewCameraScript.Initialise();

		_skinGO = SingletonBase<GameManager>.Instance.GetThumbnail(int.Parse(arr[0]), true, -1, hidden, true, null, arr[1], false, "UI");
		_skinGO.transform.position = new Vector3(moveX, 0f, 0f);
		_skinGO.transform.SetParent(_previewGO.transform, true);
		_skinGO.transform.Translate(0f, -10f, 0f);

		_previewImage.texture = previewCameraScript.RenderTexture;
	}

	void OnDestroy()
	{
		// Frees the preview camera and model, which are not children of the dialog and would
		// otherwise survive scene loads.
		if (_previewGO != null)
		{
			Destroy(_previewGO.gameObject);
		}

		itemCount -= 1;

		// With no dialogs left, offsets start again at -10000.
		if (itemCount == 0)
		{
			activeItemCount = 0;
		}
	}

	protected override IEnumerator ShowRoutine()
	{
		if (!gameObject.activeInHierarchy)
			gameObject.SetActive(true);
		
		_previewImage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		_closeButton.interactable = false;

		if (_inAnimation != null)
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));

		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		int completedAnimations = 0;
		// Started in parallel with delays of i * 0.05. The close button becomes interactable only
		// after the last completion callback.
		for (int i = 0; i < animatedElements.Length; i += 1)
		{
			StartCoroutine(animatedElements[i].GetInAnimation(i * 0.05f, null, null, () =>
			{
				completedAnimations += 1;
				if (completedAnimations >= animatedElements.Length)
					_closeButton.interactable = true;
			}));
		}

	}
}
