/*
 * Drives one in-game car's body paint from a set of UI sliders that the game manager owns and that
 * every car with this script shares. On enable it reads the body material's current values as
 * fallbacks, loads any saved values for this car's name into the sliders without raising their
 * events, and applies them to the material. It then hooks one handler per slider. Each handler
 * rewrites its whole group of material properties (color, specular or fresnel) from the sliders
 * and saves the moved slider's value under a key built from the car name. OnDisable unhooks the
 * handlers, so only enabled cars react to the sliders.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CarsBodyColor_Game : MonoBehaviour
{
    /// <summary>
    /// Source of the shared sliders, read through its GameManager on every enable.
    /// </summary>
    [SerializeField, HorizontalLine(Thickness = 1, Padding = 16f)] private RCC_CarControllerV3 _rccCarControllerV3;
    /// <summary>
    /// Object whose Renderer holds the body material this script edits.
    /// </summary>
    [SerializeField, Space] private GameObject _gameCarBody;
    /// <summary>
    /// Taken from Renderer.material, which gives this renderer its own material instance, so edits
    /// change only this car's body and not other objects using the same asset.
    /// </summary>
    private Material _carBodyMat;
    /// <summary>
    /// Car name without "(Clone)", used as the suffix of every PlayerPrefs key this car reads or
    /// writes.
    /// </summary>
    private string _carName;

    //Slider UI
    private Slider _bodyColor_R, _bodyColor_G, _bodyColor_B, _metallicSlider, _smoothnessSlider;
    private Slider _bodySpecular_R, _bodySpecular_G, _bodySpecular_B, _reflGlossSlider;
    private Slider _bodyFresnel_R, _bodyFresnel_G, _bodyFresnel_B, _fresnelPowerSlider;

    //Material properties
    private Color _reflectionSpecular, _fresnelColor;
    /// <summary>
    /// These and the two colors above are read from the material on enable and are used only as
    /// fallbacks when PlayerPrefs has no saved value.
    /// </summary>
    private float _metallic, _smoothness, _reflGloss, _fresnelPower;

    //This car's handler on each shared slider
    private readonly Dictionary<Slider, UnityAction<float>> _listeners = new Dictionary<Slider, UnityAction<float>>();

    /// <summary>
    /// Order matters here: the material must be fetched before its values are read as fallbacks,
    /// and the sliders must be filled before each Update call reads them back into the material.
    /// </summary>
    private void OnEnable()
    {
        //Find material
        _carBodyMat = _gameCarBody.GetComponent<Renderer>().material;

        //Get Material Properties
        // The material's current values act as the defaults below, so a car with no saved prefs
        // starts from its material's own look.
        _metallic = _carBodyMat.GetFloat("_Metallic");
        _smoothness = _carBodyMat.GetFloat("_Glossiness");
        _reflectionSpecular = _carBodyMat.GetColor("_ReflectionSpecular");
        _reflGloss = _carBodyMat.GetFloat("_ReflectionGlossiness");
        _fresnelColor = _carBodyMat.GetColor("_FresnelColor");
        _fresnelPower = _carBodyMat.GetFloat("_FresnelPower");

        //Adjust name
        // Removing "(Clone)" makes a spawned copy use the same keys as the showroom car, which
        // saves under its plain object name. For example "Car1(Clone)" reads "redColor_Car1".
        _carName = new StringBuilder(gameObject.name).Replace("(Clone)", "").ToString();

        //Find sliders
        _bodyColor_R = _rccCarControllerV3.GameManager.CarBody_Color_R;
        // The slider references are fetched again on every enable, so the car follows whichever
        // sliders the manager holds at that moment.
        _bodyColor_G = _rccCarControllerV3.GameManager.CarBody_Color_G;
        _bodyColor_B = _rccCarControllerV3.GameManager.CarBody_Color_B;
        _metallicSlider = _rccCarControllerV3.GameManager.CarBody_Metallic;
        _smoothnessSlider = _rccCarControllerV3.GameManager.CarBody_Smoothness;

        // Specular and fresnel sliders come from the same manager, so all thirteen controls are
        // shared between cars.
        _bodySpecular_R = _rccCarControllerV3.GameManager.CarBody_Specular_R;
        _bodySpecular_G = _rccCarControllerV3.GameManager.CarBody_Specular_G;
        _bodySpecular_B = _rccCarControllerV3.GameManager.CarBody_Specular_B;
        _reflGlossSlider = _rccCarControllerV3.GameManager.CarBody_ReflGloss;

        _bodyFresnel_R = _rccCarControllerV3.GameManager.CarBody_Fresnel_R;
        _bodyFresnel_G = _rccCarControllerV3.GameManager.CarBody_Fresnel_G;
        _bodyFresnel_B = _rccCarControllerV3.GameManager.CarBody_Fresnel_B;
        _fresnelPowerSlider = _rccCarControllerV3.GameManager.CarBody_FresnelPower;

        //Activate and assign Sliders

        //Body Color
        _bodyColor_R.SetValueWithoutNotify(PlayerPrefs.GetFloat("redColor_" + _carName, _carBodyMat.color.r));
        _bodyColor_G.SetValueWithoutNotify(PlayerPrefs.GetFloat("greenColor_" + _carName, _carBodyMat.color.g));
        _bodyColor_B.SetValueWithoutNotify(PlayerPrefs.GetFloat("blueColor_" + _carName, _carBodyMat.color.b));
        _metallicSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("_metallic_" + _carName, _metallic));
        _smoothnessSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("_smoothness_" + _carName, _smoothness));

        // Applies the loaded values once, since loading them above raised no handler, neither this
        // script's nor that of another car still bound to the shared sliders.
        UpdateLocalCarBodyColor();

        // Listeners are added on each enable and removed on disable, as the sliders are shared.
        _bodyColor_R.onValueChanged.AddListener(_listeners[_bodyColor_R] = a => { ValueChangeCheck_Color_R(); });
        _bodyColor_G.onValueChanged.AddListener(_listeners[_bodyColor_G] = a => { ValueChangeCheck_Color_G(); });
        _bodyColor_B.onValueChanged.AddListener(_listeners[_bodyColor_B] = a => { ValueChangeCheck_Color_B(); });
        _metallicSlider.onValueChanged.AddListener(_listeners[_metallicSlider] = a => { ValueChangeCheck_MetallicSlider(); });
        _smoothnessSlider.onValueChanged.AddListener(_listeners[_smoothnessSlider] = a => { ValueChangeCheck_SmoothnessSlider(); });


        //Specular
        _bodySpecular_R.SetValueWithoutNotify(PlayerPrefs.GetFloat("redSpecular_" + _carName, _reflectionSpecular.r));
        _bodySpecular_G.SetValueWithoutNotify(PlayerPrefs.GetFloat("greenSpecular_" + _carName, _reflectionSpecular.g));
        _bodySpecular_B.SetValueWithoutNotify(PlayerPrefs.GetFloat("blueSpecular_" + _carName, _reflectionSpecular.b));
        _reflGlossSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("_reflGloss_" + _carName, _reflGloss));

        // Same load, apply, then listen order as the body color group, so the loaded specular
        // values reach the material before any slider moves.
        UpdateLocalCarBodySpecular();

        _bodySpecular_R.onValueChanged.AddListener(_listeners[_bodySpecular_R] = a => { ValueChangeCheck_Specular_R(); });
        _bodySpecular_G.onValueChanged.AddListener(_listeners[_bodySpecular_G] = a => { ValueChangeCheck_Specular_G(); });
        _bodySpecular_B.onValueChanged.AddListener(_listeners[_bodySpecular_B] = a => { ValueChangeCheck_Specular_B(); });
        _reflGlossSlider.onValueChanged.AddListener(_listeners[_reflGlossSlider] = a => { ValueChangeCheck_ReflGlossSlider(); });


        //Fresnel
        _bodyFresnel_R.SetValueWithoutNotify(PlayerPrefs.GetFloat("redFresnel_" + _carName, _fresnelColor.r));
        _bodyFresnel_G.SetValueWithoutNotify(PlayerPrefs.GetFloat("greenFresnel_" + _carName, _fresnelColor.g));
        _bodyFresnel_B.SetValueWithoutNotify(PlayerPrefs.GetFloat("blueFresnel_" + _carName, _fresnelColor.b));
        _fresnelPowerSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("_fresnelPower_" + _carName, _fresnelPower));

        // The fresnel group is applied once after loading, like the other two groups.
        UpdateLocalCarBodyFresnel();

        _bodyFresnel_R.onValueChanged.AddListener(_listeners[_bodyFresnel_R] = a => { ValueChangeCheck_Fresnel_R(); });
        _bodyFresnel_G.onValueChanged.AddListener(_listeners[_bodyFresnel_G] = a => { ValueChangeCheck_Fresnel_G(); });
        _bodyFresnel_B.onValueChanged.AddListener(_listeners[_bodyFresnel_B] = a => { ValueChangeCheck_Fresnel_B(); });
        _fresnelPowerSlider.onValueChanged.AddListener(_listeners[_fresnelPowerSlider] = a => { ValueChangeCheck_FresnelSlider(); });
    }

    /// <summary>
    /// Takes this car's handlers off the shared sliders, so a disabled or destroyed car no longer
    /// follows them. OnEnable adds them again.
    /// </summary>
    private void OnDisable()
    {
        // Each key is a slider, so each of the thirteen handlers is removed exactly once.
        foreach (var listener in _listeners)
        {
            listener.Key.onValueChanged.RemoveListener(listener.Value);
        }

        // Cleared so the next OnEnable starts from an empty map and records the new delegates it
        // adds.
        _listeners.Clear();
    }

    #region BodyColorChange

    /// <summary>
    /// Updates car material color, metallic and smoothness 
    /// </summary>
    public void UpdateLocalCarBodyColor()
    {
        // Rebuilds the whole color from all three sliders rather than one channel, so the channels
        // that did not move keep their shown values. The three-argument Color constructor gives
        // alpha 1, and Material.color writes the shader's _Color property.
        _carBodyMat.color = new Color(_bodyColor_R.value, _bodyColor_G.value, _bodyColor_B.value);
        _carBodyMat.SetFloat("_Metallic", _metallicSlider.value);
        _carBodyMat.SetFloat("_Glossiness", _smoothnessSlider.value);
    }


    /// <summary>
    /// Sets the same three properties as UpdateLocalCarBodyColor, but from arguments, with x, y and
    /// z as red, green and blue. It neither moves the sliders nor saves to PlayerPrefs, so the next
    /// slider change overwrites all three properties with slider values.
    /// </summary>
    public void ChangeCarColor(Vector3 color, float metallic, float smoothness)
    {
        _carBodyMat.color = new Color(color.x,color.y,color.z);
        _carBodyMat.SetFloat("_Metallic", metallic);
        _carBodyMat.SetFloat("_Glossiness", smoothness);
    }
    
    /// <summary>
    /// Applies first, then saves only the red channel; the other four body keys keep their last
    /// saved values.
    /// </summary>
    public void ValueChangeCheck_Color_R()
    {
        UpdateLocalCarBodyColor();
        PlayerPrefs.SetFloat("redColor_" + _carName, _bodyColor_R.value);
    }

    public void ValueChangeCheck_Color_G()
    {
        UpdateLocalCarBodyColor();
        PlayerPrefs.SetFloat("greenColor_" + _carName, _bodyColor_G.value);
    }

    public void ValueChangeCheck_Color_B()
    {
        UpdateLocalCarBodyColor();
        PlayerPrefs.SetFloat("blueColor_" + _carName, _bodyColor_B.value);
    }

    /// <summary>
    /// Metallic and smoothness handlers reuse the color update, because UpdateLocalCarBodyColor
    /// writes those two floats as well.
    /// </summary>
    public void ValueChangeCheck_MetallicSlider()
    {
        UpdateLocalCarBodyColor();
        PlayerPrefs.SetFloat("_metallic_" + _carName, _metallicSlider.value);
    }

    public void ValueChangeCheck_SmoothnessSlider()
    {
        UpdateLocalCarBodyColor();
        PlayerPrefs.SetFloat("_smoothness_" + _carName, _smoothnessSlider.value);
    }

    #endregion

    #region Specular

    /// <summary>
    /// Updates car material reflection specular color and glossiness 
    /// </summary>
    public void UpdateLocalCarBodySpecular()
    {
        // The specular tint goes through SetColor on _ReflectionSpecular, because Material.color
        // covers only the main color.
        _carBodyMat.SetColor("_ReflectionSpecular", new Color(_bodySpecular_R.value, _bodySpecular_G.value, _bodySpecular_B.value));
        _carBodyMat.SetFloat("_ReflectionGlossiness", _reflGlossSlider.value);
    }

    /// <summary>
    /// Like ChangeCarColor, this writes the material directly and leaves the sliders and saved keys
    /// untouched until the next slider change.
    /// </summary>
    public void ChangeCarBodySpecular(Vector3 color, float reflGloss)
    {
        _carBodyMat.SetColor("_ReflectionSpecular", new Color(color.x, color.y, color.z));
        _carBodyMat.SetFloat("_ReflectionGlossiness", reflGloss);
    }

    /// <summary>
    /// Each specular handler re-applies both specular properties, then saves one key; for example,
    /// moving the green slider to 0.3 writes 0.3 under "greenSpecular_" plus the car name.
    /// </summary>
    public void ValueChangeCheck_Specular_R()
    {
        UpdateLocalCarBodySpecular();
        PlayerPrefs.SetFloat("redSpecular_" + _carName, _bodySpecular_R.value);
    }

    public void ValueChangeCheck_Specular_G()
    {
        UpdateLocalCarBodySpecular();
        PlayerPrefs.SetFloat("greenSpecular_" + _carName, _bodySpecular_G.value);
    }

    public void ValueChangeCheck_Specular_B()
    {
        UpdateLocalCarBodySpecular();
        PlayerPrefs.SetFloat("blueSpecular_" + _carName, _bodySpecular_B.value);
    }

    public void ValueChangeCheck_ReflGlossSlider()
    {
        UpdateLocalCarBodySpecular();
        PlayerPrefs.SetFloat("_reflGloss_" + _carName, _reflGlossSlider.value);
    }

    #endregion

    #region Fresnel

    /// <summary>
    /// Updates car material fresnel color and power 
    /// </summary>
    public void UpdateLocalCarBodyFresnel()
    {
        _carBodyMat.SetColor("_FresnelColor", new Color(_bodyFresnel_R.value, _bodyFresnel_G.value, _bodyFresnel_B.value));
        _carBodyMat.SetFloat("_FresnelPower", _fresnelPowerSlider.value);
    }

    /// <summary>
    /// Writes fresnel color and power from arguments without touching the sliders or PlayerPrefs;
    /// x, y and z map to red, green and blue.
    /// </summary>
    public void ChangeCarBodyFresnel(Vector3 color, float fresnelPower)
    {
        _carBodyMat.SetColor("_FresnelColor", new Color(color.x, color.y, color.z));
        _carBodyMat.SetFloat("_FresnelPower", fresnelPower);
    }

    /// <summary>
    /// Fresnel handlers follow the same apply-then-save pattern as the other groups.
    /// </summary>
    public void ValueChangeCheck_Fresnel_R()
    {
        UpdateLocalCarBodyFresnel();
        PlayerPrefs.SetFloat("redFresnel_" + _carName, _bodyFresnel_R.value);
    }

    public void ValueChangeCheck_Fresnel_G()
    {
        UpdateLocalCarBodyFresnel();
        PlayerPrefs.SetFloat("greenFresnel_" + _carName, _bodyFresnel_G.value);
    }

    public void ValueChangeCheck_Fresnel_B()
    {
        UpdateLocalCarBodyFresnel();
        PlayerPrefs.SetFloat("blueFresnel_" + _carName, _bodyFresnel_B.value);
    }

    /// <summary>
    /// Saves under "_fresnelPower_" plus the car name, the same key the showroom script writes, so
    /// a value set in either place is read by the other.
    /// </summary>
    public void ValueChangeCheck_FresnelSlider()
    {
        UpdateLocalCarBodyFresnel();
        PlayerPrefs.SetFloat("_fresnelPower_" + _carName, _fresnelPowerSlider.value);
    }

    #endregion
}
