/*
 * Stores its starting position in ResetPos, and BiomeManager.ChangeBiome puts it back there.
 */
using UnityEngine;

public class BiomeCamera : MonoBehaviour
{
    public Vector3 ResetPos;
    public Vector3 StartPos;
    public bool move;

    void Start()
    {
        ResetPos = transform.position;
    }


    void Update()
    {
        if (move)
        {
            
        }
    }
}
