/*
 * Groups the four gameplay input actions under Main so they can be enabled or disabled together;
 * InputManager creates one and enables it.
 */
using UnityEngine.InputSystem;

public class Controls
{
    public MainActions Main = new MainActions();

    public class MainActions
    {
        public InputAction TakeWeapon = new InputAction(), Reload = new InputAction(), Aim = new InputAction(), Shoot = new InputAction();
    }

    public void Enable()
    {
        Main.TakeWeapon.Enable();
        Main.Reload.Enable();
        Main.Aim.Enable();
        Main.Shoot.Enable();
    }

    public void Disable()
    {
        Main.TakeWeapon.Disable();
        Main.Reload.Disable();
        Main.Aim.Disable();
        Main.Shoot.Disable();
    }
}
