/*
 * Defines one bobblehead message as an editor asset. It holds a message type, title and
 * description text with optional replacement string arrays, a parameter type with two string data
 * slots, an image and a show limit. Every value is serialized privately and read through matching
 * get-only properties, so the asset cannot be changed at runtime through this type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BobbleheadMessage", menuName = "SportsObjects/BobbleheadMessage")]
public class BobbleheadMessage : ScriptableObject
{
    [SerializeField] private NewBobbleheadManager.BobbleheadMessageType messageType = NewBobbleheadManager.BobbleheadMessageType.Conversation;
    /// <summary>
    /// This field hides the inherited name member. Name returns this serialized string, not the
    /// asset's object name.
    /// </summary>
    [SerializeField] private string name = "Name Identifier";
    [SerializeField] private string title = "Hello";
    [SerializeField] private int id = 0;
    [SerializeField] private string[] titleReplacements = null;
    [SerializeField] private string description;
    [SerializeField] private string[] descriptionReplacements = null;
    [SerializeField] private BobbleheadParameterType parameterType = BobbleheadParameterType.None;
    /// <summary>
    /// Both data slots start empty; what they hold depends on parameterType.
    /// </summary>
    [SerializeField] private string parameterData1 = string.Empty;
    [SerializeField] private string parameterData2 = string.Empty;
    [SerializeField] private Sprite image = null;
    [SerializeField, Header("Show this many times, 0 = no limit")] private int showNTimes;

    public string Name { get { return this.name; } }
    public NewBobbleheadManager.BobbleheadMessageType MessageType { get { return this.messageType; } }
    public string Title { get { return this.title; } }
    public int Id { get { return this.id; } }
    public string[] TitleReplacements { get { return this.titleReplacements; } }
    public string Description { get { return this.description; } }
    public string[] DescriptionReplacements { get { return this.descriptionReplacements; } }
    public BobbleheadParameterType ParameterType { get { return this.parameterType; } }
    public string ParameterData1 { get { return this.parameterData1; } }
    public string ParameterData2 { get { return this.parameterData2; } }
    public Sprite Image { get { return this.image; } }
    public int ShowNTimes { get { return this.showNTimes; } }
}
