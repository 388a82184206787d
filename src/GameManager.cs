using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the paint sliders that every car in play shares. CarsBodyColor_Game binds them to its
/// own body material through the car controller.
/// </summary>
public class GameManager : MonoBehaviour
{
    public Slider CarBody_Color_R, CarBody_Color_G, CarBody_Color_B, CarBody_Metallic, CarBody_Smoothness;
    public Slider CarBody_Specular_R, CarBody_Specular_G, CarBody_Specular_B, CarBody_ReflGloss;
    public Slider CarBody_Fresnel_R, CarBody_Fresnel_G, CarBody_Fresnel_B, CarBody_FresnelPower;
}
