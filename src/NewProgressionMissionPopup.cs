/*
 * Fills a mission popup from a single Initialize call. The background Image is tinted, three Text
 * objects get the title, description and cost, and the header Image gets a sprite. Each GameObject
 * field must carry the component its setup step reads (Image or Text). Otherwise GetComponent
 * returns null and the assignment throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewProgressionMissionPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject Background;
    [SerializeField]
    private GameObject Title;
    [SerializeField]
    private GameObject Description;
    [SerializeField]
    private GameObject Requirements;
    [SerializeField]
    private Image Header;
    [SerializeField]
    private GameObject Cost;

    /// <summary>
    /// Runs the setup steps one after another. If one step throws on a missing component, the steps
    /// after it never run.
    /// </summary>
    public void Initialize(
        Color col,      
        Sprite background = null,
        string title = "",
        string description = "",
        List<SportsNodeRequirement> requirements = null,
        Sprite header = null,
        int nodeCost = 2,
        int missionID = -1)
    {
        SetupBackground(col);
        SetupTexts(title, description, nodeCost);
        SetupRequirements(requirements);
        // With the default null header, the header Image's sprite is cleared rather than left as
        // it was.
        SetupHeader(header);
    }

    private void SetupBackground(Color col)
    {
        Background.GetComponent<Image>().color = col;
    }

    private void SetupTexts(string title = "", string description = "", int nodeCost = 2)
    {
        Title.GetComponent<Text>().text = title;
        Description.GetComponent<Text>().text = description;
        // The cost is shown as a plain integer, so the default 2 displays as "2".
        Cost.GetComponent<Text>().text = nodeCost.ToString();
    }

    private void SetupRequirements(List<SportsNodeRequirement> requirements = null)
    {
    }

    private void SetupHeader(Sprite header)
    {
        Header.sprite = header;
    }
}
