/*
 * In Awake, gives each material on this renderer the render queue at the same index; surplus
 * queues or materials are left alone.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    protected int[] m_queues = new int[]{3000};
    protected void Awake()
    {
        Material[] materials = renderer.materials;
        for(int i = 0; i < materials.Length && i < m_queues.Length; ++i)
        {
            materials[i].renderQueue = m_queues[i];
        }
    }
}
