using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one voice line and shows its subtitle file line by line. Clicking again while it runs
/// stops both.
/// </summary>
public class VoicePlayer : MonoBehaviour {

    public AudioSource voiceline_audio;

    public Text SubtitleTextObj;

    public TextAsset TextFile;

    AudioSource[] AllAudioSources;

    Coroutine ScriptCoroutine;

    int LineNumber, LastLine;
    // Without a subtitle file, the voice plays under one empty subtitle.
    string[] SubtitleScriptLines = { string.Empty };
    Text Subtitles;
    bool CRisRunning;
	float speed = 1.5f;
	// Use this for initialization
	void Start () {

        Subtitles = SubtitleTextObj.GetComponent<Text>();

        if (TextFile != null){

            // Each newline starts a new subtitle. A trailing newline adds an empty last entry, and
            // "\r" stays on lines from CRLF files.
            SubtitleScriptLines = TextFile.text.Split('\n');
            // This is the index of the last entry, which the loop in SubtitleShow uses
            // inclusively.
            LastLine = SubtitleScriptLines.Length - 1;

        }

        AllAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        
        CRisRunning = false;
	}
	
	public void OnClick () {
        //sets the first line right away, so the previous line doesn't stay visible on the next playing
        Subtitles.text = SubtitleScriptLines[0];

        //stops all audio
        foreach (AudioSource audio in AllAudioSources)
        {
            audio.Stop();
        }
        //and the subtitles of the other voice players, whose audio has just stopped
        foreach (VoicePlayer player in FindObjectsOfType(typeof(VoicePlayer)))
        {
            if (player != this && player.CRisRunning)
            {
                player.StopAllCoroutines();
                player.CRisRunning = false;
                player.SubtitleTextObj.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
        //check to see if coroutine is running
        if (CRisRunning){
            //stops the coroutine if its running
            StopAllCoroutines();
            CRisRunning = false;
            //just in case, makes the subtitles disappear
            SubtitleTextObj.GetComponent<CanvasGroup>().alpha = 0;


        } else {
            //if its not, starts it and plays the audio
            StartCoroutine(SubtitleShow(SubtitleScriptLines));
            voiceline_audio.Play();
           

        }
        

        
    }

    //text adding coroutine
    IEnumerator SubtitleShow (string[] SubtitleLines) {
        LineNumber = 0;
        // This is set before the first yield, so OnClick sees it as soon as StartCoroutine
        // returns.
        CRisRunning = true;
        

        //loop goes through all the lines
        while (LineNumber <= LastLine) {

            //fades the text in until alpha is 1
            while (SubtitleTextObj.GetComponent<CanvasGroup>().alpha < 1f) {
                
                // CanvasGroup clamps alpha to 0..1, and at speed 1.5 a full fade takes about 0.67
                // seconds. Alpha stays at 1 after the first line, so later lines switch without
                // fading.
                SubtitleTextObj.GetComponent<CanvasGroup>().alpha += Time.deltaTime * speed;
                yield return null;
                
            }
            //shows text one line at a time
            Subtitles.text = SubtitleLines[LineNumber];
            LineNumber++;
            // Each line holds for 4.15 seconds, so a file with 5 entries spans about 20.75 seconds
            // plus the fades.
            yield return new WaitForSeconds(4.15f);
        
        }
        //makes the text disappear before ending the coroutine
        while (SubtitleTextObj.GetComponent<CanvasGroup>().alpha > 0f) {
            
            SubtitleTextObj.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * speed;
            yield return null;
            
        }
        CRisRunning = false;
        
        yield return null;
    }
}
