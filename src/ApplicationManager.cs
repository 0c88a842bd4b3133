using UnityEngine;

// Sets some app wide settings.
public class ApplicationManager : MonoBehaviour
{
    /// <summary>
    /// Runs once on load, so every scene afterwards targets 60 frames per second unless something
    /// else changes the value.
    /// </summary>
    private void Awake()
    {
        // Set the number of frames Unity tries to get to
        // I assume having this higher means a smoother experience, but at the cost of more CPU intensive rendering
        Application.targetFrameRate = 60;
    }
}
