// Stand-in for UnityEngine.UI.Selectable and SpriteState (Unity UI), not the real thing: keep the interactable flag, target graphic and sprite swap set on them; there is no pointer input or transition.
namespace UnityEngine.UI
{
	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } }

		// As in Unity, a selectable without a target graphic takes the Graphic on its own object.
		protected virtual void Awake()
		{
			if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
		}

		// No CanvasGroup here blocks interaction, so this is the interactable flag.
		public virtual bool IsInteractable() { return interactable; }
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}
}
