using UnityEngine;

public class GameCamera : MonoBehaviour
{
    Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // Copied every frame, so inverse-mode switches and resets show at once.
        cam.backgroundColor = Group.backgroundColor;
    }
}
