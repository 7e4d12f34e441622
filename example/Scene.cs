/*
 * Builds the playable world from nothing. It resets the engine and adds the audio, UI, input, data
 * and time-scale managers, plus a player with a camera, recoil and a weapon holder. It also adds
 * two guns on a tagged table, an ammo box and an orc, each set out from the origin along a fixed
 * heading with a sphere collider. It ends with one frame, so the new behaviours run Awake and
 * Start before anyone reads their singletons. After that, Turn and Run are how callers change the
 * facing and advance time.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Headings in degrees about the vertical axis. Place sets each object out along its heading,
    /// so Turn with the same value faces it.
    /// </summary>
    public const float RifleHeading = 0, PistolHeading = 30, AmmoHeading = -90, OrcHeading = 90;

    public static Shooting Player;
    public static Gun Rifle, Pistol;
    public static Target Orc;

    public static void Build()
    {
        Engine.Reset();

        var audio = Add<AudioManager>("Audio Manager");
        audio.mixer = new AudioMixer();
        audio.musicSounds = new[] { Sound("NightTheme", true) };
        audio.sfxSounds = new[] { Sound("Fire", false), Sound("Reload", false) };

        var ui = Add<UIManager>("UI Manager");
        ui.Timer = Add<Text>("Timer");
        ui.DeadOrcs = Add<Text>("Dead Orcs");
        ui.Health = Add<Text>("Health");
        ui.Ammo = Add<Text>("Ammo");
        ui.pausePanel = new GameObject("Pause Panel");
        ui.lossPanel = new GameObject("Loss Panel");

        Add<InputManager>("Input Manager");
        Add<DataManager>("Data Manager");
        Add<TimeScale>("Time Scale");

        Player = Add<Shooting>("Player");
        var cam = Add<Camera>("Main Camera", Player.transform);
        cam.gameObject.tag = "MainCamera";
        cam.gameObject.AddComponent<Recoil>();
        Player.weaponPos = Add<Animator>("Weapon Holder", cam.transform).transform;
        Player.takeWeaponRange = 3;
        Player.weaponMask = 1 << 9;
        Player.ammoMask = 1 << 10;
        // Bit n stands for layer n: the guns lie on layer 9 and the ammo box on 10, and hits reach
        // layers 0 and 8, the orc's layer.
        Player.hitMask = 1 << 0 | 1 << 8;

        var table = new GameObject("Table") { tag = "Weapons" };
        Rifle = Weapon("AK-74", "5.45mm", 30, RifleHeading, table.transform);
        Pistol = Weapon("Pistol", "9mm", 12, PistolHeading, table.transform);

        Place(Add<Ammo>("Ammo Box"), AmmoHeading, 2, 10, 0.5f).CaliberName = "5.45mm";

        Orc = Place(Add<Target>("Orc"), OrcHeading, 8, 8, 1);
        Orc.gameObject.AddComponent<Rigidbody>();
        (Orc.health, Orc.timeBeforeDestroy) = (100, 2);

        Engine.Frame(1 / 60f);
    }

    public static void Turn(float heading) => Player.transform.rotation = Quaternion.Euler(0, heading, 0);

    public static void Run(float seconds)
    {
        // Seconds become whole 1/60 s frames by rounding: 0.5 gives 30 frames, 2.1 gives 126, and
        // anything under 1/120 gives none.
        for (int i = 0; i < (int)System.MathF.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
    }

    static Sound Sound(string name, bool loop) => new Sound
    {
        name = name, clip = new AudioClip { name = name }, group = new AudioMixerGroup(), volume = 1, pitch = 1, loop = loop
    };

    static Gun Weapon(string name, string caliber, int patrons, float heading, Transform table)
    {
        var gun = Place(Add<Gun>(name, table), heading, 2, 9, 0.3f);
        gun.rb = gun.gameObject.AddComponent<Rigidbody>();
        gun.animator = gun.gameObject.AddComponent<Animator>();
        gun.animator.enabled = false;
        (gun.muzzleFlashPos = new GameObject("Muzzle").transform).SetParent(gun.transform, false);
        (gun.impactEffect, gun.MuzzleFlashEffect) = (new GameObject("Impact"), new GameObject("Muzzle Flash"));
        (gun.Caliber, gun.currentPatrons) = (caliber, patrons);
        (gun.fireRate, gun.range, gun.damage, gun.impactForce, gun.reloadTime) = (10, 50, 10, 5, 2);
        gun.recoil = new Vector3(2, 1, 0.5f);
        gun.aimRecoil = new Vector3(0.5f, 0.25f, 0.1f);
        return gun;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        return o.AddComponent<T>();
    }

    static T Place<T>(T c, float heading, float distance, int layer, float radius) where T : Component
    {
        // Rotates (0,0,1) by the heading about y and scales it by the distance: heading 90 at
        // distance 8 puts the orc at about (8,0,0).
        c.transform.position = Quaternion.Euler(0, heading, 0) * Vector3.forward * distance;
        c.gameObject.layer = layer;
        c.gameObject.AddComponent<Collider>().radius = radius;
        return c;
    }
}
