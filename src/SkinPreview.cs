/*
 * Renders a live outfit preview into a UI image. Each CreateIcon call removes the previous
 * preview, looks up the outfit from helmet, body and tyre ids, and builds a slot object at the
 * given x offset that holds a camera from the prefab and the outfit model. The camera's render
 * texture becomes the RawImage texture, so previews placed at different offsets do not see each
 * other's models.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class SkinPreview : MonoBehaviour
{
    private string _outfitIdHelmet;
    private string _outfitIdBody;
    private string _outfitIdTyres;
    private GameObject _previewGO;
    private GameObject _skinGO;
    private bool _isPlayer1;
    private CarID _character;
    private SportsCustomOutfit _loadedOutfit;

    [SerializeField]
    private GameObject _skinPartSlotCameraPrefab;
    [SerializeField]
    private RawImage _previewImage;

    public void CreateIcon(CarID character, bool isPlayer1, string outfitIdHelmet, string outfitIdBody, string outfitIdTyres, int xPos = -1000)
    {
        // Repeated calls destroy the previous slot and model first, so each window keeps only one
        // preview.
        if (_previewGO != null) Destroy(_previewGO);
        if (_skinGO != null) Destroy(_skinGO);

        _outfitIdHelmet = outfitIdHelmet;
        _outfitIdBody = outfitIdBody;
        _outfitIdTyres = outfitIdTyres;
        _character = character;
        _isPlayer1 = isPlayer1;
        _loadedOutfit = SkinManager.Instance.GetCustomOufit(character, _outfitIdHelmet, _outfitIdBody, _outfitIdTyres);

        _previewGOPosition = new Vector3(xPos, 0, 0);
        _previewGO = new GameObject("Preview Slot");
        _previewGO.transform.position = _previewGOPosition;

        // The camera sits at z -10 in front of the slot, looking toward the model.
        GameObject cameraGO = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(_previewGOPosition.x, _previewGOPosition.y, -10), Quaternion.identity, _previewGO.transform);
        SkinpartSlotCamera cam = cameraGO.GetComponent<SkinpartSlotCamera>();
        cam.Initialise();

        _skinGO = GetPreviewGameObject();
        _skinGO.transform.position = _previewGOPosition;
        _skinGO.transform.SetParent(_previewGO.transform);
        // Moves the model 10 units down from the slot origin.
        _skinGO.transform.Translate(0, -10, 0);

        _previewImage.texture = cam.RenderTexture;
    }

    private GameObject GetPreviewGameObject()
    {
        GameObject returnValue = null;
        returnValue = GameManager.Instance.GetThumbnail((int)_character, _isPlayer1, -1, null,false,_loadedOutfit);
        returnValue.transform.position = _previewGOPosition;
        returnValue.transform.SetParent(_previewGO.transform);

        return returnValue;
    }
}
