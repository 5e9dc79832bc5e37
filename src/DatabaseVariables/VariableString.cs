/*
 * Names of the saved strings that code reads through GameManager.GetString/SetString (kept in
 * PlayerData.StringVariables under the member's name): the league's current AI opponent's name
 * and skin.
 */
namespace DatabaseVariables
{
	public enum VariableString
	{
		OpponentName,
		OpponentSkin
	}
}
