/*
 * Shows a localized spot name on a TextMeshPro label that fades with distance from
 * ClusterDetector.Pointer. The label is hidden while a cluster animation runs or user input is
 * locked. SetSpotName builds the text, and Update recomputes the alpha every frame.
 */
using TMPro;
using UnityEngine;

public class SpotText : MonoBehaviour
{
    public TextMeshPro TMProSpotName;

    private float solidDistance = 2;
    private float baseDistance = 4;

    private bool checkDistance = true;

    // Update is called once per frame
    private void Update()
    {
        if (ClusterAnimationManager.IsActive || WorldManager.UserInputLocked)
        {
            FadeOut();
        }
        else
        {
            if (checkDistance)
            {
                // Subtracts 4 and clamps the result to at least 2, so alpha = 2/distance. The
                // label is fully opaque within 6 units; at 10 units, the distance becomes 6 and
                // alpha is 1/3.
                var distance = Vector3.Distance(ClusterDetector.Pointer, transform.position) - baseDistance;
                if (distance < solidDistance) distance = solidDistance;

                var alpha = solidDistance/distance;

                if (TMProSpotName != null)
                    TMProSpotName.color = new Color(1, 1, 1, alpha);
            }
        }
    }

    public void SetSpotName(string key, bool ticket = false, string additives = "")
    {
        TMProSpotName.font = TMPFontManager.instance.GetCurrentFont();

        // Non-empty additives follow the upper-cased name after " - "; for example, a name
        // "harbor" and additives "2" give "HARBOR - 2".
        if (additives != string.Empty)
        {
            if (TMProSpotName != null)
                TMProSpotName.text = LanguageManager.GetText(key).ToUpper() + " - " + additives;
        }
        else
        {
            if (TMProSpotName != null)
                TMProSpotName.text = LanguageManager.GetText(key).ToUpper();
        }

        // Appends a TextMeshPro inline sprite named ticket after the name.
        if (ticket)
            if (TMProSpotName != null)
                TMProSpotName.text += "<sprite name=ticket>";
    }

    private void FadeOut()
    {
        // Alpha is written only while it is nonzero, so repeated frames leave an already-hidden
        // label alone.
        if (TMProSpotName != null)
            if (TMProSpotName.color.a != 0)
                if (TMProSpotName != null)
                    TMProSpotName.color = new Color(1, 1, 1, 0);
    }
}
