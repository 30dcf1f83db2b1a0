using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Tracks which of the guide's three voice lines have played, by speech or by button, and shows the
/// next-scene button once all three have. NextLine also reads allanimplayed to decide whether its
/// button moves on.
/// </summary>
public class RiittaController : MonoBehaviour {


    public Animator anim;

    public AudioSource hello_audio;

    public AudioSource whoareyou_audio;

    public AudioSource letsgo_audio;

    public bool allanimplayed;

    private bool helloanimplayed;
    
    private bool whoareanimplayed;

    private bool yesanimplayed;

    private AudioSource[] AllAudioSources;

    public GameObject ToPasilaButton;

    public bool calledOnce;
    

    // Use this for initialization
    void Start () {
        // These objects are looked up by name, so renaming them in the scene breaks Start.
        hello_audio = GameObject.Find("HelloAudio").GetComponent<AudioSource>();
        whoareyou_audio = GameObject.Find("WhoAreYouAudio").GetComponent<AudioSource>();
        letsgo_audio = GameObject.Find("LetsGoAudio").GetComponent<AudioSource>();
        // This list is captured once here, so audio sources added later are not stopped by the
        // loops below.
        AllAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        allanimplayed = false;
        helloanimplayed = false;
        whoareanimplayed = false;
        yesanimplayed = false;
        calledOnce = false;
	}
	
	// Update is called once per frame
	void Update () {

		// calledOnce is set inside the coroutine before its first yield, and that part runs during
		// StartCoroutine, so the coroutine starts only once.
		if(calledOnce == false && allanimplayed == true){
            StartCoroutine(PasilaButtonAppear());
        }

	}

    /// <summary>
    /// Several phrases can match one transcript. Each matching block stops all audio, so the later
    /// block's line wins. Speech does not restart a line that is already playing, and Contains is
    /// case-sensitive.
    /// </summary>
    public void RiittaActions (string speechToText) {

        Debug.Log(speechToText);
        //if user talks to riitta
        if (speechToText.Contains("who are you") && whoareyou_audio.isPlaying == false)
        {
            //stop the other audios from playing simultaneously
            foreach (AudioSource audio in AllAudioSources)
            {
                audio.Stop();
            }
            Debug.Log("You said 'who are you etc'");
            //plays the animation once, because riitta doesnt do a thingy when her text has ended
            anim.Play("Talking", -1, 0f);
            //and then plays audio
            whoareyou_audio.Play();
            whoareanimplayed = true;
            
        } 
        
        if (speechToText.Contains("hello") && hello_audio.isPlaying == false)
        {
            foreach (AudioSource audio in AllAudioSources)
            {
                audio.Stop();
            }
            Debug.Log("You said 'hello etcetc'");
            // A normalized time of 0 restarts the state from the beginning, even when it is
            // already playing.
            anim.Play("Waving", -1, 0f);
            hello_audio.Play();
            helloanimplayed = true;
            
        } 
        
        if (speechToText.Contains("yes") && letsgo_audio.isPlaying == false)
        {
            foreach (AudioSource audio in AllAudioSources)
            {
                audio.Stop();
            }
            Debug.Log("You said 'let's go etc'");
            //plays audio line
            letsgo_audio.Play();
            //plays the animation once, because riitta doesnt do a thingy when her text has ended
            anim.Play("Talking", -1, 0f);
            yesanimplayed = true;
            
        } 
        
        if (speechToText.Contains("help"))
        {
            Debug.Log("You asked for help");

        }

        //if all boolean values are true (all the animations have been played), the button to pasila shows
        if (helloanimplayed == true && whoareanimplayed == true && yesanimplayed == true) {
            Debug.Log("All animations have been played");
            // Once set, this flag is never cleared in this class.
            allanimplayed = true;
        }

        else {
            Debug.Log ("Nothing was found");
            }
        }

    //if riitta text = hello
    public void RiittaHello () {

        // The buttons skip the isPlaying check, so pressing one again restarts its line.
        //set this value to true, so that the button to pasila will show
        helloanimplayed = true;

        foreach (AudioSource audio in AllAudioSources) {
            audio.Stop ();
        }
        anim.Play("Waving", -1, 0f);
        hello_audio.Play();

        if (helloanimplayed == true && whoareanimplayed == true && yesanimplayed == true) {
            Debug.Log("All animations have been played");
            allanimplayed = true;
        }
    }

    //if riitta text = who are you?
    public void RiittaWhoAreYou () {
        
        whoareanimplayed = true;

        foreach (AudioSource audio in AllAudioSources) {
            audio.Stop();
        }
        anim.Play("Talking", -1, 0f);
        whoareyou_audio.Play();

        if (helloanimplayed == true && whoareanimplayed == true && yesanimplayed == true) {
            Debug.Log("All animations have been played");
            allanimplayed = true;
        }
    }

    //if riitta text = yesgo
    public void RiittaYesGo () {

        foreach (AudioSource audio in AllAudioSources) {
            audio.Stop();
        }
        //plays audio line
        letsgo_audio.Play();
        //plays the animation once, because riitta doesnt do a thingy when her text has ended
        anim.Play("Talking", -1, 0f);
        yesanimplayed = true;

        if (helloanimplayed == true && whoareanimplayed == true && yesanimplayed == true) {
            Debug.Log("All animations have been played");
            allanimplayed = true;
        }
    }

    IEnumerator PasilaButtonAppear () {
        calledOnce = true;

		// There is a 15-second pause before the next-scene button appears.
		yield return new WaitForSeconds(15);
        //then show the button to go to pasila
        ToPasilaButton.SetActive(true);

         yield return null;
    }


}
