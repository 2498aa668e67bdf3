using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Replaces the mask sprite's outline with ten random points in the range -1 to 1 while keeping the
/// original triangle indices.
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

        vertices = new Vector2[10];
        for(int i = 0; i < 10; i ++)
        {
            vertices[i].x = UnityEngine.Random.Range(-1.0f, 1.0f);
            vertices[i].y = UnityEngine.Random.Range(-1.0f, 1.0f);
        }

        // The triangle indices are kept from the original sprite, so every index must stay below
        // 10 to address the new vertex array.
        maskSprite.OverrideGeometry(vertices, triangles);
    }

}
