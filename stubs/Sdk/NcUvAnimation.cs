// Stands in for FXMaker's NcUvAnimation (a scrolling-texture effect): inert, nothing is drawn.
using UnityEngine;

public class NcUvAnimation : MonoBehaviour
{
}
