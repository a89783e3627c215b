using UnityEngine;
using UnityEngine.SceneManagement;

public class Variables : MonoBehaviour
{
    public static bool official = true;
    public static int levelID = 1;
    public static int attempts = 1;
    static bool created = false;
    // The level server's address: the environment variable LEVEL_SERVER, else the game's own server.
    public static string levelServer => System.Environment.GetEnvironmentVariable ("LEVEL_SERVER") ?? "https://levels.example";


    // Use this for initialization
    void Start ()
    {
	
    }
	
    // Update is called once per frame
    void Update ()
    {
	
    }

	void Awake()
	{
        
		// The static flag makes the first instance persist and load the menu once; copies met on
		// later scene loads destroy themselves.
		if (!created) {
			DontDestroyOnLoad (this.gameObject);
			SceneManager.LoadScene ("MenuScene", LoadSceneMode.Single);
			created = true;
		} else {
			Destroy (this.gameObject);
		}
	}


}
