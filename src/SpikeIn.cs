using UnityEngine;

public class SpikeIn : MonoBehaviour
{
    GameObject orbitParent;
    float lastSpikeUpdate;

    public SpikeIn ()
    {
        
    }

    // Use this for initialization
    void Start ()
    {

        //disabling all but the first instance so it acts as a template
        if (gameObject.name == "spikein") {
            gameObject.GetComponent<PolygonCollider2D> ().enabled = false;
            gameObject.GetComponent<Renderer> ().enabled = false;
            orbitParent = GameObject.Find ("parentin");
        }
        if (gameObject.name != "spikein") {
            gameObject.GetComponent<PolygonCollider2D> ().enabled = true;
            gameObject.GetComponent<Renderer> ().enabled = true;
            // Clones keep only their collider and renderer; removing this script stops them
            // spawning spikes themselves.
            Destroy (this);
        }
    }

    // Update is called once per frame
    void Update ()
    {

        int orbitPosition = System.Convert.ToInt32 (System.Math.Floor (Orbit.currentPosition)); // used to determine rendering boundary

        // Rebuilds only after the player moves more than 45 positions, keeping a 135-position
        // margin before the window edge; zero also forces the first build.
        if (System.Math.Abs (orbitPosition - lastSpikeUpdate) > 45F || lastSpikeUpdate == 0F) {
            foreach (Transform child in orbitParent.transform)//deletes previous iteration
                GameObject.Destroy (child.gameObject);
            // Window spans 180 positions either side of the player, clipped to 0 and to
            // Orbit.maxPos, so blockidArray is never read out of range.
            for (int i = System.Math.Max (orbitPosition - 180, 0); i < System.Math.Min (orbitPosition + 180, Orbit.maxPos); i++) {//renders 360 degree section before/after orbit
                if (Orbit.blockidArray [i] == 1) {
                    GameObject spike = Instantiate (gameObject, orbitParent.transform, false); // orbit in
                    // Index modulo 360 maps a level position onto the ring angle, negated so
                    // positions advance clockwise.
                    spike.transform.localEulerAngles = new Vector3 (0F, 0F, -(i % 360));

                }

            }

            lastSpikeUpdate = orbitPosition;
        }

    }


}
