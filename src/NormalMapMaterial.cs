/*
 * Optionally swaps a sprite to a bump-mapped material and to a light variant on start, when
 * enabled and when the device supports normal maps. Both steps derive asset names from the current
 * sprite's name.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class NormalMapMaterial : MonoBehaviour {

    public bool loadLightSprites;
    public bool enableNormalMaps = false;

    private Material createdMaterial;

    // Use this for initialization
    void Start()
    {
        if (enableNormalMaps && SingletonBase<GameManager>.Instance.DeviceCanHandleNormalMaps())
        {
            LoadNormalMaps();

            // Runs even when no normal map was found, since LoadNormalMaps only returns early.
            if (loadLightSprites)
            {
                LoadLightSprites();
            }
        }
    }

    private void LoadNormalMaps()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        string startSpriteName = sr.sprite.name;
        // Lookup order for a sprite named car_red_light: NormalMaps/car_red_normal, then
        // NormalMaps/car_redNormal, then, with colour tags removed, NormalMaps/car_normal.
        startSpriteName = startSpriteName.Replace("_light", string.Empty);

        Texture t = Resources.Load<Texture>("NormalMaps/" + startSpriteName + "_normal");

        if (t == null)
        {
            t = Resources.Load<Texture>("NormalMaps/" + startSpriteName + "Normal");
        }

        if (t == null)
        {
            startSpriteName = startSpriteName.Replace("_red", string.Empty);
            startSpriteName = startSpriteName.Replace("_blue", string.Empty);
            t = Resources.Load<Texture>("NormalMaps/" + startSpriteName + "_normal");
        }

        if (t == null)
        {
            // The warning shows the name after the colour tags were stripped.
            Debug.LogWarning("Couldn't find normal map for " + startSpriteName);
            return;
        }

        // A new material is made for each renderer, so each object holds its own copy rather than
        // sharing one.
        Material m = new Material(Shader.Find("Custom/Custom-DoubleFaced-Alpha-Bumped"));
        m.SetTexture("_BumpMap", t);

        sr.material = m;
        createdMaterial = m;
    }

    void OnDestroy()
    {
        if (createdMaterial != null)
        {
            Destroy(createdMaterial);
        }
    }

    private void LoadLightSprites()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        string startSpriteName = sr.sprite.name;
        // For a sprite named car_red this tries car_red_light, then car_red itself, then
        // car_light; the first one found replaces the sprite.
        Sprite newLightSprite = SingletonBase<AssetManager>.Instance.GetSprite(startSpriteName + "_light", false);

        if (newLightSprite == null)
        {
            newLightSprite = SingletonBase<AssetManager>.Instance.GetSprite(startSpriteName, false);
        }

        if (newLightSprite == null)
        {
            startSpriteName = startSpriteName.Replace("_red", string.Empty);
            startSpriteName = startSpriteName.Replace("_blue", string.Empty);
            newLightSprite = SingletonBase<AssetManager>.Instance.GetSprite(startSpriteName + "_light", false);
        }

        if (newLightSprite == null)
        {
            Debug.LogWarning("Couldn't find light version of the sprite for: " + startSpriteName);
            return;
        }

        sr.sprite = newLightSprite;
    }
}
