/*
 * Lets the showroom car's body paint be edited with its own serialized sliders and keeps the
 * values in PlayerPrefs under keys built from the object's name. On enable it reads the body
 * material's current values as fallbacks, loads saved values into the sliders, hooks every slider
 * to one handler and starts a repeating refresh. Both the handler and the refresh rewrite all
 * three groups of material properties from the sliders. Values are saved only when the component
 * is disabled, under the same key names the in-game script reads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CarsBodyColor_Showroom : MonoBehaviour
{
    [SerializeField, Space] private GameObject _gameCarBody;
    private Material _carBodyMat; // RCC car material
    /// <summary>
    /// The object name is used unchanged; the in-game script strips "(Clone)" so that it reaches
    /// these same keys.
    /// </summary>
    private string _carName;

    [Space] public Material assetMaterial;


    [Space, SerializeField]
    private Slider _bodyColor_R;

    [SerializeField] private Slider _bodyColor_G, _bodyColor_B, _metallicSlider, _smoothnessSlider;
    [SerializeField] private Slider _bodySpecular_R, _bodySpecular_G, _bodySpecular_B, _reflGlossSlider;
    [SerializeField] private Slider _bodyFresnel_R, _bodyFresnel_G, _bodyFresnel_B, _fresnelPowerSlider;


    //Material properties
    private Color _reflectionSpecular, _fresnelColor;
    /// <summary>
    /// Read from the material on enable and used only as fallbacks when no key is saved.
    /// </summary>
    private float _metallic, _smoothness, _reflGloss, _fresnelPower;

    [Space] public Color _colorInspector = new Color(0.25f, 0.25f, 0.25f);
    public Color _reflSpecInspector = new Color(0.25f, 0.25f, 0.25f);


    private GameObject _menuCanvas;

    /// <summary>
    /// Fallbacks must be read from the material before LoadPreferences, which uses them.
    /// </summary>
    private void OnEnable()
    {
        //Find material
        _carBodyMat = _gameCarBody.GetComponent<Renderer>().material;

        //Find selected car name
        _carName = gameObject.name;

        //Get Material Properties
        _metallic = _carBodyMat.GetFloat("_Metallic");
        _smoothness = _carBodyMat.GetFloat("_Glossiness");
        _reflectionSpecular = _carBodyMat.GetColor("_ReflectionSpecular");
        _reflGloss = _carBodyMat.GetFloat("_ReflectionGlossiness");
        _fresnelColor = _carBodyMat.GetColor("_FresnelColor");
        _fresnelPower = _carBodyMat.GetFloat("_FresnelPower");

        // Loading runs before AddSlidersListeners, so on the first enable the value changes it
        // causes raise no handler of this script; the refresh started below brings the material in
        // line.
        LoadPreferences();

        AddSlidersListeners();
        
        
        // Refreshes the material every 0.24 s, starting at once, as well as on every slider
        // change. OnDisable cancels it.
        InvokeRepeating("OptimUpdate", 0, 0.24f);
        
    }

    private void LoadPreferences()
    {
        // Unlike the in-game script, this sets Slider.value, which raises onValueChanged for any
        // listener already attached. A missing key falls back to the material's value, and the
        // slider clamps it to its range.
        _bodyColor_R.value = PlayerPrefs.GetFloat("redColor_" + _carName, _carBodyMat.color.r);
        _bodyColor_G.value = PlayerPrefs.GetFloat("greenColor_" + _carName, _carBodyMat.color.g);
        _bodyColor_B.value = PlayerPrefs.GetFloat("blueColor_" + _carName, _carBodyMat.color.b);
        _metallicSlider.value = PlayerPrefs.GetFloat("_metallic_" + _carName, _metallic);
        _smoothnessSlider.value = PlayerPrefs.GetFloat("_smoothness_" + _carName, _smoothness);

        _bodySpecular_R.value = PlayerPrefs.GetFloat("redSpecular_" + _carName, _reflectionSpecular.r);
        _bodySpecular_G.value = PlayerPrefs.GetFloat("greenSpecular_" + _carName, _reflectionSpecular.g);
        _bodySpecular_B.value = PlayerPrefs.GetFloat("blueSpecular_" + _carName, _reflectionSpecular.b);
        _reflGlossSlider.value = PlayerPrefs.GetFloat("_reflGloss_" + _carName, _reflGloss);

        _bodyFresnel_R.value = PlayerPrefs.GetFloat("redFresnel_" + _carName, _fresnelColor.r);
        _bodyFresnel_G.value = PlayerPrefs.GetFloat("greenFresnel_" + _carName, _fresnelColor.g);
        _bodyFresnel_B.value = PlayerPrefs.GetFloat("blueFresnel_" + _carName, _fresnelColor.b);
        _fresnelPowerSlider.value = PlayerPrefs.GetFloat("_fresnelPower_" + _carName, _fresnelPower);
    }

    private void AddSlidersListeners()
    {
        // All thirteen sliders share one handler, because every change re-applies all three
        // groups, not only the group that moved.
        _bodyColor_R.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodyColor_G.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodyColor_B.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _metallicSlider.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _smoothnessSlider.onValueChanged.AddListener(a => { HandleOnValueChanged(); });

        _bodySpecular_R.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodySpecular_G.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodySpecular_B.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _reflGlossSlider.onValueChanged.AddListener(a => { HandleOnValueChanged(); });

        _bodyFresnel_R.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodyFresnel_G.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _bodyFresnel_B.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
        _fresnelPowerSlider.onValueChanged.AddListener(a => { HandleOnValueChanged(); });
    }

    private void OnDisable()
    {
        // Stops the repeating refresh, then writes all thirteen slider values, changed or not.
        // This method is the only place the showroom saves, so values set since the last disable
        // are not yet stored.
        CancelInvoke("OptimUpdate");

        //Save Preferences
        PlayerPrefs.SetFloat("redColor_" + _carName, _bodyColor_R.value);
        PlayerPrefs.SetFloat("greenColor_" + _carName, _bodyColor_G.value);
        PlayerPrefs.SetFloat("blueColor_" + _carName, _bodyColor_B.value);
        PlayerPrefs.SetFloat("_metallic_" + _carName, _metallicSlider.value);
        PlayerPrefs.SetFloat("_smoothness_" + _carName, _smoothnessSlider.value);

        PlayerPrefs.SetFloat("redSpecular_" + _carName, _bodySpecular_R.value);
        PlayerPrefs.SetFloat("greenSpecular_" + _carName, _bodySpecular_G.value);
        PlayerPrefs.SetFloat("blueSpecular_" + _carName, _bodySpecular_B.value);
        PlayerPrefs.SetFloat("_reflGloss_" + _carName, _reflGlossSlider.value);

        PlayerPrefs.SetFloat("redFresnel_" + _carName, _bodyFresnel_R.value);
        PlayerPrefs.SetFloat("greenFresnel_" + _carName, _bodyFresnel_G.value);
        PlayerPrefs.SetFloat("blueFresnel_" + _carName, _bodyFresnel_B.value);
        PlayerPrefs.SetFloat("_fresnelPower_" + _carName, _fresnelPowerSlider.value);
    }

    #region MainUpdates

    /// <summary>
    /// Same property writes as the in-game version, but reading this script's own sliders.
    /// </summary>
    public void UpdateLocalCarBodyColor()
    {
        _carBodyMat.color = new Color(_bodyColor_R.value, _bodyColor_G.value, _bodyColor_B.value);
        _carBodyMat.SetFloat("_Metallic", _metallicSlider.value);
        _carBodyMat.SetFloat("_Glossiness", _smoothnessSlider.value);
    }


    public void UpdateLocalCarBodySpecular()
    {
        _carBodyMat.SetColor("_ReflectionSpecular",
            new Color(_bodySpecular_R.value, _bodySpecular_G.value, _bodySpecular_B.value));
        _carBodyMat.SetFloat("_ReflectionGlossiness", _reflGlossSlider.value);
    }


    public void UpdateLocalCarBodyFresnel()
    {
        _carBodyMat.SetColor("_FresnelColor",
            new Color(_bodyFresnel_R.value, _bodyFresnel_G.value, _bodyFresnel_B.value));
        _carBodyMat.SetFloat("_FresnelPower", _fresnelPowerSlider.value);
    }

    #endregion

    /// <summary>
    /// Runs the full refresh at once, so a slider change shows without waiting up to 0.24 s for the
    /// next repeat.
    /// </summary>
    private void HandleOnValueChanged()
    {
        OptimUpdate();
    }


    /// <summary>
    /// Applies color, specular and fresnel in turn; each call writes separate properties and reads
    /// its sliders afresh, so the order does not change the result.
    /// </summary>
    private void OptimUpdate()
    {
        UpdateLocalCarBodyColor();
        UpdateLocalCarBodySpecular();
        UpdateLocalCarBodyFresnel();
    }
}
