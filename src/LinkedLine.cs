/*
 * Draws an arched line over a sphere between two Spot positions and animates its textures to show
 * progress. Connect samples points along the straight segment between the spots, scales each to
 * _targetRadius with an extra sine-shaped lift set by arc, and hands them to the LineRenderer;
 * Start does this once unless connected is already true. The renderer's first material is the base
 * line and the second a progress overlay whose texture offset SetState, AnimateLine and LoadLine
 * move. Update scrolls the first material's texture while lineState is Broken.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(LinkedLineNamer), typeof(LineRenderer))]
public class LinkedLine : MonoBehaviour {
    private LineRenderer _lineRenderer;

    public Material materialInactive;
    public Material materialActive;
    public Comet    comet;

    /// <summary>
    /// Points sampled by the last Connect call.
    /// </summary>
    public Vector3[] _points;
    /// <summary>
    /// Straight-line distance between the endpoints; it sets both the sample count and the texture
    /// tiling.
    /// </summary>
    public float     distance;
    /// <summary>
    /// Fractional outward lift, largest near the middle; for example, 0.1 raises the points by up
    /// to about 10 percent.
    /// </summary>
    public float     arc;

    private float _targetRadius = 27.28f;

    private bool _completed;

    public  Spot from;
    public  Spot to;
    public  bool connected;
    private LineState lineState;
    
    #region Monobehaviour

    private void Awake() {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    private void Start() {
        if (from != null && to != null) {
            if (!connected) {
                Connect(from.transform.localPosition, to.transform.localPosition);
            }
        }
    }

    private void Update() {
        switch (lineState) {
            case LineState.Solid:
                break;
            case LineState.Broken:
                // The offset grows by 0.4 per second without bound, so the texture keeps sliding
                // along the line.
                float offset = Time.time * 0.4f;
                _lineRenderer.materials[0].SetTextureOffset("_MainTex", new Vector2(-offset, 0));

                break;
        }
    }

    #endregion

    /// <summary>
    /// Data is stored under the GameObject's name, so each line needs a unique name; LoadLine reads
    /// the same key.
    /// </summary>
    private void SaveLine() {
        string lineData = JsonUtility.ToJson(lineState);
        
        Singleton<SaveAndLoadProxy>.Instance.Save(gameObject.name, lineData);
    }

    /// <summary>
    /// Puts the overlay at offset 1 for Solid and 0.5 for Broken; a NullReferenceException during
    /// loading only logs a warning.
    /// </summary>
    private void LoadLine() {
        try {
            lineState = JsonUtility.FromJson<LineState>(Singleton<SaveAndLoadProxy>.Instance.Load(gameObject.name));

            LineRenderer lineRenderer = GetComponent<LineRenderer>();

            switch (lineState) {
                case LineState.Solid:
                    lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(1,0));
                    break;
                
                case LineState.Broken:
                    lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f,0));
                    break;
            }
        } catch (System.NullReferenceException) {
            Debug.LogWarning("No line data found for line: " + gameObject.name);
        }
    }

    [ContextMenu("Reconnect line")]
    public void Connect() {
        if (from != null && to != null) {
            Connect(from.transform.localPosition, to.transform.localPosition);
        }
    }

    /// <summary>
    /// count is floor(distance) + 2, so there are at least two points. Example: distance 3.7 gives
    /// count 5 and points at t = 0, 0.25, 0.5, 0.75 and 1. At i = 2 the lift is sin(0.4 * pi),
    /// about 0.951, so arc 0.1 scales that point to about 1.095 times _targetRadius.
    /// </summary>
    public void Connect(Vector3 p1, Vector3 p2) {
        distance = Vector3.Distance(p1, p2);
        int count = (int)distance + 2;

        LineRenderer lineRenderer = GetComponent<LineRenderer>();

        lineRenderer.SetVertexCount(count);

        float    delta = count - 1;
        Vector3 _delta = p2 - p1;

        _points = new Vector3[count];

        for (int i = 0; i < count; i++) {
            Vector3 position = p1 + _delta * (i / delta);

            float originalMagnitude = Vector3.Distance(Vector3.zero, position);

            float y = 1 + arc * Mathf.Sin(Mathf.PI * i / count);
            position *= _targetRadius / originalMagnitude * y;

            _points[i] = position;
        }

        lineRenderer.SetPositions(_points);

        lineRenderer.material = materialInactive;
        // Tiling follows the length, for example 7.4 repeats for distance 3.7.
        lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f, 1f);

        connected = true;
    }

    /// <summary>
    /// A completed line hides the base and shows the full overlay at offset 0.5; an incomplete one
    /// shows the base at alpha 0.2 and hides the overlay. The comet is hidden in both cases.
    /// </summary>
    public void SetState(bool completed) {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();

        comet.gameObject.SetActive(false);

        _completed = completed;

        if (completed) {
            lineRenderer.materials[0].SetColor("_TintColor", new Color(1, 1, 1, 0));
            lineRenderer.materials[1].SetColor("_TintColor", new Color(1, 1, 1, 1));
            lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        } else {
            lineRenderer.materials[0].SetColor("_TintColor", new Color(1, 1, 1, 0.2f));
            lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f, 1f);
            lineRenderer.materials[1].SetColor("_TintColor", new Color(1, 1, 1, 0));
        }
    }

    public void FadeIn(float duration) {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // Tweens both the start and end colors of the renderer.
        lineRenderer.DOColor(new Color2(Color.clear, Color.clear), new Color2(Color.white, Color.white), duration);
    }

    public void FadeOut(float duration) {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.DOColor(new Color2(Color.white, Color.white), new Color2(Color.clear, Color.clear), duration);
    }

    /// <summary>
    /// Resets the overlay to offset 0.5 and tweens it to 1 after the delay, the same two values
    /// LoadLine uses for Broken and Solid.
    /// </summary>
    public void AnimateLine(float duration, float delay = 0) {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.materials[0].mainTextureScale = new Vector2(distance * 2f, 1f);
        lineRenderer.materials[1].SetColor("_TintColor", new Color(1, 1, 1, 1));
        lineRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        lineRenderer.materials[1].DOOffset(new Vector2(1, 0), duration).SetDelay(delay);
    }

    public void LineComplete() {
        lineState = LineState.Solid;
        // A zero duration makes the overlay jump to its end offset.
        AnimateLine(0,0);
    }
}
