/*
 * Each test starts from a fresh Scene.Build, which the constructor runs, and plays the game only
 * as the driver does: pressing or holding input actions, turning toward a Scene heading and
 * running 1/60 s frames. Take faces a heading and presses TakeWeapon, and Fire holds Shoot for a
 * span and then lets go. The expected counts follow from 60 frames a second and the gun settings
 * in Scene, such as fireRate 10 and damage 10.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
    static Controls.MainActions Keys => InputManager.instance.controls.Main;
    static UIManager UI => UIManager.instance;
    static Shooting Player => Scene.Player;
    static Gun Rifle => Scene.Rifle;

    public GameTests() => Scene.Build();

    static void Take(float heading)
    {
        Scene.Turn(heading);
        Keys.TakeWeapon.Press();
    }

    static void Fire(float seconds)
    {
        Keys.Shoot.Hold(1);
        Scene.Run(seconds);
        Keys.Shoot.Hold(0);
    }

    [Fact]
    public void TakeWeapon()
    {
        Take(Scene.RifleHeading);
        Assert.Same(Rifle, Player.gun);
        Assert.Same(Player.weaponPos, Rifle.transform.parent);
        Assert.Equal((14, false, true, true), (Rifle.gameObject.layer, Rifle.GetComponent<Collider>().enabled, Rifle.rb.isKinematic, Rifle.animator.enabled));
        Assert.Equal("30", UI.Ammo.text);
    }

    [Fact]
    public void SwapDropsHeldGunWhereOtherLayAndCancelsReload()
    {
        var spot = Scene.Pistol.transform.position;
        Take(Scene.RifleHeading);
        Take(Scene.AmmoHeading);
        Keys.Reload.Press();
        Take(Scene.PistolHeading);
        Scene.Run(3);
        Assert.Same(Scene.Pistol, Player.gun);
        Assert.Equal("Weapons", Rifle.transform.parent.gameObject.tag);
        Assert.Equal(spot, Rifle.transform.position);
        Assert.Equal((9, true, 30), (Rifle.gameObject.layer, Rifle.GetComponent<Collider>().enabled, Rifle.currentPatrons));
    }

    [Fact]
    public void AmmoBoxAddsMagazineUpToThree()
    {
        Take(Scene.AmmoHeading);
        Assert.Equal(60, Player.calibres[1, 1]);
        Player.calibres[1, 1] = 150;
        Take(Scene.AmmoHeading);
        Assert.Equal(180, Player.calibres[1, 1]);
        Take(Scene.AmmoHeading);
        Assert.Equal(180, Player.calibres[1, 1]);
    }

    [Fact]
    public void ShootingAtOrc()
    {
        Take(Scene.RifleHeading);
        Scene.Turn(Scene.OrcHeading);
        Fire(0.5f);
        // 0.5 s is 30 frames, or 5 shots at fireRate 10. With damage 10, that matches 30 − 5 = 25
        // rounds left and 100 − 50 = 50 health.
        Assert.Equal((25, 50f), (Rifle.currentPatrons, Scene.Orc.health));
        Assert.True(Scene.Orc.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.True(AudioManager.instance.sfxSounds[0].source.isPlaying);
        Assert.Contains(Engine.objects, o => o.name == "Impact(Clone)");
        Scene.Run(1);
        Assert.DoesNotContain(Engine.objects, o => o.name == "Impact(Clone)");
        Rifle.currentPatrons = 0;
        Fire(0.5f);
        Assert.Equal(50f, Scene.Orc.health);
    }

    [Fact]
    public void AimingSoftensKick()
    {
        Take(Scene.RifleHeading);
        float Kick(float aim)
        {
            Scene.Run(1);
            Keys.Aim.Hold(aim);
            Fire(1 / 60f);
            // The negative x of the recoil pitch tips forward upward, so its y measures the kick;
            // the random yaw and roll leave that y unchanged. The 1 s run before each shot lets
            // earlier kick ease back.
            return (Player.fpsCam.transform.localRotation * Vector3.forward).y;
        }
        var aimed = Kick(1);
        Assert.Equal(1, Player.weaponPos.GetComponent<Animator>().GetFloat("Aim"));
        Assert.InRange(aimed, 0.001f, Kick(0) - 0.001f);
    }

    [Fact]
    public void ReloadRefillsFromReserve()
    {
        Take(Scene.RifleHeading);
        Take(Scene.AmmoHeading);
        Scene.Turn(Scene.OrcHeading);
        Keys.Reload.Press();
        Fire(1.5f);
        Assert.Equal((60, 30, 100f), (Rifle.currentPatrons, Player.calibres[1, 1], Scene.Orc.health));
        Assert.True(AudioManager.instance.sfxSounds[1].source.isPlaying);
        Scene.Run(1);

        (int, int) Reload(int magazine, int reserve)
        {
            (Rifle.currentPatrons, Player.calibres[1, 1]) = (magazine, reserve);
            Keys.Reload.Press();
            // 2.1 s, or 126 frames, runs past the 2 s reloadTime.
            Scene.Run(Rifle.reloadTime + 0.1f);
            return (Rifle.currentPatrons, Player.calibres[1, 1]);
        }
        // The rows fit a fill to 60 from the reserve, moving min(60 − magazine, reserve): (0, 10)
        // moves 10 to give (10, 0), (30, 10) moves 10 to give (40, 0), and a full 60 moves
        // nothing.
        Assert.Equal((60, 40), Reload(0, 100));
        Assert.Equal((10, 0), Reload(0, 10));
        Assert.Equal((60, 10), Reload(30, 40));
        Assert.Equal((40, 0), Reload(30, 10));
        Assert.Equal((30, 0), Reload(30, 0));
        Assert.Equal((60, 5), Reload(60, 5));
    }

    [Fact]
    public void KillingOrcCountsItAndRemovesIt()
    {
        Take(Scene.RifleHeading);
        Scene.Turn(Scene.OrcHeading);
        // 1.2 s leaves room for about 12 shots at fireRate 10, more than the 10 hits of damage 10
        // that 100 health takes.
        Fire(1.2f);
        Assert.Equal("1", UI.DeadOrcs.text);
        Assert.True(Scene.Orc);
        Scene.Run(Scene.Orc.timeBeforeDestroy);
        Assert.False(Scene.Orc);
    }

    [Fact]
    public void EscPausesAndResumes()
    {
        Take(Scene.RifleHeading);
        var esc = InputManager.instance.UIcontrols.Main.Esc;
        esc.Press();
        Assert.Equal((true, 0f, CursorLockMode.None), (UI.pausePanel.activeSelf, Time.timeScale, Cursor.lockState));
        // With timeScale 0, every frame has deltaTime 0 and Time.time stands still, and holding
        // Shoot is expected to spend no rounds.
        Fire(0.5f);
        Assert.Equal(30, Rifle.currentPatrons);
        esc.Press();
        Assert.Equal((false, 1f, CursorLockMode.Locked), (UI.pausePanel.activeSelf, Time.timeScale, Cursor.lockState));
        Fire(0.1f);
        Assert.True(Rifle.currentPatrons < 30);
    }

    [Fact]
    public void LossStopsGame()
    {
        UI.Loss();
        // Neither Esc press may restart time or re-enable Shoot once Loss has run.
        for (int i = 0; i < 2; i++) InputManager.instance.UIcontrols.Main.Esc.Press();
        Assert.Equal((true, 0f, false), (UI.lossPanel.activeSelf, Time.timeScale, Keys.Shoot.enabled));
    }

    [Fact]
    public void StartReadsCommands()
    {
        // The bare fire has no number, so the driver prints its usage line and fires nothing. The
        // e command takes the rifle, because the rebuilt player faces heading 0, and the rifle
        // keeps 30 rounds.
        Console.SetIn(new StringReader("e\nfire\nwait 1\n"));
        typeof(Scene).Assembly.EntryPoint.Invoke(null, null);
        Assert.Equal(30, Rifle.currentPatrons);
    }

    [Fact]
    public void HudTexts()
    {
        string Ammo(int patrons, int maxPatrons)
        {
            UI.DisplayAmmo(patrons, maxPatrons);
            return UI.Ammo.text;
        }
        Assert.Equal(("0", "7", "7/20"), (Ammo(0, 0), Ammo(7, 0), Ammo(7, 20)));
        UI.DisplayTimer(12.34f);
        Assert.Equal("Наступна хвиля через: 12.3", UI.Timer.text);
        UI.DisplayHealth(80);
        Assert.Equal("80hp", UI.Health.text);
    }

    [Fact]
    public void Sounds()
    {
        var audio = AudioManager.instance;
        Assert.True(audio.musicSounds[0].source.isPlaying);
        var output = new StringWriter();
        Console.SetOut(output);
        audio.SFXPlay("Scream");
        Assert.Contains("Scream", output.ToString());
        Assert.DoesNotContain(audio.sfxSounds, s => s.source.isPlaying);
        audio.SetVolume("Music", 0.5f);
        audio.mixer.GetFloat("Music", out var volume);
        // The mixer is expected to hold 20·log10(0.5), about −6.02, checked to 4 decimal places.
        Assert.Equal(20 * MathF.Log10(0.5f), volume, 4);
    }

    [Fact]
    public void TimeScaleSetsTimeAtStart()
    {
        new GameObject("Slow").AddComponent<TimeScale>().scaleTime = 0.5f;
        Scene.Run(1 / 60f);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void SecondManagerDestroysItself()
    {
        var (audio, ui) = (AudioManager.instance, UI);
        var (audio2, ui2) = (new GameObject("Audio 2").AddComponent<AudioManager>(), new GameObject("UI 2").AddComponent<UIManager>());
        // Both copies get Awake in this frame, and the managers are expected to keep the first
        // instances and destroy the copies. The sweep right after Awake carries out a Destroy with
        // no delay, so both copies convert to false.
        Scene.Run(1 / 60f);
        Assert.Equal((audio, ui), (AudioManager.instance, UI));
        Assert.False(audio2 || ui2);
    }
}
