using UnityEngine;

/// <summary>
/// Has no behaviour. CamControl only switches it on and off.
/// </summary>
public class CameraSmoothFollow : MonoBehaviour {

}
