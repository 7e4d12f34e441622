/*
 * Keeps the first instance as a global singleton holding a score; AddScore adds one and has
 * UIManager redraw the dead-orc text.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public int score;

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

        DontDestroyOnLoad(gameObject);
    }

    public void AddScore()
    {
        score++;

        UIManager.instance.DisplayDeadOrcs();
    }
}
