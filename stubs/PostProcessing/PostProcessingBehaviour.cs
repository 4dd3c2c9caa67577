// Stands in for Unity's Post Processing Stack v1 camera component
// (UnityEngine.PostProcessing.PostProcessingBehaviour): draws nothing, holds its Behaviour.enabled.

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
