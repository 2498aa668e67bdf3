using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Replaces the mask sprite's outline with random points inside the sprite rect, one per original
/// vertex, while keeping the original triangle indices.
/// </summary>
public class SpriteModifier : MonoBehaviour
{
    //---------------------------------------------
    // EXPOSED VARIABLES
    //---------------------------------------------
    [SerializeField] SpriteMask mask;

    //---------------------------------------------
    // PRIVATE VARIABLES
    //---------------------------------------------
    Sprite maskSprite;

    //---------------------------------------------
    private void Start()
    {
        maskSprite = mask.sprite;
        ChangeSprite();
    }

    //---------------------------------------------
    void ChangeSprite()
    {
        Vector2[] vertices = maskSprite.vertices;
        ushort[] triangles = maskSprite.triangles;

        Debug.Log("Vertices : ");
        foreach (var v in vertices)
        {
            // Logs the original geometry before it is overwritten.
            Debug.Log(v);
        }
        Debug.Log("Triangles : ");
        foreach (var t in triangles)
        {
            Debug.Log(t);
        }

        vertices = new Vector2[vertices.Length];
        for(int i = 0; i < vertices.Length; i ++)
        {
            vertices[i].x = UnityEngine.Random.Range(0.0f, maskSprite.rect.width);
            vertices[i].y = UnityEngine.Random.Range(0.0f, maskSprite.rect.height);
        }

        // The triangle indices are kept from the original sprite, so the new vertex array keeps
        // the original length to stay addressable by every index.
        maskSprite.OverrideGeometry(vertices, triangles);
    }

}
