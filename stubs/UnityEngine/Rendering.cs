// Stand-in for the Unity engine, so that the scripts run here: renderers and textures hold what the
// scripts set on them. Nothing is drawn; the renderer is not rebuilt.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    /// <summary>A blank placeholder with a name.</summary>
    public class Texture : Object { }
}
