using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects as a scene load would, setting serialized fields as Unity's serializer does.
/// Every object is left inactive; the caller activates it. Slider arrays keep one order: colour R,
/// G, B, metallic, smoothness, specular R, G, B, reflection gloss, fresnel R, G, B, fresnel power.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The PlayerPrefs key of each slider, less the car name, in slider order.
    /// </summary>
    public static readonly string[] Keys =
    {
        "redColor_", "greenColor_", "blueColor_", "_metallic_", "_smoothness_",
        "redSpecular_", "greenSpecular_", "blueSpecular_", "_reflGloss_",
        "redFresnel_", "greenFresnel_", "blueFresnel_", "_fresnelPower_",
    };

    private static readonly string[] _showroomSliderFields =
    {
        "_bodyColor_R", "_bodyColor_G", "_bodyColor_B", "_metallicSlider", "_smoothnessSlider",
        "_bodySpecular_R", "_bodySpecular_G", "_bodySpecular_B", "_reflGlossSlider",
        "_bodyFresnel_R", "_bodyFresnel_G", "_bodyFresnel_B", "_fresnelPowerSlider",
    };

    private static readonly string[] _gameManagerSliderFields =
    {
        "CarBody_Color_R", "CarBody_Color_G", "CarBody_Color_B", "CarBody_Metallic", "CarBody_Smoothness",
        "CarBody_Specular_R", "CarBody_Specular_G", "CarBody_Specular_B", "CarBody_ReflGloss",
        "CarBody_Fresnel_R", "CarBody_Fresnel_G", "CarBody_Fresnel_B", "CarBody_FresnelPower",
    };

    /// <summary>
    /// A car body whose renderer shares a material with the car shader's values.
    /// </summary>
    public static GameObject Body()
    {
        var material = new Material { color = new Color(0.8f, 0.1f, 0.1f) };
        material.SetFloat("_Metallic", 0.5f);
        material.SetFloat("_Glossiness", 0.6f);
        material.SetColor("_ReflectionSpecular", new Color(0.25f, 0.25f, 0.25f));
        material.SetFloat("_ReflectionGlossiness", 0.7f);
        material.SetColor("_FresnelColor", new Color(1f, 1f, 1f));
        material.SetFloat("_FresnelPower", 2f);

        var body = new GameObject("Body");
        body.AddComponent<Renderer>().sharedMaterial = material;
        return body;
    }

    public static Slider[] Sliders()
    {
        var sliders = new Slider[Keys.Length];
        for (var i = 0; i < sliders.Length; i++)
        {
            sliders[i] = new Slider();
        }

        return sliders;
    }

    public static GameObject ShowroomCar(string name, GameObject body, Slider[] sliders)
    {
        var car = new GameObject(name);
        var paint = car.AddComponent<CarsBodyColor_Showroom>();
        Serialize(paint, "_gameCarBody", body);
        for (var i = 0; i < sliders.Length; i++)
        {
            Serialize(paint, _showroomSliderFields[i], sliders[i]);
        }

        return car;
    }

    public static GameManager Manager(Slider[] sliders)
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        for (var i = 0; i < sliders.Length; i++)
        {
            Serialize(manager, _gameManagerSliderFields[i], sliders[i]);
        }

        return manager;
    }

    /// <summary>
    /// A spawned car in play, whose controller points at the given game manager.
    /// </summary>
    public static GameObject GameCar(string name, GameObject body, GameManager manager)
    {
        var car = new GameObject(name);
        var controller = car.AddComponent<RCC_CarControllerV3>();
        Serialize(controller, "GameManager", manager);
        var paint = car.AddComponent<CarsBodyColor_Game>();
        Serialize(paint, "_rccCarControllerV3", controller);
        Serialize(paint, "_gameCarBody", body);
        return car;
    }

    private static void Serialize(Component target, string field, object value)
    {
        target.GetType()
            .GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }
}
