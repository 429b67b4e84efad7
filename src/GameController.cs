/*
 * Keeps each planet's sprite in step with its charge, checks the win condition every frame,
 * toggles the instructions panel and forwards sound requests to AudioControl. Asteroids reach it
 * through the object name GameController, so they need no inspector reference.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    [SerializeField] private PlanetClass firePlanet;
    [SerializeField] private PlanetClass icePlanet;
    [SerializeField] private PlanetClass machinePlanet;
    [SerializeField] private PlanetClass lifePlanet;
    [SerializeField] private GameObject instructions;
    [SerializeField] private AudioControl AudioCon;
    [SerializeField] private SceneDirector SceneD;
    
    [SerializeField] private Sprite[] Fire = new Sprite[3];
    [SerializeField] private Sprite[] Ice = new Sprite[3];
    [SerializeField] private Sprite[] Life = new Sprite[3];
    [SerializeField] private Sprite[] Machine = new Sprite[3];
    
    private bool instructionsVisible;
    SpriteRenderer firePlanetRenderer;
    SpriteRenderer icePlanetRenderer;
    SpriteRenderer lifePlanetRenderer;
    SpriteRenderer machinePlanetRenderer;
    // Start is called before the first frame update
    void Start()
    {
        // Renderers are fetched once here, so Update only swaps sprites.
        firePlanetRenderer = firePlanet.GetComponent<SpriteRenderer> ();
        icePlanetRenderer = icePlanet.GetComponent<SpriteRenderer> ();
        lifePlanetRenderer = lifePlanet.GetComponent<SpriteRenderer> ();
        machinePlanetRenderer = machinePlanet.GetComponent<SpriteRenderer> ();
        // The panel starts hidden, matching instructionsVisible's default of false, which
        // toggleInstructions relies on.
        instructions.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // charge indexes these three-slot arrays. PlanetClass only raises charge while it is below
        // 2 and resets it to 0, so it stays in 0 to 2 if it starts there.
        firePlanetRenderer.sprite = Fire[firePlanet.charge];
        icePlanetRenderer.sprite = Ice[icePlanet.charge];
        lifePlanetRenderer.sprite = Life[lifePlanet.charge];
        machinePlanetRenderer.sprite = Machine[machinePlanet.charge];

        // A win needs every planet at normal climate, with life and technology and with neither
        // war nor plague. This is the same state that shows each planet's banner. Because the
        // check runs every frame, winGame is called on each frame the condition holds until scene
        // 2 loads.
        if (firePlanet.atWar == false && firePlanet.diseased == false && firePlanet.climate == 1 &&
            firePlanet.life == true && firePlanet.technology == true &&
            icePlanet.atWar == false && icePlanet.diseased == false && icePlanet.climate == 1 &&
            icePlanet.life == true && icePlanet.technology == true &&
            lifePlanet.atWar == false && lifePlanet.diseased == false && lifePlanet.climate == 1 &&
            lifePlanet.life == true && lifePlanet.technology == true &&
            machinePlanet.atWar == false && machinePlanet.diseased == false && machinePlanet.climate == 1 &&
            machinePlanet.life == true && machinePlanet.technology == true)
        {
            SceneD.winGame();
        }
    }

    public void doSomething(bool atWar)
    {
        // Only logs the given flag.
        Debug.Log(atWar);
    }

    public void planetClick(PlanetClass planet)
    {
    }

    public void toggleInstructions()
    {
        if (instructionsVisible)
        {
            instructions.SetActive(false);
            instructionsVisible = false;
        }
        else
        {
            instructions.SetActive(true);
            instructionsVisible = true;
        }
    }

    public void playSound(int i)
    {
        // i is a clip slot in AudioControl; per the callers, 0 to 3 are spawn sounds, 4 life, 5
        // technology, 6 plague, 7 war, 8 death and 9 banner.
        AudioCon.playSound(i);
    }
}
