// Stands in for the part of Unity's post-processing package (UnityEngine.PostProcessing) that the
// scripts call: the camera's effect renders nothing, and GraphicsUtils.Destroy destroys as Unity does.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
