using UnityEngine;

/// <summary>
/// While braking, this tints the car's material and shows a light reflection object behind the car.
/// </summary>
public class BrakeLights : MonoBehaviour {

    private Material        m_brakeLightMaterial;           // the material of the car we are modifying
    private Color           m_noBrakeColour;                // the colour of the lights when braking is released

    private GameObject      m_brakeLight;                   // the actual brake object
    private MeshRenderer    m_brakeRenderer;                // brake objects mesh renderer

    private bool            m_oldBrakeValue;                // keep track of the previous braking value
    
    // the colour the reflection on the brake light on the next car
    public Color        brakeLightsColour   = new Color(255, 0, 0, 255);

    // the prefab we are using to make the brake object
    public GameObject   brakePrefab;

    // the amount of reflection we see of the brake light
    public float        sizeOfLightReflection    = 0.5f;
    
    // the amount of space between car we are estimating
    public float        distanceBehindTheCar     = 0.01f;


	
    // Create an actual brake object from the prefab
    void Start () {

        // renderer.material gives this renderer its own material instance, so the tint only
        // changes this car.
        m_brakeLightMaterial                = transform.renderer.material;
        m_noBrakeColour                     = Color.white;

        m_brakeLight                        = Instantiate(brakePrefab, transform.position, transform.rotation) as GameObject;
        m_brakeLight.transform.parent       = transform;

        Vector3 temp                        = transform.position;
        // The offset is along world z, not the car's own facing, so the reflection is only behind
        // the car when it points along z.
        temp.z                              -= distanceBehindTheCar;
        m_brakeLight.transform.position     = temp;

        m_brakeRenderer                     = m_brakeLight.GetComponent<MeshRenderer>();
        m_brakeRenderer.enabled             = false;
    }



    void OnEnable() {

        EventManagerJavaScript.onBrake                  += OnBrake;
        EventManagerJavaScript.onStartExplosion         += OnStartExplosion;
    }



    void OnDisable() {

        EventManagerJavaScript.onBrake                  -= OnBrake;
        EventManagerJavaScript.onStartExplosion         -= OnStartExplosion;
    }



    void OnDestroy() {

        Destroy(m_brakeLight);
    }



    // if we crash turn off the brake light reflection
    void OnStartExplosion() {
        // On a crash the colour goes back to white and the reflection is hidden, whatever the
        // brake state.
        m_brakeLightMaterial.color      = m_noBrakeColour;
        m_brakeRenderer.enabled         = false;

    }



    // Change the car objects material to the brake light colour values and turn STOP symbols on and off
    void OnBrake(bool brakeValue) {

        // Events are subscribed in OnEnable, before Start sets the material, so early calls are
        // skipped. Only a change of brake state does anything.
        if (m_oldBrakeValue == brakeValue || m_brakeLightMaterial == null)
            return;

        if (brakeValue) {
            m_brakeLightMaterial.color      = brakeLightsColour;
            m_brakeRenderer.enabled         = true;
        }
        else {
            m_brakeLightMaterial.color      = m_noBrakeColour;
            m_brakeRenderer.enabled         = false;
        }
        m_oldBrakeValue                     = brakeValue;
    }
}
