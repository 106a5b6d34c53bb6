using UnityEngine;
using System.Collections;
using BrakeToWinModel;

/// <summary>
/// Shows an animated flame on the car while boost is held. The flame is a separate object parented
/// to this one, so it moves with the car.
/// </summary>
public class BoostEffect : MonoBehaviour {

	private GameObject                  m_boost;            // the actual boost object
	private MeshRenderer                m_boostRenderer;    // boost objects mesh renderer
	public float                        m_animationSpeed    = 0.01f;
    public int                          numberOfFramesForInitialAnimation = 8;
    private bool                        m_oldBoostValue;
	
    // the prefab we are using to make the boost object
    public GameObject                   boostPrefab;

    // the array of textures we are animating
    public Texture[]                    texture;



    // Create an actual boost object from the prefab
    void Start () {

		m_boost                           = Instantiate(boostPrefab, transform.position, transform.rotation) as GameObject;
        m_boost.transform.parent          = transform;
        m_boost.transform.position        = transform.position;

        m_boostRenderer                   = m_boost.GetComponent<MeshRenderer>();
        m_boostRenderer.enabled           = false;
	}


    // this is just so if we reset the level the boost is positioned in the parent
    private void ResetBoost() {

        // OnEnable runs before Start, so the flame may not exist yet on the first enable.
        if (m_boost == null)
            return;
        // The flame is detached, lined up with the car, then reattached, so it keeps the car's
        // pose as a child.
        m_boost.transform.parent = null;
        m_boost.transform.position = transform.position;
        m_boost.transform.rotation = transform.rotation;
        m_boost.transform.parent = transform;
        m_boost.transform.position = transform.position;
    }



    // animate the boost but skip the first few frames eachtime so we get a continuous animation
    private IEnumerator AnimateBoost() {

        int i       = 0;
        // The first numberOfFramesForInitialAnimation textures play once per boost. texture must
        // hold more entries than that, or the loop below indexes past the end.
        while (i < numberOfFramesForInitialAnimation) {
            m_boost.renderer.material.SetTexture("_MainTex", texture[i]);
            yield return new WaitForSeconds(m_animationSpeed);
            ++i;
        }

        while (true) {
            m_boost.renderer.material.SetTexture("_MainTex", texture[i]);
            ++i;
            yield return new WaitForSeconds(m_animationSpeed);
            // Wraps to the first frame after the intro, not to 0. For example, with 8 intro frames
            // and 12 textures, frames 8 to 11 repeat.
            if (i == texture.Length) {
                i = numberOfFramesForInitialAnimation;
            }
            yield return null;
        }
    }
	

#region Event Handlers

    void OnEnable () {

        EventManagerJavaScript.onBoost += OnBoost;
        ResetBoost();
    }



    void OnDisable () {

        EventManagerJavaScript.onBoost -= OnBoost;
    }



    void OnDestroy() {

        Destroy(m_boost);
    }



    // when nitro is pressed make the boost visible and start animating, otherwise stop animating and make it invisible
    void OnBoost(bool boostValue) {

        // Only a change of boost state does anything. Repeated events are ignored.
        if (m_oldBoostValue == boostValue)
            return;

        if (boostValue) {
			if (!m_boostRenderer.enabled) {

                m_boostRenderer.enabled = true;
			    // Started by name so that StopCoroutine with the same name can stop it. Each new
			    // boost starts from the intro again.
			    StartCoroutine("AnimateBoost");
            }
		}
		else if (m_boostRenderer.enabled) {

            m_boostRenderer.enabled = false;
			StopCoroutine("AnimateBoost");
		}

        m_oldBoostValue = boostValue;
    }
	
#endregion
}
