using UnityEngine;
using System.Linq;

public class SpikeOut : MonoBehaviour
{
    GameObject orbitParent;
    float lastSpikeUpdate;


    public SpikeOut ()
    {

    }


    // Use this for initialization
    void Start ()
    {

        //disabling all but the first instance so it acts as a template
        if (gameObject.name == "spikeout") {
            gameObject.GetComponent<PolygonCollider2D> ().enabled = false;
            gameObject.GetComponent<Renderer> ().enabled = false;
            orbitParent = GameObject.Find ("parentout");
        }
        if (gameObject.name != "spikeout") {
            gameObject.GetComponent<PolygonCollider2D> ().enabled = true;
            gameObject.GetComponent<Renderer> ().enabled = true;
            Destroy (this);
        }
    }

    // Update is called once per frame
    void Update ()
    {

        int orbitPosition = System.Convert.ToInt32 (System.Math.Floor (Orbit.currentPosition)); // used to determine rendering boundary

        // Rebuilds after more than 45 positions of movement, or while lastSpikeUpdate is zero,
        // which also means the first build.
        if (System.Math.Abs (orbitPosition - lastSpikeUpdate) > 45F || lastSpikeUpdate == 0F) {
            foreach (Transform child in orbitParent.transform)//deletes previous iteration
                GameObject.Destroy (child.gameObject);
            // Window covers 180 positions before and after the player, bounded by 0 and
            // Orbit.maxPos.
            for (int i = System.Math.Max (orbitPosition - 180, 0); i < System.Math.Min (orbitPosition + 180, Orbit.maxPos); i++) {//renders 360 degree section before/after orbit
                // Block id 2 marks outer spikes; inner spikes use id 1.
                if (Orbit.blockidArray [i] == 2) {
                    GameObject spike = Instantiate (gameObject, orbitParent.transform, false); // orbit out
                    // Angle is the position modulo 360, negated so it matches the inner spikes'
                    // direction.
                    spike.transform.localEulerAngles = new Vector3 (0, 0, -(i % 360));
                }

            }

            lastSpikeUpdate = orbitPosition;
        }

    }
    

}
