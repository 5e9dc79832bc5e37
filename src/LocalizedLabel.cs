/*
 * Fills a Text from the localization manager by key and picks one of four fonts. The text can be
 * formatted with an argument list and wrapped in literal tag strings. The label rewrites itself
 * through SetKey and whenever LocalizationManager.LanguageChanged fires while it is enabled.
 * LocalizedText is a Text subclass that switches to the current font family once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
    public string localizationKey;
    public bool UseFreshmanFont = false;
    public bool UseAlternativeFont = false;
    public bool ForceNormalFont = false;

    private LocalizationManager _lman;

    public string[] localizationReplaceStrings;
    private Text _text;

    public string[] tagsFront;
    public string[] tagsEnd;

	void Start ()
    {
        _lman = SingletonBase<LocalizationManager>.Instance;
        _text = GetComponent<Text>();
        SetText();
	}

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled or destroyed label
        // never gets language changes.
        LocalizationManager.LanguageChanged += SetText;
    }

    void OnDisable()
    {
        LocalizationManager.LanguageChanged -= SetText;
    }
    
    public void SetKey(string key)
    {
        localizationKey = key;
        // Clearing the arguments means a key that was set earlier with arguments is no longer
        // formatted.
        localizationReplaceStrings = null;
        SetText();
    }

    public void SetKey(string key, string[] localizationReplaceStrings)
    {
        localizationKey = key;
        this.localizationReplaceStrings = localizationReplaceStrings;
        SetText();
    }

    private void SetText()
    {
        // OnEnable runs before Start, so a SetKey call or language change before Start is skipped;
        // Start writes the text anyway.
        if (_lman == null)
            return;

        // Checked in order: UseFreshmanFont wins, and the current font family is used only when
        // all three flags are off.
        if (UseFreshmanFont)
        {
            _text.font = _lman.GetFreshmanFont();
        }
        else if (UseAlternativeFont)
        {
            _text.font = _lman.GetFallBackFont();
        }
        else if (ForceNormalFont)
        {
            _text.font = _lman.GetNormalFont();
        }
        else
        {
            _text.font = _lman.GetCurrentFontFamily();
        }

        // if it has args, format it
        if (localizationReplaceStrings != null && localizationReplaceStrings.Length > 0)
        {
            _text.text = _lman.GetFormattedString(localizationKey, localizationReplaceStrings);
        }
        else
        {
            _text.text = _lman.GetString(localizationKey);
        }

        // Each front tag is prepended in turn, so {"<b>","<i>"} gives "<i><b>text"; end tags are
        // appended in array order.
        if (tagsFront != null && tagsFront.Length > 0)
        {
            foreach (string tag in tagsFront)
            {
                _text.text = tag + _text.text;
            }
        }

        if (tagsEnd != null && tagsEnd.Length > 0)
        {
            foreach (string tag in tagsEnd)
            {
                _text.text = _text.text + tag;
            }
        }
    }
}
/// <summary>
/// Picks up the current font family only at Start and does not follow later language changes.
/// </summary>
public class LocalizedText : Text
{
    protected override void Start()
    {
        base.Start();
        font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
    }
}
