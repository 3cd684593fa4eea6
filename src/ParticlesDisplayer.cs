/*
 * Forwards particle requests to a ParticlesPlayer after moving the image to a world position, and
 * ResetPosition puts it back at its anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticlesDisplayer : MonoBehaviour
{
    public ParticlesPlayer player;
    public RectTransform imageTransform;

    public void ResetPosition(){
        imageTransform.anchoredPosition = new Vector2(0, 0);
    }

    public void MoveToPosition(Vector3 pos){
        imageTransform.position = pos;
    }

    public void ShowParticles(int count, Vector3 pos, Material material) {
        MoveToPosition(pos);
        player.ShowParticles(count);
        player.SetParticlesMaterial(material);
    }
}
