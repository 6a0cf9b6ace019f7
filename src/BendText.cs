/*
 * Bends a mesh's vertices around an axis from an inspector context-menu command, writing the
 * result back into the object's mesh. The X and Y choices measure length along z and displace x or
 * y; Z measures along x and displaces y. Each run bends the already bent vertices again.
 */
using UnityEngine;

public class BendText : MonoBehaviour
{
    public enum BendAxis
    {
        X,
        Y,
        Z
    };
    public BendAxis axis;
    /// <summary>
    /// Total bend in degrees across the mesh length.
    /// </summary>
    public float rotate=90.0f;
    /// <summary>
    /// 0 to 1 along the mesh, picking the pivot: 0.5 is the centre, 0 and 1 the two ends.
    /// </summary>
    public float fromPosition = 0.5f;
    Mesh mesh;
    Vector3[] vertices;

    [ContextMenu("Bend text")]
    void BendTextNow()
    {
        // Reading MeshFilter.mesh gives this renderer its own mesh instance, so the shared asset
        // is not edited.
        mesh = GetComponent<MeshFilter>().mesh;
        vertices=mesh.vertices;
        if (axis == BendAxis.X)
        {
            float meshLenght = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++)
            {
                // Example: rotate 90, length 2, fromPosition 0.5 gives ext 0; a vertex at z 1, x 0
                // gets degree -22.5 and moves to x ≈ -0.383, z ≈ 0.924.
                float ext = Mathf.Lerp(meshLenght / 2.0f, -meshLenght / 2.0f, fromPosition);
                float vo = vertices[i].z + ext;
                float degree = -rotate / 2.0f * (vo / (meshLenght));
                // Adjusts the distance by the vertex's sideways offset times sin(degree), since
                // cos(90 - degree) equals sin(degree).
                vo = vo - 2.0f * vertices[i].x * Mathf.Cos((90.0f - degree) * Mathf.Deg2Rad);
                vertices[i].x += vo * Mathf.Sin(degree * Mathf.Deg2Rad);
                vertices[i].z = vo * Mathf.Cos(degree * Mathf.Deg2Rad) - ext;
            }
        }
        else if (axis == BendAxis.Y)
        {
            float meshLenght = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++)
            {
                float ext = Mathf.Lerp(meshLenght / 2.0f, -meshLenght / 2.0f, fromPosition);
                float vo = vertices[i].z + ext;
                float degree = -rotate / 2.0f * (vo / (meshLenght));
                vo = vo - 2.0f * vertices[i].y * Mathf.Cos((90.0f - degree) * Mathf.Deg2Rad);
                vertices[i].y += vo * Mathf.Sin(degree * Mathf.Deg2Rad);
                vertices[i].z = vo * Mathf.Cos(degree * Mathf.Deg2Rad) - ext;
            }
        }
        else if (axis == BendAxis.Z)
        {
            float meshLenght = mesh.bounds.size.x;
            for (int i = 0; i < vertices.Length; i++)
            {
                float ext = Mathf.Lerp(meshLenght / 2.0f, -meshLenght / 2.0f, fromPosition);
                float vo = vertices[i].x + ext;
                float degree = -rotate / 2.0f * (vo / (meshLenght));
                vo = vo - 2.0f * vertices[i].y * Mathf.Cos((90.0f - degree) * Mathf.Deg2Rad);
                vertices[i].y += vo * Mathf.Sin(degree * Mathf.Deg2Rad);
                vertices[i].x = vo * Mathf.Cos(degree * Mathf.Deg2Rad) - ext;
            }
        }
        // Vertex edits only take effect once the array is assigned back; the bounds are then
        // recomputed to match.
        mesh.vertices=vertices;
        mesh.RecalculateBounds();
    }
}
