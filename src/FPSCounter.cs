/*
 * Draws two on-screen labels: the current frame time and rate, refreshed every refreshRate
 * seconds, and the average of all such snapshots. Update keeps a smoothed frame time and the
 * latest instantaneous rate, and OnGUI reads them, so the shown values lag by up to one refresh
 * period.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{



    public Color textColor;
    public float refreshRate;
    public FPSCounterAnchor anchor = FPSCounterAnchor.TopLeft;

    private float timer;
    private float deltaTime = 0.0f;
    private string averageText, fpsText = string.Empty;
    private float averageFPS = 0.0f, averageMs = 0.0f;
    private int refreshed = 0;
    private float fps;

    void Update()
    {
        // Exponential moving average: each frame moves the stored value 10% toward the new delta,
        // e.g. 0.016 with a 0.026 frame gives 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        timer += Time.deltaTime * 1;

        fps = (1.0f / Time.deltaTime);
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        var style = new GUIStyle();

        // The division is done in int arithmetic before conversion: a 1080-pixel screen gives 2160
        // / 100 = 21 pixels per line.
        float height = h * 2 / 100;
        Rect rect = new Rect();
        Rect rect2 = new Rect();
        if (anchor == FPSCounterAnchor.TopLeft)
        {
            rect = new Rect(5, 0, w, height);
            rect2 = new Rect(5, height, w, height);
        }
        else if (anchor == FPSCounterAnchor.BottomLeft)
        {
            rect = new Rect(5, h - (height * 2 + 5), w, height);
            rect2 = new Rect(5, h - (height + 5), w, height);
        }

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = textColor;
        float ms = deltaTime * 1000.0f;

        if (timer >= refreshRate)
        {
            fpsText = string.Format("Current: {0:0.0} ms ({1:0.} fps)", ms, fps);
            refreshed++;
            averageMs += ms;
            averageFPS += fps;
            timer = 0;
        }

        averageText = string.Format("Average: {0:0.0} ms ({1:0.} fps)", (averageMs / refreshed), (averageFPS / refreshed));
        GUI.Label(rect, fpsText, style);
        GUI.Label(rect2, averageText, style);
    }
}
