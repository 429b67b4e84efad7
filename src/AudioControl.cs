using UnityEngine;

public class AudioControl : MonoBehaviour
{
    [SerializeField] private AudioSource audioS;
    [SerializeField] private AudioClip[] ac = new AudioClip[12];
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// soundNum must lie inside the assigned clip array or the index throws.
    /// </summary>
    public void playSound(int soundNum)
    {
        audioS.PlayOneShot(ac[soundNum]);
    }
}
