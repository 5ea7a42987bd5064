/*
 * Creates the game's scene objects and prefabs in code. Prefabs fills the prefabs table with the
 * player, its seven guns and their bullets. Build then lays out a scene and reads
 * prefabs["Player"], so Prefabs has to run first. Each object comes from New and gets components
 * through Add, which hands name/value pairs to Set to write the named fields by reflection. Any
 * scene name other than "Menu" builds the game scene, with HUD labels, a ten-row leaderboard and
 * three tagged zones.
 */
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes "Menu" and "Game", and the prefabs that PhotonNetwork.Instantiate finds by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keyed by object name: Explosion, Player and each bullet name from Prefabs; looking up a
    /// missing key throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static void Build(string scene)
    {
        if (scene == "Menu")
        {
            // The nested Add runs first and creates the InputField, which becomes the value of the
            // inputName field.
            Add<PhotonManager>(New("PhotonManager"), "region", "eu", "inputName", Add<InputField>(New("InputName")));
            Add<MenuGun>(New("MenuGun"));
            return;
        }
        GameObject system = New("GameSystem");
        GameObject spawn = New("Spawn");
        GameObject canvas = New("Canvas");
        Label("MagazineText", canvas);
        Label("TextHealth", canvas, "HP: 100");
        Label("TextScore", canvas, "SCORE: 0");
        // player receives the prefab itself, not a copy of it.
        Add<GameSystem>(system, "player", prefabs["Player"], "spawn", spawn.transform, "pingText", Label("PingText", canvas), "FPSText", Label("FPSText", canvas));

        GameObject board = New("Leaderboard");
        GameObject holder = New("PlayerHolder", board);
        // The three arrays run in parallel: index i holds row i + 1, so names[0] is the text Name1
        // inside Slot1.
        var slots = new GameObject[10];
        var names = new Text[10];
        var scores = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            slots[i] = New("Slot" + (i + 1), holder);
            names[i] = Label("Name" + (i + 1), slots[i]);
            scores[i] = Label("Score" + (i + 1), slots[i]);
        }
        Add<Leaderboard>(board, "playerHolder", holder, "refreshRate", 1f, "slots", slots, "nameText", names, "scoreText", scores);

        // New's extra arguments are x, y and tag: the wall sits at (0, 6), ScoreZone at (4, 0) and
        // DeadZone at (-4, 0), each tagged with its own name.
        Add<Collider2D>(New("Wall", null, 0, 6, "Wall"), "size", new Vector2(20, 1));
        Add<Collider2D>(New("ScoreZone", null, 4, 0, "ScoreZone"), "size", new Vector2(2, 2));
        Add<Collider2D>(New("DeadZone", null, -4, 0, "DeadZone"), "size", new Vector2(2, 2));
    }

    public static void Prefabs()
    {
        GameObject explosion = prefabs["Explosion"] = New("Explosion");
        GameObject player = prefabs["Player"] = New("Player", null, 0, 0, "Player");
        Add<PhotonView>(player);
        Add<Collider2D>(player, "size", new Vector2(1, 1));
        PlayerControl control = Add<PlayerControl>(player, "health", 100f, "maxHealth", 100f, "regenSpeed", 1f, "playerName", Label("PlayerName", player));
        GameObject cam = New("Camera", player);
        Camera camera = Add<Camera>(cam);
        Add<CameraMove>(cam);
        // MP5 and M4 stay unset: nothing activates them.
        foreach (string gun in new[] { "Deagle", "Vector", "AK", "M249", "Barret", "Grenade", "Crossbow" })
        {
            // AK gives the object AKBullet tagged AKBullet, Grenade keeps the name Grenade with
            // tag GrenadeBullet, and Crossbow gives CrossbowBullet tagged Bullet.
            string name = gun == "Grenade" ? gun : gun + "Bullet";
            GameObject bullet = prefabs[name] = New(name, null, 0, 0, gun == "Grenade" ? "GrenadeBullet" : gun == "Crossbow" ? "Bullet" : name);
            Add<PhotonView>(bullet);
            Add<Rigidbody2D>(bullet);
            Add<Collider2D>(bullet, "size", new Vector2(0.2f, 0.2f));
            // Only the grenade gets an explosion; the other bullets receive null.
            Add<Bullet>(bullet, "speed", 20f, "lifeTime", 2f, "spreadAngle", 5f, "explosion", gun == "Grenade" ? explosion : null);

            // Each weapon is an inactive child of the player. Set then stores it in the
            // PlayerControl field named after the gun, so every name in the list needs a matching
            // field there.
            GameObject weapon = New(gun, player);
            weapon.SetActive(false);
            Add<Gun>(weapon, "_camera", camera, "magazine", 10, "magazineSize", 10, "startTimeBtwShot", 0.2f, "reloadTime", 1f,
                "shoot", Add<ParticleSystem>(weapon), "bullet", bullet, "shotPoint", New("ShotPoint", weapon, 1).transform);
            Set(control, gun, weapon);
        }
        // Reads control.AK, which the loop above set, so this call has to follow the loop.
        Add<IsMine>(player, "_playerControl", control, "_gun", control.AK.GetComponent<Gun>(), "_camera", cam);
    }

    /// <summary>
    /// With a null parent the object is a root; x and y are local to the parent when one is given.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        return Add<Text>(New(name, parent), "text", text);
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        return Set(go.AddComponent<T>(), fields);
    }

    // Sets serialized fields, private ones too, as the editor's inspector does.
    static T Set<T>(T component, params object[] fields)
    {
        // fields alternates name and value, so ("speed", 20f, "lifeTime", 2f) sets two fields. An
        // odd count runs past the end of the array, and a name missing from the runtime type makes
        // GetField return null, so the SetValue call throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            component.GetType().GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, fields[i + 1]);
        }
        return component;
    }
}
