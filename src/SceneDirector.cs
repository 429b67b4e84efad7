using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class SceneDirector : MonoBehaviour
{
    private AssetBundle myLoadedAssetBundle;
    private string[] scenePaths;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void playGame()
    {
        // Build index 1 is the play scene and 2 the win scene, so the scene order in the build
        // settings must match.
        SceneManager.LoadScene(1);
    }
    public void winGame()
    {
        SceneManager.LoadScene(2);
    }
}
