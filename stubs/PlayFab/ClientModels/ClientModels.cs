// Stand-in for PlayFab.ClientModels (PlayFab SDK), not the real thing: the requests the game sends and the results
// the stand-in server answers with, with the fields the game sets and reads.
namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		public object FunctionParameter;
	}

	public class ExecuteCloudScriptResult
	{
		public string FunctionName;
		public object FunctionResult;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult
	{
	}
}
