/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using BrakeToWinModel;

public class MELREMEXMultiplayerMananger : MonoBehaviour {
}
