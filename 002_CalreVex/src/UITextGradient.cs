/*
 * Multiplies each vertex colour of the attached graphic by a two-colour gradient whose direction
 * is set by m_angle in degrees. It leaves the mesh untouched while the component is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    [Range(-180f, 180f)]
    public float m_angle = 0f;
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled)
            return;

        var rectTransform = graphic.rectTransform;
        var rect = rectTransform.rect;

        float rad = m_angle * Mathf.Deg2Rad;
        float sin = Mathf.Sin(rad);
        float cos = Mathf.Cos(rad);

        var centerPoint = new Vector2(0.5f, 0.5f);

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);

            // The index i % 4 treats the mesh as quads. Each corner is rotated about (0.5, 0.5).
            var position = UIGradientUtils.Rotate(UIGradientUtils.VerticePositions[i % 4] - centerPoint, cos, sin) + centerPoint;

            // Rotated y = 0 gives m_color2 and y = 1 gives m_color1.
            vertex.color *= Color.Lerp(m_color2, m_color1, position.y);
            vh.SetUIVertex(vertex, i);
        }
    }
}
