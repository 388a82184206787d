/*
 * Drives the paint scripts through Unity's events by hand: activation sends OnEnable and
 * OnDisable, Time.Pass runs repeating calls that fall due, and each slider assignment raises
 * onValueChanged. Both cars store their values under the name Car1, so the game car's load reads
 * what the showroom car's disable saved, and the steps must run in this order.
 */
using System;
using System.Linq;
using UnityEngine;

// Does Unity's part once: loads a scene with a showroom car, a game manager and a spawned game
// car, then walks through what each paint script does, printing the car's body material and the
// values saved for it after each step.
var showroomBody = Scene.Body();
var showroomSliders = Scene.Sliders();
var showroomCar = Scene.ShowroomCar("Car1", showroomBody, showroomSliders);
var gameBody = Scene.Body();
var gameSliders = Scene.Sliders();
var manager = Scene.Manager(gameSliders);
manager.gameObject.SetActive(true);
var gameCar = Scene.GameCar("Car1(Clone)", gameBody, manager);

showroomCar.SetActive(true);
Print("Showroom Car1 enabled: nothing saved yet, so its sliders take the material's values", showroomBody);
// Until time passes, the showroom material keeps its defaults; passing 0.24 s runs the repeating
// refresh that falls due within it.
Time.Pass(0.24f);
Print("0.24 s passed: the refresh applied the sliders", showroomBody);
// Indexes follow Scene's slider order: 0 is colour R, 2 is colour B and 12 is fresnel power.
showroomSliders[0].value = 0.1f;
showroomSliders[2].value = 0.9f;
showroomSliders[12].value = 5f;
Print("Colour R to 0.1, colour B to 0.9 and fresnel power to 5 moved", showroomBody);
showroomCar.SetActive(false);
Print("Showroom Car1 disabled: all values saved", showroomBody);

gameCar.SetActive(true);
Print("Car1(Clone) enabled: the saved values loaded into the shared sliders", gameBody);
gameSliders[8].value = 0.2f;
Print("Shared reflection gloss slider moved to 0.2", gameBody);
gameCar.GetComponent<CarsBodyColor_Game>().ChangeCarColor(new Vector3(1f, 1f, 0f), 1f, 1f);
Print("ChangeCarColor to yellow: the material only", gameBody);

static void Print(string step, GameObject body)
{
    // The renderer makes its own material copy on the first read and reuses it, so every step
    // reads the copy the scripts paint.
    var material = body.GetComponent<Renderer>().material;
    Console.WriteLine(step);
    Console.WriteLine("  material: _Color " + Rgb(material.color)
        + ", _Metallic " + Format(material.GetFloat("_Metallic"))
        + ", _Glossiness " + Format(material.GetFloat("_Glossiness"))
        + ", _ReflectionSpecular " + Rgb(material.GetColor("_ReflectionSpecular"))
        + ", _ReflectionGlossiness " + Format(material.GetFloat("_ReflectionGlossiness"))
        + ", _FresnelColor " + Rgb(material.GetColor("_FresnelColor"))
        + ", _FresnelPower " + Format(material.GetFloat("_FresnelPower")));
    // A NaN default marks a key that was never saved, and such keys are dropped.
    var saved = Scene.Keys
        .Select(key => (key: key + "Car1", value: PlayerPrefs.GetFloat(key + "Car1", float.NaN)))
        .Where(pref => !float.IsNaN(pref.value))
        .Select(pref => pref.key + " " + Format(pref.value))
        .ToArray();
    Console.WriteLine("  saved: " + (saved.Length == 0 ? "nothing" : string.Join(", ", saved)));
}

static string Rgb(Color color) => "(" + Format(color.r) + ", " + Format(color.g) + ", " + Format(color.b) + ")";

// Invariant culture keeps the decimal point a dot in any locale.
static string Format(float value) => value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
