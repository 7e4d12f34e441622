/*
 * Holds the one UI input action, Esc, under Main and enables it.
 */
using UnityEngine.InputSystem;

public class UIControls
{
    public MainActions Main = new MainActions();

    public class MainActions
    {
        public InputAction Esc = new InputAction();
    }

    public void Enable()
    {
        Main.Esc.Enable();
    }
}
