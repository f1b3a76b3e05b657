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
        Vector3[] m_positions = new Vector3[0];

        public int positionCount => m_positions.Length;
        public void SetPositions(Vector3[] positions) { m_positions = (Vector3[])positions.Clone(); }
    }
}
