/*
 * Randomly starts plagues and wars on the four planets. Each frame an event fires with chance
 * 0.005, so about once per 200 frames on average. It then picks an event kind and one planet
 * uniformly. The planet is changed only if the event can take hold there, and the planet's own
 * Update runs the countdown that follows.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class EventManager : MonoBehaviour
{
    private enum EventType
    {
        Plague,
        War
    }

    private double chancePerFrame = 0.005;
    private double randomValue;
    private bool eventTriggered = false;
    private EventType currentEvent;
    private PlanetClass currentPlanet;

    [SerializeField] private PlanetClass firePlanet;
    [SerializeField] private PlanetClass icePlanet;
    [SerializeField] private PlanetClass lifePlanet;
    [SerializeField] private PlanetClass machinePlanet;
    [SerializeField] private GameController gc;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Random.value < chancePerFrame)
        {
            Debug.Log("Event");
            eventTriggered = true;
            // Integer Random.Range excludes its upper bound, so this yields 0 or 1, and the switch
            // below gets 0 to 3.
            currentEvent = (EventType)Random.Range(0, 2);
            switch (Random.Range(0,4))
            {
                case 0:
                    currentPlanet = icePlanet;
                    break;
                case 1:
                    currentPlanet = firePlanet;
                    break;
                case 2:
                    currentPlanet = lifePlanet;
                    break;
                case 3:
                    currentPlanet = machinePlanet;
                    break;
             }
        }

        if (eventTriggered)
        {
            switch (currentEvent)
            {
                case EventType.Plague:
                    // Plague needs life and no plague already running; otherwise the event is
                    // dropped, not retried.
                    if (currentPlanet.diseased == false && currentPlanet.life == true)
                    {
                        currentPlanet.diseased = true;
                        gc.playSound(6);
                        // 480 frames, the same length as the climate death countdown in
                        // PlanetClass.
                        currentPlanet.plagueDeathTimer = 60 * 8;
                    }
                    break;
                case EventType.War:
                    // War needs technology and no war already running.
                    if (currentPlanet.atWar == false && currentPlanet.technology == true)
                    {
                        currentPlanet.atWar = true;
                        gc.playSound(7);
                        currentPlanet.armageddonTimer = 60 * 8;
                    }
                    break;
            }
            
            // The flag is cleared in the same frame it was set, so each trigger is applied once.
            eventTriggered = false;
        }
    }
}
