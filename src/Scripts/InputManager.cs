/*
 * Keeps the first instance as a global singleton, which in Awake creates the gameplay and UI
 * action sets and enables both; later copies destroy their own object.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    public Controls controls;

    public UIControls UIcontrols;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        controls = new Controls();
        UIcontrols = new UIControls();

        controls.Enable();
        UIcontrols.Enable();
    }
}
