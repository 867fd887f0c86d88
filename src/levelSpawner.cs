using UnityEngine;

public class levelSpawner : MonoBehaviour
{
    public GameObject level;
    public Vector3 correctionPos;

    // Once the line is in, the level moves to where the fight is played.
    public void setCorrection()
    {
        iTween.MoveTo(level, correctionPos, 1);
    }
}
