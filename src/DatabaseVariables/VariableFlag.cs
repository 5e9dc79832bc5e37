/*
 * Names of the saved flags that code reads through GameManager.GetFlag/SetFlag (kept in
 * PlayerData.FlagVariables under the member's name). SuperSoccerOnly is set for players of the
 * A/B test group that only gets the Super Soccer menu.
 */
namespace DatabaseVariables
{
	public enum VariableFlag
	{
		SuperSoccerOnly
	}
}
