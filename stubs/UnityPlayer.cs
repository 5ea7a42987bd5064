// Stand-in for the Unity player: starts game 1 in the Menu scene, reads the input lines of ../shared/design.md
// from standard input, runs the frames of every game and prints what `show` asks for.
using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public static class UnityPlayer
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        World.all.Clear();
        World.current = null;
        PhotonNetwork.Reset();
        PlayerPrefs.prefs = null;
        Scenes.Prefabs();
        World game = Open(1);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] word = line.Trim().Split(' ', 2);
            string rest = word.Length > 1 ? word[1] : "";
            float[] xy = rest.Split(' ').Where(w => w != "").Select(w => float.TryParse(w, out float f) ? f : 0).ToArray();
            World.current = game;
            switch (word[0])
            {
                case "player": game = World.all.FirstOrDefault(w => w.number == xy[0]) ?? Open((int)xy[0]); break;
                case "type": game.Live.Select(o => o.GetComponent<InputField>()).FirstOrDefault(f => f != null)?.text = rest; break;
                case "click": game.Live.SelectMany(o => o.comps.OfType<MonoBehaviour>()).FirstOrDefault(b => b.enabled && b.GetType().GetMethod(rest) != null)?.Send(rest); break;
                case "hold": game.held.Add(Enum.Parse<KeyCode>(rest)); game.fresh.Add(Enum.Parse<KeyCode>(rest)); break;
                case "release": game.held.Remove(Enum.Parse<KeyCode>(rest)); break;
                case "axis": game.axis = new Vector2(xy[0], xy[1]); break;
                case "mouse": game.mouse = new Vector2(xy[0], xy[1]); break;
                // Frames run only here, round(seconds × 60) of them for every world in turn, where
                // the Unity player runs frames continuously.
                case "wait": for (int i = (int)MathF.Round(xy[0] * Application.targetFrameRate); i > 0; i--) World.all.ForEach(w => w.Frame()); break;
                case "show":
                    foreach (GameObject o in game.Live.Where(o => o.transform.parent == null)) Console.WriteLine(o.name + " " + o.transform.position);
                    foreach (Text t in game.Live.SelectMany(o => o.comps.OfType<Text>())) Console.WriteLine(t.name + ": " + t.text);
                    break;
            }
        }
        foreach (World w in World.all)
        {
            World.current = w;
            PhotonNetwork.Quit();
        }
    }

    static World Open(int number)
    {
        World.current = new World(number);
        Scenes.Build("Menu");
        World.current.Frame();
        return World.current;
    }
}
