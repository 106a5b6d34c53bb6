using UnityEngine;

/// <summary>
/// Cactus whose pieces stay kinematic until the player touches it. A reset puts the pieces back
/// where they started.
/// </summary>
public class CactusRagBehaviour : MonoBehaviour {

    private Vector3[]           childPositions;
    private Quaternion[]        childRotations;
    private Rigidbody[]         childRigidbodies;


    void OnEnable() {

        EventManagerGameGUI.onResetCactus   += OnResetCactus;
    }



    void OnDisable() {

        EventManagerGameGUI.onResetCactus   -= OnResetCactus;
    }

    
//put all the children into an array to make it easier to change the ragdoll on/off

//also take the initial position in case the player collides with the cactus, it uses rigidbody physics to move out of the way
//when the player resets this, the cactus needs to be positioned back as designed

    void Start() {

        // Poses are indexed by direct child, so the child order must not change between Start and
        // a reset.
        childPositions      = new Vector3[transform.childCount];
        childRotations      = new Quaternion[transform.childCount];

        // Rigidbodies are collected from every level below, plus this object's own Rigidbody if it
        // has one.
        childRigidbodies    = GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < transform.childCount; ++i) {
            childPositions[i]   = transform.GetChild(i).transform.position;
            childRotations[i]   = transform.GetChild(i).transform.rotation;
        }
    }



    // when the player hits turn off the kinematic so the physics takes over and plays expoding noise
    // Once the cactus has exploded disable the whole gameObject
    void OnTriggerEnter(Collider other) {

        if (other.tag == "Player") {

            foreach (Rigidbody rig in childRigidbodies) {
                rig.isKinematic = false;
            }
            audio.Play();
            // Each trigger entry schedules its own DisableCactus call. Once the object is
            // inactive, OnDisable unsubscribes it, so resets no longer reach it.
            Invoke("DisableCactus", 10.0f);
        }
    }



    void OnResetCactus() {
        ResetCactus();
    }
    


    // make them all kinematic again and then set them back to their initial positions
    public void ResetCactus() {

        CancelInvoke("DisableCactus");

        foreach (Rigidbody rig in childRigidbodies) {
            // Pieces are made kinematic before being moved, so physics does not keep pushing them
            // after they are placed back.
            rig.isKinematic = true;
        }

        for (int i = 0; i < transform.childCount; ++i) {
            transform.GetChild(i).transform.position   = childPositions[i];        
            transform.GetChild(i).transform.rotation    = childRotations[i];        
        }
    }



    private void DisableCactus() {
        gameObject.SetActive(false);
    }
}
