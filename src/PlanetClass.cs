/*
 * Simulates one planet's state and its asteroid launcher. Update runs, in order, the charge
 * refill, the climate death countdown and the plague and war countdowns. It then applies rules
 * that drop plague, war and technology once their prerequisites are gone, and mirrors the flags
 * onto child UI objects. EventManager starts plague and war with their timers, and asteroids
 * entering the trigger rewrite climate, life and technology. A full charge lets the player drag an
 * asteroid out of the planet.
 */
using UnityEngine;

public class PlanetClass : MonoBehaviour
{
    [SerializeField]
    enum PlanetType
    {
        Ice,
        Fire,
        Life,
        Machine
    }
    
    //0 is cold, 1 is normal, 2 is hot
    public int climate;
    public bool life;
    public bool technology;
    /// <summary>
    /// Rises by one per refill up to 2. A launch needs 2 and resets it to 0, and GameController
    /// uses it as a sprite index.
    /// </summary>
    public int charge;
    private bool charging;
    private bool dying;
    private int chargeTimer;
    private int deathTimer;
    public bool atWar = false;
    public bool diseased = false;
    public int armageddonTimer;
    public int plagueDeathTimer;
    
    [SerializeField] private PlanetType type;
    [SerializeField] public GameController gc;
    [SerializeField] private AsteroidClass[] asteroids = new AsteroidClass[4];
    [SerializeField] private GameObject ColdUI;
    [SerializeField] private GameObject HotUI;
    [SerializeField] private GameObject Technology;
    [SerializeField] private GameObject Life;
    [SerializeField] private GameObject Plague;
    [SerializeField] private GameObject War;
    [SerializeField] private GameObject Banner;
    
    
    private bool mouseDown = false;
    // Start is called before the first frame update
    void Start()
    {
        charging = false;
        ColdUI.SetActive(false);
        HotUI.SetActive(false);
        Technology.SetActive(false);
        Life.SetActive(false);
        Plague.SetActive(false);
        War.SetActive(false);
        Banner.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer is set to 135 and decremented in the same frame, so it reaches 0 on the 135th
        // frame; going from 0 to a full charge takes 270 frames.
        if (charge < 2 && charging == false)
        {
            charging = true;
            chargeTimer = 135;
        }

        if (charging)
        {
            chargeTimer -= 1;
        }
        
        if (charge < 2 && chargeTimer < 1 && charging)
        {
            charge += 1;
            charging = false;
        }

        // Life on a planet off normal climate starts a 480-frame countdown. Returning to climate 1
        // in time cancels it, and a later change starts a fresh one.
        if (life && climate != 1 && !dying)
        {
            dying = true;
            deathTimer = 60 * 8;
        }

        if (dying)
        {
            if (climate == 1)
            {
                dying = false;
            }
            else
            {
                // The check comes before the decrement, so death lands one frame after the counter
                // reaches 0.
                if (deathTimer < 1)
                {
                    life = false;
                    technology = false;
                    gc.playSound(8);
                    dying = false;
                }
                deathTimer -= 1;
            }
        }

        // Plague kills on the same pattern using the timer EventManager set, and an asteroid cure
        // clears diseased, which stops the count.
        if (diseased)
        {
            if (plagueDeathTimer < 1)
            {
                gc.playSound(8);
                diseased = false;
                life = false;
                technology = false;
            }
            plagueDeathTimer -= 1;
        }
        
        // A war that runs out wipes life and technology and warms the planet one step; its timer
        // counts down each frame of the war, as the plague's does.
        if (atWar && armageddonTimer-- < 1)
        {
            life = false;
            technology = false;
            if (climate == 0)
            {
                climate = 1;
            }
            else
            {
                climate = 2;
            }

            atWar = false;
            gc.playSound(8);
        }

        // These rules run after the timers, so a death in this frame also clears plague, war and
        // technology before the UI below is updated.
        if (diseased && life == false)
        {
            diseased = false;
        }

        if (atWar)
        {
            if (life == false || technology == false)
            {
                atWar = false;
            }
        }

        // Technology cannot outlast life.
        if (technology && life == false)
        {
            technology = false;
        }

        // The UI children mirror the flags every frame.
        if (climate == 0)
        {
            ColdUI.SetActive(true);
        }
        else
        {
            ColdUI.SetActive(false);
        }
        
        if (climate == 2)
        {
            HotUI.SetActive(true);
        }
        else
        {
            HotUI.SetActive(false);
        }
        
        if (technology)
        {
            Technology.SetActive(true);
        }
        else
        {
            Technology.SetActive(false);
        }
        
        if (life)
        {
            Life.SetActive(true);
        }
        else
        {
            Life.SetActive(false);
        }
        
        if (diseased)
        {
            Plague.SetActive(true);
        }
        else
        {
            Plague.SetActive(false);
        }
        
        if (atWar)
        {
            War.SetActive(true);
        }
        else
        {
            War.SetActive(false);
        }
        
        if (atWar == false && diseased == false && life && technology && climate == 1)
        {
            // activeSelf is read before SetActive, so sound 9 plays only on the frame the banner
            // appears, not while it stays up.
            if (Banner.activeSelf == false)
            {
                gc.playSound(9);
            }
            Banner.SetActive(true);
        }
        else
        {
            Banner.SetActive(false);
        }
    }

    private void OnMouseDown()
    {
        // Records a press that began on this planet's collider.
        mouseDown = true;
    }

    private void OnMouseUp()
    {
        mouseDown = false;
    }

    private void OnMouseExit()
    {
        // A launch happens when the pointer leaves the planet while still pressed with full
        // charge, so dragging off the planet throws the asteroid.
        if (mouseDown == true && charge == 2)
        {
            charge = 0;
            var thisMWPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // asteroids is indexed by PlanetType. The cast to asteroidType maps by name because
            // both enums list Ice, Fire, Life and Machine in the same order, so a fire planet
            // spawns a fire asteroid.
            AsteroidClass ac = Instantiate(asteroids[(int) type], new Vector3(thisMWPos.x, thisMWPos.y, -1), Quaternion.identity);
            ac.type = (AsteroidClass.asteroidType)type;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Asteroid")
        {
            // hitPlanet decides whether the hit applies, and it may leave the asteroid alive.
            other.GetComponent<AsteroidClass>().hitPlanet(this);
        }
    }

}
