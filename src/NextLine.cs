using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

/// <summary>
/// Listens to the virtual button "NextLineBtn". Once all three voice lines have played, it fades in
/// a loading screen and loads the next scene; otherwise it shows a prompt to keep talking.
/// </summary>
public class NextLine : MonoBehaviour, IVirtualButtonEventHandler {

    bool callOnce;

    GameObject vbBtnObj;

    GameObject RiittaModel;

    RiittaController riittaController;
    
    public CanvasGroup loadingCanvas;

    public GameObject continueCanvas;

    public UnityEngine.UI.Slider slider;

    private AsyncOperation async;
    
    float speed = 1f;

	// Use this for initialization
	void Start () {

        //virtual button object is grabbed
        vbBtnObj = GameObject.Find ("NextLineBtn");

        //register with the virtual button to access its events
        vbBtnObj.GetComponent<VirtualButtonBehaviour>().RegisterEventHandler(this);

        //access riitta's model and controller
        RiittaModel = GameObject.Find("RiittaModel");
        // The guide object must be named "RiittaModel" and carry a RiittaController.
        riittaController = RiittaModel.GetComponent<RiittaController>();

        loadingCanvas.alpha = 0;
        
	}

    //called when virtual button is pressed
    public void OnButtonPressed (VirtualButtonBehaviour vb) {

        Debug.Log("Button pressed");

        //if all animations have been played we continue to the next scene (pasila.scene)
        if (riittaController.allanimplayed == true) {

                //If button hasn't been pressed we do all of this
                if (callOnce == false) {

                    //starts the coroutine
                    StartCoroutine(LoadingScreen());

                }
            
        } else {
            //if not then you have to talk to her more
            Debug.Log("You still have to play the other animations");

            continueCanvas.SetActive(true);
        }
        
    }

    //called when virtual button is released
    public void OnButtonReleased (VirtualButtonBehaviour vb) {

        Debug.Log("Button released");
    }

    public void continueToPasila () {
        //move onto next scene with button
        if (callOnce == false) {
            StartCoroutine(LoadingScreen());
        }
    }

    public void continueTalking() {
        continueCanvas.SetActive(false);
    }

    IEnumerator LoadingScreen (){

        // This is set before the first yield, so further presses of either button do not start
        // another load.
        callOnce = true;

        //makes canvas group alpha to 1
        while (loadingCanvas.alpha < 1f) {

            // At speed 1 the fade takes about one second, and the scene load starts only after it.
            loadingCanvas.alpha += Time.deltaTime * speed;
            yield return null;

        }

        //loads the second scene (add it to build list inb build settings too)
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (1);
        // This holds back activation of the loaded scene. While it is held, progress stops at 0.9,
        // which the check below waits for.
        async.allowSceneActivation = false;

        //disables microphone
        foreach (var device in Microphone.devices) {
            Debug.Log("Disabling microphones " + device);
            // Microphones are ended before the new scene activates.
            Microphone.End(device);
        }

        while (!async.isDone)
        {

            //sets the slider to fit along with the loading level progress
            slider.value = async.progress;
            
            // While activation is held, reaching 0.9 means loading has finished. Once activation
            // is allowed, isDone turns true and the loop ends, so the slider runs from 0 to 0.9
            // and then jumps to 1.
            if (async.progress == 0.9f)
            {

                //aka if the progress is 100%, sets it to 1 and allows scene loading
                slider.value = 1f;

                async.allowSceneActivation = true;
            }
            //just to make sure everything is loaded at the end of the frame
            yield return null;
	    }
        yield return null;

    }

   

}
