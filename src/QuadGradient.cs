using UnityEngine;

// update the vertex colors, adding gradient to the specified quad mesh
public class QuadGradient : MonoBehaviour
{
    public Color topColor = Color.black;
    public Color bottomColor = Color.white;

    void Start()
    {
        UpdateColors();
    }

    public void UpdateColors()
    {
        // MeshFilter.mesh gives this renderer its own mesh instance, so other objects sharing the
        // quad keep their colors.
        Mesh quadMesh = GetComponent<MeshFilter>().mesh;
        // Needs at least four vertices; which corner is top or bottom follows the mesh's vertex
        // order.
        Color[] colors = new Color[quadMesh.vertices.Length];

        // assign colors to corners of quad
        colors[0] = topColor;
        colors[1] = bottomColor;
        colors[2] = topColor;
        colors[3] = bottomColor;

        quadMesh.colors = colors;
    }
}
