// Stand-in for the traffic system asset's path navigation: a behaviour the cars switch on and off.
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
}
