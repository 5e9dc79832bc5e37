/*
 * Names of the saved ints that code can read through GameManager.GetInt/SetInt (kept in
 * PlayerData.IntVariables under the member's name). No int is read by name yet.
 */
namespace DatabaseVariables
{
	public enum VariableInt
	{
	}
}
