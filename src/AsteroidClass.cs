/*
 * Drives an asteroid that the player drags and throws. On spawn it records its start time, finds
 * the object named GameController and plays the sound whose index is its type. While the left
 * button is held it follows the cursor and takes its velocity from mouse motion. After release it
 * is left to physics. When a planet's trigger passes it to hitPlanet, it changes that planet's
 * fields according to its type and destroys itself.
 */
using UnityEngine;

public class AsteroidClass : MonoBehaviour
{
    public enum asteroidType
    {
        Ice,
        Fire,
        Life,
        Machine
    }

    public asteroidType type;
    public Transform endMarker;
    private float startTime;
    private float journeyLength;
    private Rigidbody2D RG2D;

    private float distCovered;
    private GameController gameControl;
    
    public float speed = 5.0F;
    private bool mouseDown = true;

    Vector2 lastPosition = Vector2.zero;
    Vector2 instVeloc = Vector2.zero;
    
    // Use this for initialization
    void Start()
    {
        RG2D = GetComponent<Rigidbody2D>();
        // startTime feeds both distCovered and the half-second fallback in hitPlanet.
        startTime = Time.time;
        gameControl = GameObject.Find("GameController").GetComponent<GameController>();
        // The type's int value, 0 to 3, doubles as the sound index, so spawn sounds use clip slots
        // 0 to 3.
        gameControl.playSound((int) type);
    }

    void OnMouseUp()
    {
    }

    void Update()
    {
        instVeloc = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        // mouseDown starts true because PlanetClass spawns the asteroid while a drag is in
        // progress. Once the left button is released it is never set true again, so the asteroid
        // stops following the cursor for good.
        if (Input.GetMouseButtonUp(0))
        {
            mouseDown = false;
        }

        if (mouseDown)
        {
            // Mouse axis deltas times 10 become the velocity, so after release the body carries on
            // under physics with the last value set here.
            RG2D.velocity = instVeloc * 10;
        }

        Vector3 startMarker = Camera.main.ScreenToWorldPoint(transform.position);

        if (mouseDown)
        {
            distCovered = (Time.time - startTime) * speed;
            
            // With t fixed at 1, Lerp returns its end point, so the asteroid snaps to the cursor's
            // world position at z -1 every frame.
            float fracJourney = 1;
            Vector3 thisMWPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = Vector3.Lerp(startMarker, new Vector3(thisMWPos.x, thisMWPos.y, -1),
                fracJourney);
        }
        lastPosition = transform.position;
    }

    public void hitPlanet(PlanetClass planet)
    {
        // distCovered only grows while dragging. At speed 5 it passes 0.01 after 0.002 s, and a
        // released asteroid still qualifies once 0.5 s have passed since spawn. If neither holds,
        // the hit is ignored and the asteroid survives.
        if (distCovered > 0.01 || (Time.time - startTime) > 0.50)
        {
            switch (type)
            {
                // Ice cools the planet and ends war, but only hot (2) becomes normal (1); a normal
                // or cold planet ends at 0.
                case asteroidType.Ice:
                    if (planet.climate == 2)
                    {
                        planet.climate = 1;
                    }
                    else
                    {
                        planet.climate = 0;
                    }

                    planet.atWar = false;
                    break;
                
                // Fire mirrors Ice: cold (0) becomes 1 and anything else becomes 2, and it also
                // cures plague.
                case asteroidType.Fire:
                    if (planet.climate == 0)
                    {
                        planet.climate = 1;
                    }
                    else
                    {
                        planet.climate = 2;
                    }
                    planet.diseased = false;
                    break;
                
                case asteroidType.Life:
                    planet.life = true;
                    gameControl.playSound(4);
                    planet.diseased = false;
                    break;
                
                case asteroidType.Machine:
                    planet.technology = true;
                    gameControl.playSound(5);
                    planet.atWar = false;
                    break;
            }
            Destroy(this.gameObject);      
        }
    }

}
