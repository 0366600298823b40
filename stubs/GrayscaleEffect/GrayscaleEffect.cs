// Stand-in for the grayscale image effect on the main camera: switched on and off, draws nothing.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
