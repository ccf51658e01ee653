/*
 * An image effect that passes a target's screen position and a radius to a shader material, then
 * blits each camera frame through it.
 */
using UnityEngine;

public class CameraSpot : MonoBehaviour
{
    public float SpotRadius = 0.1f;
    public Transform SpotTarget;
    public Shader shader;
    private Material mat;

    private void Start()
    {
        mat = new Material(shader);
        mat.hideFlags = HideFlags.HideAndDontSave;
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        Vector4 pos = Vector4.zero;

        if (SpotTarget)
        {
            Vector3 tempPos = gameObject.camera.WorldToViewportPoint(SpotTarget.position);
            // Maps viewport 0..1 to -1..1 with y flipped; viewport (0.75, 0.25) becomes (0.5,
            // 0.5). With no target the position stays zero.
            pos = new Vector4((tempPos.x - 0.5f) * 2, (tempPos.y - 0.5f) * -2, 0, 0);
        }

        mat.SetVector("_SpotPos", pos);
        mat.SetFloat("_Radius", SpotRadius);
        Graphics.Blit(src, dst, mat);
    }
}
