/*
 * Checks the paint scripts by comparing three 13-value arrays in slider order: the sliders, the
 * body's material copy, and PlayerPrefs under each key plus the car name. Tests seed PlayerPrefs
 * with Save where they need stored values, build cars through Scene or EnableGameCar, and then
 * move sliders, call the Change methods, toggle activation or let time pass. A NaN in a saved
 * array means that key was never written.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the scripts do, through the scene that example/ builds. The engine
/// stand-in's state is static, as Unity's is, so the tests stay in this one class (one collection)
/// and each car has its own name. Value arrays follow the slider order of <see cref="Scene"/>.
/// </summary>
public class CarPaintTests
{
    /// <summary>
    /// No value here equals the body's default for its slot or a new slider's 0, so a match shows
    /// the value came from PlayerPrefs, and each slider move raises its event.
    /// </summary>
    private static readonly float[] _saved =
        { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 0.15f, 0.25f, 0.35f, 4f };

    /// <summary>
    /// A fresh body gives colour (0.8, 0.1, 0.1), metallic 0.5, smoothness 0.6, specular 0.25 each,
    /// gloss 0.7, fresnel 1 each and power 2.
    /// </summary>
    private static readonly float[] _materialDefaults = MaterialValues(Scene.Body().GetComponent<Renderer>().material);

    [Fact]
    public void GameCar_OnEnable_LoadsSavedValuesOrStartsFromItsMaterial()
    {
        Save("LoadedCar", _saved);
        var (_, material, sliders) = EnableGameCar("LoadedCar(Clone)");
        Assert.Equal(_saved, Values(sliders));
        Assert.Equal(_saved, MaterialValues(material));

        // Reusing the first car's sliders makes the two cars share them, and the asserts below
        // show that loading the unsaved car into them neither repaints the first car nor rewrites
        // its keys.
        var (_, freshMaterial, freshSliders) = EnableGameCar("UnsavedCar(Clone)", sliders);
        Assert.Equal(_materialDefaults, Values(freshSliders));
        Assert.Equal(_materialDefaults, MaterialValues(freshMaterial));
        Assert.Equal(_saved, MaterialValues(material));
        Assert.Equal(_saved, SavedValues("LoadedCar"));
    }

    [Fact]
    public void GameCar_SliderMove_AppliesItsGroupAndSavesOnlyItsKey()
    {
        var (car, material, sliders) = EnableGameCar("MovedCar(Clone)");
        var paint = car.GetComponent<CarsBodyColor_Game>();
        var zero = new Vector3(0f, 0f, 0f);
        // Each group ends with the slider that is moved: colour with metallic and smoothness,
        // specular with reflection gloss, and fresnel with power.
        int[][] groups = { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8 }, new[] { 9, 10, 11, 12 } };
        foreach (var group in groups)
        {
            // Zeroing the whole material first means any non-zero value afterwards came from the
            // move; for the first group that is colour (0.8, 0.1, 0.1), metallic 0.5 and
            // smoothness 0.95.
            paint.ChangeCarColor(zero, 0f, 0f);
            paint.ChangeCarBodySpecular(zero, 0f);
            paint.ChangeCarBodyFresnel(zero, 0f);
            sliders[group.Last()].value = 0.95f;

            var expected = Enumerable.Range(0, Scene.Keys.Length).Select(i => group.Contains(i) ? sliders[i].value : 0f);
            Assert.Equal(expected, MaterialValues(material));
        }

        var savedKeys = groups.Select(group => group.Last()).ToArray();
        var expectedSaved = Enumerable.Range(0, Scene.Keys.Length).Select(i => savedKeys.Contains(i) ? 0.95f : float.NaN);
        Assert.Equal(expectedSaved, SavedValues("MovedCar"));

        car.SetActive(false);
        var painted = MaterialValues(material);
        // Slider 0 holds 0.8 from the load, so 0.5 does raise the event, and the unchanged
        // material and saved values show that the disabled car no longer reacts.
        sliders[0].value = 0.5f;
        Assert.Equal(painted, MaterialValues(material));
        Assert.Equal(expectedSaved, SavedValues("MovedCar"));
    }

    [Fact]
    public void GameCar_ChangeMethods_ChangeTheMaterialOnly()
    {
        Save("ChangedCar", _saved);
        var (car, material, sliders) = EnableGameCar("ChangedCar(Clone)");
        var paint = car.GetComponent<CarsBodyColor_Game>();

        // Distinct arguments tie each parameter to one material slot.
        paint.ChangeCarColor(new Vector3(0.01f, 0.02f, 0.03f), 0.04f, 0.05f);
        paint.ChangeCarBodySpecular(new Vector3(0.06f, 0.07f, 0.08f), 0.09f);
        paint.ChangeCarBodyFresnel(new Vector3(0.11f, 0.12f, 0.13f), 3f);

        Assert.Equal(new[] { 0.01f, 0.02f, 0.03f, 0.04f, 0.05f, 0.06f, 0.07f, 0.08f, 0.09f, 0.11f, 0.12f, 0.13f, 3f },
            MaterialValues(material));
        Assert.Equal(_saved, Values(sliders));
        Assert.Equal(_saved, SavedValues("ChangedCar"));
    }

    [Fact]
    public void Showroom_OnEnable_AppliesLoadedValuesOnRefreshAndSliderMovesAtOnce()
    {
        Save("ShowroomLoadedCar", _saved);
        var body = Scene.Body();
        var sliders = Scene.Sliders();
        // Enabling fills the sliders from PlayerPrefs at once, but the material keeps its defaults
        // until the 0.24 s refresh.
        Scene.ShowroomCar("ShowroomLoadedCar", body, sliders).SetActive(true);
        var material = body.GetComponent<Renderer>().material;
        Assert.Equal(_saved, Values(sliders));
        Assert.Equal(_materialDefaults, MaterialValues(material));

        Time.Pass(0.24f);
        Assert.Equal(_saved, MaterialValues(material));

        // The refresh repeats, so a direct material edit is undone on the next pass.
        material.SetFloat("_Metallic", 0f);
        Time.Pass(0.24f);
        Assert.Equal(_saved, MaterialValues(material));

        // A slider move reaches the material without waiting for a refresh.
        sliders[12].value = 6f;
        Assert.Equal(6f, material.GetFloat("_FresnelPower"));
    }

    [Fact]
    public void Showroom_OnDisable_SavesAllValuesForAGameCarOfThatName()
    {
        var body = Scene.Body();
        var sliders = Scene.Sliders();
        var car = Scene.ShowroomCar("ShowroomSavedCar", body, sliders);
        car.SetActive(true);
        for (var i = 0; i < sliders.Length; i++)
        {
            sliders[i].value = _saved[i];
        }

        // Nothing is saved while the car is enabled; disabling it writes all thirteen keys.
        Assert.All(SavedValues("ShowroomSavedCar"), value => Assert.Equal(float.NaN, value));
        car.SetActive(false);
        Assert.Equal(_saved, SavedValues("ShowroomSavedCar"));

        // The game car named with "(Clone)" reads the keys saved under the name without it.
        var (_, _, gameSliders) = EnableGameCar("ShowroomSavedCar(Clone)");
        Assert.Equal(_saved, Values(gameSliders));
    }

    private static (GameObject car, Material material, Slider[] sliders) EnableGameCar(string name,
        Slider[] sliders = null)
    {
        var body = Scene.Body();
        sliders ??= Scene.Sliders();
        var manager = Scene.Manager(sliders);
        manager.gameObject.SetActive(true);
        var car = Scene.GameCar(name, body, manager);
        car.SetActive(true);
        return (car, body.GetComponent<Renderer>().material, sliders);
    }

    private static void Save(string carName, float[] values)
    {
        for (var i = 0; i < values.Length; i++)
        {
            // Each key joins the prefix and the car name, as in "redColor_LoadedCar".
            PlayerPrefs.SetFloat(Scene.Keys[i] + carName, values[i]);
        }
    }

    private static float[] SavedValues(string carName) =>
        Scene.Keys.Select(key => PlayerPrefs.GetFloat(key + carName, float.NaN)).ToArray();

    private static float[] Values(Slider[] sliders) => sliders.Select(slider => slider.value).ToArray();

    private static float[] MaterialValues(Material material)
    {
        // Alpha is left out, so the array matches the slider order one to one.
        var color = material.color;
        var specular = material.GetColor("_ReflectionSpecular");
        var fresnel = material.GetColor("_FresnelColor");
        return new[]
        {
            color.r, color.g, color.b, material.GetFloat("_Metallic"), material.GetFloat("_Glossiness"),
            specular.r, specular.g, specular.b, material.GetFloat("_ReflectionGlossiness"),
            fresnel.r, fresnel.g, fresnel.b, material.GetFloat("_FresnelPower"),
        };
    }
}
