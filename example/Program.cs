// The host program: does the engine's part for the scripts in src/ on the Unity stand-in in
// stubs/. It builds scene 0, or the one given, then runs frames for each line of standard input
// and prints what a player would see change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

Engine.build = Scenes.Build;
Engine.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
Dictionary<string, string> seen = new Dictionary<string, string>();
int scene = -1;
// The first frame runs before any input, as the engine shows a scene before a user can click.
Engine.Frame();
Show();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // Key names held for one frame, or for as many as a number on the line says; click NAME;
    // set NAME VALUE.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    KeyCode[] keys = { };
    int frames = 1;
    if (words.Length == 2 && words[0] == "click") Scenes.Click(words[1]);
    else if (words.Length == 3 && words[0] == "set") Scenes.Set(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
    else
    {
        frames = words.Where(w => char.IsDigit(w[0])).Select(int.Parse).DefaultIfEmpty(1).First();
        try
        {
            keys = words.Where(w => !char.IsDigit(w[0])).Select(w => Enum.Parse<KeyCode>(w, true)).ToArray();
        }
        catch (ArgumentException)
        {
            Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames<KeyCode>()));
            continue;
        }
    }
    for (int frame = 0; frame < frames && !Engine.quit; frame++)
    {
        Engine.Frame(keys);
        Show();
    }
}

void Show()
{
    if (Engine.scene != scene)
    {
        scene = Engine.scene;
        seen.Clear();
        Console.WriteLine("scene " + scene);
    }
    Dictionary<string, string> now = Look();
    foreach ((string key, string value) in now)
    {
        seen.TryGetValue(key, out string before);
        if (value != before && (before != null || value != "hidden")) Console.WriteLine(key + " " + value);
    }
    seen = now;
}

// What a player sees of each shown object (the "\r" that a dialogue line keeps shows as nothing),
// rounded so that a fade or a walk prints a few lines.
Dictionary<string, string> Look()
{
    Dictionary<string, string> now = new Dictionary<string, string>();
    foreach (GameObject o in Engine.objects)
    {
        string name = Name(o);
        if (o.transform.parent == null) now[name] = o.activeSelf ? "shown" : "hidden";
        if (!o.activeInHierarchy) continue;
        if (o.GetComponent<TMP_Text>() is TMP_Text text) now[name + " text"] = $"\"{text.text.TrimEnd('\r')}\" {Hex(text.color)}";
        if (o.GetComponent<SpriteRenderer>() is SpriteRenderer renderer) now[name + " sprite"] = renderer.sprite?.name ?? "none";
        if (o.GetComponent<Image>() is Image image) now[name + " alpha"] = (int)Math.Round(image.color.a * 10) * 10 + "%";
        if (o.GetComponent<Camera>() is Camera camera) now[name + " camera"] = camera.enabled ? "on" : "off";
        if (o.GetComponent<Animator>()?.state is string state) now[name + " animation"] = state;
        if (o.GetComponent<BoxCollider2D>() != null) now[name + " position"] = (int)Math.Round(o.transform.position.x) + " " + (int)Math.Round(o.transform.position.y);
    }
    return now;
}

string Name(GameObject o)
{
    return o.transform.parent == null ? o.name : Name(o.transform.parent.gameObject) + "/" + o.name;
}

string Hex(Color c)
{
    return "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
}
