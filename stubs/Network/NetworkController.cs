// Stand-in for the game's network session: records that the session started; no network is used.
using UnityEngine;

public class NetworkController : MonoBehaviour
{
	public bool serverStarted;

	public void StartServer()
	{
		serverStarted = true;
		Debug.Log("NetworkController: session started (stand-in, no network)");
	}
}
