/*
 * Turns this object every frame to face a target; objects tagged Death face the main camera
 * instead.
 */
using UnityEngine;
using BrakeToWinModel;

public class CameraFollow : MonoBehaviour {

    public Transform objToFollow;

    void Start() {

        if (gameObject.transform.tag == "Death")
            objToFollow = Camera.main.transform;
    }

    // Update is called once per frame
    void Update() {

        transform.LookAt(objToFollow);
    }
}
