// Stand-in for the game's network session: counts the session's starts; no network is used.
using UnityEngine;

public class NetworkController : MonoBehaviour
{
	public int starts;

	public void StartServer()
	{
		starts++;
		Debug.Log("NetworkController: session started (stand-in, no network)");
	}
}
