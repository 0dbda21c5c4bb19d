using UnityEngine;

// Sets the current render queue of a material that is different
// than the one in the shader.
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
    /// <summary>
    /// Queue per material slot; 3019 is just above Unity's Transparent queue (3000). Extra slots in
    /// either array are ignored.
    /// </summary>
    [SerializeField]
    protected int[] m_queues = new int[]{3019};

    protected void Awake() {
        // Renderer.materials returns instanced copies, so only this renderer changes.
        Material[] mats = GetComponent<Renderer>().materials;
        for (int i = 0; i < mats.Length && i < m_queues.Length; ++i) {
            mats[i].renderQueue = m_queues[i];
        }
    }
}
