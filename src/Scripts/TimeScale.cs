using UnityEngine;

public class TimeScale : MonoBehaviour
{
    public float scaleTime = 1f;

    // Start is called before the first frame update
    void Start()
    {
        // Sets the global time scale once. UIManager.Pause and Loss later overwrite it with 0 or
        // 1.
        Time.timeScale = scaleTime;
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
