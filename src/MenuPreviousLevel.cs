using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuPreviousLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
        // Steps backward and wraps. Adding Length - 2 keeps the operand non-negative: with 3
        // levels, 1 becomes 3.
        MenuOrbit.currentlevel = ((MenuOrbit.currentlevel + MenuOrbit.levels.Length - 2) % (MenuOrbit.levels.Length)) + 1;
    }
}
