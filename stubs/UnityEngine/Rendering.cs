// Stands in for UnityEngine's 2D rendering: Sprite, Renderer, SpriteRenderer, MeshRenderer, LineRenderer. Nothing is drawn; the values are kept.
namespace UnityEngine
{
    // An image asset. The art is missing here, so a sprite is blank: a name and its pixel rect (empty unless set).
    public class Sprite : Object
    {
        public Rect rect;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        // The drawn size in local units (what the sprite's art would give); the host sets it.
        public Vector2 size;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public int numCornerVertices;
        Vector3[] m_positions = new Vector3[2];

        public int positionCount { get => m_positions.Length; set => System.Array.Resize(ref m_positions, value); }
        // Sets as many points as positionCount holds.
        public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, m_positions, System.Math.Min(positions.Length, m_positions.Length)); }
    }
}
