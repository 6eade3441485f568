// Stand-in for BlurBehind (camera blur effect): only switched on and off; nothing is rendered.
using UnityEngine;

public class BlurBehind : MonoBehaviour
{
}
