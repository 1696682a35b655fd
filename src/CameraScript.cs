/*
 * Each physics tick, places the camera behind the followed cube and widens its field of view with
 * the leader's speed. It pulls back further when there are more side cubes or the leader is
 * faster, never beyond max_distance. Nothing moves while GameManagerScript has no Leader.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public Transform player;
    public GameObject follow_cube;
    public float dezooming_factor;//higher = faster dezoom
    public float distance;//distance des objets quand le cube est a l'arret
    public float max_distance;//distance des objets quand le cube va a fond
    float z_pos;
    public float debug;
    float fov = 60.0f;
    Vector3 destination = Vector3.zero;

    void FixedUpdate()
    {
        player = follow_cube.transform;
        // Shadow distance is 11 times the camera-to-player distance minus 50; a distance of 20
        // gives 170.
        QualitySettings.shadowDistance = Vector3.Distance(player.transform.position, transform.position) * 11f - 50f;


        if (GetComponent<GameManagerScript>().Leader != null)
        {
            // The target back-off is distance, plus 1.5 per side cube, plus speed times
            // dezooming_factor/10. For example, 10 + 2 cubes + speed 50 with factor 2 gives 10 + 3
            // + 10 = 23.
            z_pos = Mathf.Lerp(z_pos, distance + GetComponent<GameManagerScript>().SideCubes.Count*1.5f + GetComponent<GameManagerScript>().Leader.GetComponent<SnowballScript>().real_speed * (dezooming_factor / 10), Time.deltaTime * 3);

            if (z_pos > max_distance)
            {
                z_pos = max_distance;
            }

            destination = new Vector3(player.transform.position.x, 5 + player.transform.position.y + GetComponent<GameManagerScript>().Leader.GetComponent<SnowballScript>().real_speed / 10, player.transform.position.z - z_pos);
            // The lerp factor scales with speed, so at speed 0 the camera holds still and it
            // follows more tightly as speed rises.
            transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * GetComponent<GameManagerScript>().Leader.GetComponent<SnowballScript>().real_speed / 10);


            // The field of view equals the leader's speed clamped to 60..110 and is eased in
            // slowly.
            fov = GetComponent<GameManagerScript>().Leader.GetComponent<SnowballScript>().real_speed;
            if (fov < 60)
                fov = 60;
            if (fov > 110)
                fov = 110;
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, fov, Time.deltaTime * 0.25f);
        }
    }
}
