using UnityEngine;
using BrakeToWinModel;

public class BoostEffectParticle : MonoBehaviour {

    private ParticleSystem      m_boostParticle;
    private bool                m_oldBoostValue;
    

    void OnEnable() {

        // Fetched again on every enable. Stop and Clear make sure no particles carry over from an
        // earlier run.
        m_boostParticle     = GetComponent<ParticleSystem>();
        m_boostParticle.Stop();
        m_boostParticle.Clear();
        EventManagerJavaScript.onBoost += OnBoost;
    }



    void OnDisable() {

        EventManagerJavaScript.onBoost -= OnBoost;
    }



    // start the boost particle effect much the same as the boost texture.  no need to continually update sresolution for this prototype
    void OnBoost(bool boostValue) {

        // Only a change of boost state does anything.
        if (m_oldBoostValue == boostValue)
            return;

        if (boostValue) {
            if (!m_boostParticle.isPlaying)
                m_boostParticle.Play();
        }
        else {
            if (m_boostParticle.isPlaying) {
                m_boostParticle.Stop();
                // Clear removes live particles, so the effect vanishes at once instead of fading
                // out.
                m_boostParticle.Clear();
            }
        }

        m_oldBoostValue = boostValue;
    }
}
