using UnityEngine;

public class RingOut : MonoBehaviour
{
    public RingOut ()
    {

    }

    // Use this for initialization
    void Start ()
    {
        gameObject.GetComponent<Renderer> ().material.color = new Color (1F, 1F, 1F, 0F);//resets color immedietly after game startup
    }

    // Update is called once per frame
    void Update ()
    {
        // Alpha drops by 9 per second (0.15 per frame at 60 fps), so a full flash fades out in
        // about 0.11 s and stays clamped at zero.
        gameObject.GetComponent<Renderer> ().material.color = new Color (1F, 1F, 1F, System.Math.Max (gameObject.GetComponent<Renderer> ().material.color.a - Time.deltaTime * 60F * 0.15F, 0F));
    }

    public void Touch ()
    {
        gameObject.GetComponent<Renderer> ().material.color = new Color (1F, 1F, 1F, 1F);
    } 

}
