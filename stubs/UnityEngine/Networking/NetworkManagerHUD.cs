// Stand-in for UnityEngine.Networking.NetworkManagerHUD (UNET, Unity engine), not the real thing: the debug panel
// for starting a host or client. No GUI is drawn here; it keeps whether it should show.
namespace UnityEngine.Networking
{
	public class NetworkManagerHUD : MonoBehaviour
	{
		public bool showGUI = true;
	}
}
