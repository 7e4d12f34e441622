/*
 * Drives the scene from standard input, one command per line, until input ends. Key commands press
 * or hold the game's input actions, while turn and wait change the player's facing or run frames.
 * After each accepted command, one more 1/60 s frame runs and a line is printed with the HUD ammo
 * and dead-orc texts and whether the pause or loss panel is showing.
 */
using System;
using System.Globalization;

static class Program
{
    static void Main()
    {
        Scene.Build();
        var keys = InputManager.instance.controls.Main;
        bool aiming = false;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing number throws IndexOutOfRangeException and a non-number throws
            // FormatException; both lead to the usage line below.
            float Arg() => float.Parse(a[1], CultureInfo.InvariantCulture);
            try
            {
                switch (a.Length > 0 ? a[0] : "")
                {
                    case "e": keys.TakeWeapon.Press(); break;
                    case "r": keys.Reload.Press(); break;
                    case "fire": var s = Arg(); keys.Shoot.Hold(1); Scene.Run(s); keys.Shoot.Hold(0); break;
                    case "aim": keys.Aim.Hold((aiming = !aiming) ? 1 : 0); break;
                    case "esc": InputManager.instance.UIcontrols.Main.Esc.Press(); break;
                    case "turn": Scene.Turn(Arg()); break;
                    case "wait": Scene.Run(Arg()); break;
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
            {
                Console.WriteLine("commands: e | r | fire S | aim | esc | turn DEG | wait S");
                continue;
            }
            Scene.Run(1 / 60f);
            var ui = UIManager.instance;
            Console.WriteLine($"> {line}: Ammo {ui.Ammo.text}, DeadOrcs {ui.DeadOrcs.text}"
                + (ui.pausePanel.activeSelf ? ", paused" : "") + (ui.lossPanel.activeSelf ? ", lost" : ""));
        }
    }
}
