using UnityEngine;

public class RingIn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Starts fully transparent, so the ring is hidden until touched.
        gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Fades alpha by 9 per second (0.15 per frame at 60 fps), clamped at 0. A full flash lasts
        // about 0.11 s.
        gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, Mathf.Max(gameObject.GetComponent<Renderer>().material.color.a - Time.deltaTime * 60 * 0.15f, 0));
    }

    public void Touch()
    {
        gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
    }
}
