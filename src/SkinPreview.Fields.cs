/*
 * Where the preview object is placed.
 */
using UnityEngine;

public partial class SkinPreview
{
	private Vector3 _previewGOPosition;
}
