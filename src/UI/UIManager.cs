/*
 * Keeps a singleton that writes the HUD texts and controls the pause and loss panels. While either
 * panel shows, time, gameplay input and cursor lock are stopped. Other scripts call its Display
 * methods, and Escape presses toggle pause.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Text Timer, DeadOrcs, Health, Ammo;

    public GameObject pausePanel, lossPanel;


    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Both panels start hidden, so the first pause toggle shows the pause panel.
        pausePanel.SetActive(false);
        lossPanel.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        DisplayDeadOrcs();

        InputManager.instance.UIcontrols.Main.Esc.performed += _ => Pause();
    }

    public void DisplayTimer(float time)
    {
        Timer.text = "Наступна хвиля через: " + time.ToString("f1");
    }

    public void DisplayDeadOrcs()
    {
        DeadOrcs.text = (DataManager.instance != null) ? DataManager.instance.score.ToString() : 0.ToString();
    }

    public void DisplayHealth(int health)
    {
        Health.text = health.ToString() + "hp";
    }

    public void DisplayAmmo(int patrons, int maxPatrons)
    {
        // With no reserve only the magazine count is shown, e.g. 7; otherwise both are shown, e.g.
        // 7/30.
        if (maxPatrons == 0)
        {
            if (patrons == 0)
            {
                Ammo.text = "0";
                return;
            }
            Ammo.text = patrons.ToString();
        }
        else
            Ammo.text = patrons.ToString() + '/' + maxPatrons.ToString();
    }

    public void Pause()
    {
        // Pause does nothing once the loss panel shows, so Escape cannot resume time after a loss.
        if (lossPanel.activeSelf)
            return;

        pausePanel.SetActive(!pausePanel.activeSelf);

        if (pausePanel.activeSelf)
            InputManager.instance.controls.Disable();
        else
            InputManager.instance.controls.Enable();

        // Time and cursor follow the panel's new state: pausing freezes time and frees the cursor,
        // and unpausing sets scale 1 and locks the cursor.
        Time.timeScale = (pausePanel.activeSelf == true) ? 0f : 1f;

        Cursor.lockState = (pausePanel.activeSelf == true) ? CursorLockMode.None : CursorLockMode.Locked;
    }

    /// <summary>
    /// Freezes the game the same way pausing does, and the shown loss panel then makes Pause refuse
    /// to toggle.
    /// </summary>
    public void Loss()
    {
        lossPanel.SetActive(true);

        InputManager.instance.controls.Disable();

        Time.timeScale = 0f;

        Cursor.lockState = CursorLockMode.None;
    }
}
