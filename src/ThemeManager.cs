using System.Collections;
using System.Collections.Generic;
using Pribevik.Sports;
using Utils;
using UnityEngine;
using System.IO;

public class ThemeManager : SingletonBase<ThemeManager>, IDDEventObserver
{

    [SerializeField]
    ThemeDataScriptableObject _defaultThemeData;
    [SerializeField]
    List<ThemeDataScriptableObject> _availableThemes;

    [SerializeField]
    string DebugTheme = "default";
    [SerializeField]
    bool UseRemoteSettingsInDebug = true;

    [SerializeField, DDUtils.ReadOnlyInInspector]
    private ThemeDataScriptableObject loadedTheme;
    private Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
    private bool hasInitialized;

    public ThemeDataScriptableObject LoadedTheme
    {
        get
        {
            if (loadedTheme == null)
            {
                LoadTheme("default");
            }
            return loadedTheme;
        }
    }

    public System.Collections.IEnumerator Init()
    {
#if UNITY_EDITOR
        if (UseRemoteSettingsInDebug)
            LoadTheme(SingletonBase<PribevikRemoteSettingsManager>.Instance.GetString("ThemeName", "default"));
        else
            LoadTheme(DebugTheme);
#else
        LoadTheme(SingletonBase<PribevikRemoteSettingsManager>.Instance.GetString("ThemeName", "default"));
#endif
        DDEventManager<DDSportsEventManager>.AddObserver(this, DDUnityEvents.RemoteSettingsUpdated);
        hasInitialized = true;
        yield break;
    }

    public void LoadTheme(string id)
    {
        if (_defaultThemeData.Id.Equals(id))
        {
            loadedTheme = Instantiate(_defaultThemeData);
        }
        else
        {
            ThemeDataScriptableObject theme = LoadThemeFromAssetBundle(id);
            if (theme != null)
            {
                loadedTheme = Instantiate(theme);
            }
            else
            {
                loadedTheme = Instantiate(_defaultThemeData); 
            }
        }
    }

    public Sprite GetSprite(ThemeDataScriptableObject.ThemedSprites themedSprite)
    {
        foreach (ThemedSprite themedSpriteObject in loadedTheme.AllThemedSprites)
        {
            if (themedSpriteObject.SpriteType == themedSprite)
            {
                return themedSpriteObject.Sprite;
            }
        }

        foreach (ThemedSprite spriteObject in _defaultThemeData.AllThemedSprites)
        {
            if (spriteObject.SpriteType == themedSprite)
            {
                return spriteObject.Sprite;
            }
        }

        return null;
    }

    public Sprite GetLevelGraphic(ThemeDataScriptableObject.ThemedLevelGraphics themedGraphic)
    {
        foreach (ThemedLevelGraphic levelGraphicObject in loadedTheme.AllLevelGraphics)
        {
            if (levelGraphicObject.LevelGraphicType == themedGraphic)
            {
                return levelGraphicObject.LevelGraphic;
            }
        }

        foreach (ThemedLevelGraphic levelGraphicObject in _defaultThemeData.AllLevelGraphics)
        {
            if (levelGraphicObject.LevelGraphicType == themedGraphic)
            {
                return levelGraphicObject.LevelGraphic;
            }
        }

        return null;
    }

    public GameObject GetThemedGameObject(ThemeDataScriptableObject.ThemedObjects themedObject)
    {
        foreach (ThemedGameObject themedObjectObject in loadedTheme.AllThemedObjects)
        {
            if (themedObjectObject.ThemedObjectType == themedObject)
            {
                return themedObjectObject.gameObject;
            }
        }

        foreach (ThemedGameObject objectObject in _defaultThemeData.AllThemedObjects)
        {
            if (objectObject.ThemedObjectType == themedObject)
            {
                return objectObject.gameObject;
            }
        }

        return null;
    }

    private ThemeDataScriptableObject LoadThemeFromAssetBundle(string themeName)
    {
        string path = string.Empty;
        path = Path.Combine(Application.streamingAssetsPath, "AndroidAssetBundles/themes/" + themeName);


        AssetBundle bundle = null;
        ThemeDataScriptableObject themedata = null;
        if (_loadedBundles.ContainsKey(path))
        {
            bundle = _loadedBundles[path];
        }
        else
        {
            bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
            {
                _loadedBundles.Add(path, bundle);
            }
        }
        if (bundle != null && bundle.Contains(themeName))
        {
            themedata = bundle.LoadAsset<ThemeDataScriptableObject>(themeName);
        }
        return themedata;
    }

    public Utils.SpecialEventType GetThemeEventType()
    {
        return loadedTheme.ThemeEventType;

    }

    #region IDDEventObserver implementation
    public void EventHappened(DDEvent se)
    {
        if (se.EventName.Equals(DDUnityEvents.RemoteSettingsUpdated.ToString()))
        {
            LoadTheme(SingletonBase<PribevikRemoteSettingsManager>.Instance.GetString("ThemeName", "default"));
        }
    }

    public string ObserverId()
    {
        return "ThemeManager";
    }

    #endregion
}
