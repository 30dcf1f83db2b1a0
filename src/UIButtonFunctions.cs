/*
 * Runs the in-app menus and the short feedback survey. The map and inventory toggles keep at most
 * one of the two panels open. ToRiitta shows the guide image, and ten seconds later the first list
 * of answers appears. Each first answer is written to Firebase Realtime Database under
 * "TourReactionsMobile", and after another ten seconds the second list appears. Either second
 * answer leads to the winner panel and the code. Start must run before any answer is clicked,
 * because it sets DatabaseRef.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Unity.Editor;
using Firebase.Database;

public class UIButtonFunctions : MonoBehaviour {

    public Image InventoryImage;
    public Image NavigationImage;
    public GameObject CloseMapPanel;
    public GameObject RiittaImage;
    public Image FirstOptionList;
    public Image SecondOptionList;
    public GameObject WelcomePanel;
    public GameObject Winner;
    public GameObject GoToBrowser;
    public GameObject TheCode;

    private string OptionAnswer;

    //Database variables
    private DatabaseReference DatabaseRef;

    /// <summary>
    /// These flags mirror which panel is open. After any click at most one is true.
    /// </summary>
    bool NaviOpen;
    bool InvOpen;

    // Use this for initialization
    void Start () {
        NaviOpen = false;
        InvOpen = false;

        //Database initialization

        Firebase.FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://your-database-placeholder.example/");
        // Every answer written by the option handlers goes below this root reference.
        DatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        //for the Option Spesific Database

        OptionAnswer = string.Empty;
    }

    public void NavigationClick() {
        Debug.Log("Clicked Navigation");
        // Opening navigation while the inventory is open swaps the panels in one click instead of
        // closing the inventory first.
        if(InvOpen){
            Debug.Log("Should disable inv");
            InvOpen = false;
            InventoryImage.gameObject.SetActive(false);

            Debug.Log("Opening Navi");
            NaviOpen = true;
            NavigationImage.gameObject.SetActive(true);
            CloseMapPanel.SetActive(true);
        }
        else if(NaviOpen == false){
            NaviOpen = true;
            NavigationImage.gameObject.SetActive(true);
            CloseMapPanel.SetActive(true);
            
        }
        else if(NaviOpen == true){
            NaviOpen = false;
            CloseMapPanel.SetActive(false);
            NavigationImage.gameObject.SetActive(false);
        }
    }

    public void InventoryClick() {
        Debug.Log("Clicked Inventory");
        if(NaviOpen){
            NaviOpen = false;
            NavigationImage.gameObject.SetActive(false);
            CloseMapPanel.SetActive(false);

            InvOpen = true;
            InventoryImage.gameObject.SetActive(true);
        }
        else if(InvOpen == false){
            InvOpen = true;
            InventoryImage.gameObject.SetActive(true);
        }
        else if(InvOpen == true){
            InvOpen = false;
            InventoryImage.gameObject.SetActive(false);
        }

    }

    public void ToRiitta() {
        RiittaImage.SetActive(true);
        // Each call starts its own timer, so repeated clicks make the first list reappear once per
        // click, ten seconds after each.
        StartCoroutine(FirstOptions());
    }

    public void AmazingOptionClicked(){

        FirstOptionList.gameObject.SetActive(false);

        OptionAnswer = "It was amazing (4-5)";

        // JsonUtility turns the public fields into {"name":"CommonUser","option":"It was amazing
        // (4-5)"}. Push adds a child with a generated key, so each answer makes a new entry
        // instead of overwriting the last. The returned task is not awaited, so the list hides and
        // the next timer starts at once.
        User user = new User("CommonUser", OptionAnswer);
        DatabaseRef.Child("TourReactionsMobile").Push().SetRawJsonValueAsync(JsonUtility.ToJson(user));

        StartCoroutine(SecondOptions());
    }

    public void GladOptionClicked(){
        
        FirstOptionList.gameObject.SetActive(false);

        OptionAnswer = "I'm glad I got the chance (3-4)";

        User user = new User("CommonUser", OptionAnswer);
        DatabaseRef.Child("TourReactionsMobile").Push().SetRawJsonValueAsync(JsonUtility.ToJson(user));

        StartCoroutine(SecondOptions());
    }

    public void OkayOptionClicked(){

        FirstOptionList.gameObject.SetActive(false);

        OptionAnswer = "It was okay (2-3)";

        User user = new User("CommonUser", OptionAnswer);
        DatabaseRef.Child("TourReactionsMobile").Push().SetRawJsonValueAsync(JsonUtility.ToJson(user));

        StartCoroutine(SecondOptions());
    }

    public void HassleOptionClicked (){

        FirstOptionList.gameObject.SetActive(false);

        OptionAnswer = "It was a hassle (1)";

        User user = new User("CommonUser", OptionAnswer);
        DatabaseRef.Child("TourReactionsMobile").Push().SetRawJsonValueAsync(JsonUtility.ToJson(user));

        StartCoroutine(SecondOptions());
    }

    /// <summary>
    /// Yes and No open the same panels, and neither writes anything to the database.
    /// </summary>
    public void SecondOptionYesClicked (){
        SecondOptionList.gameObject.SetActive(false);
        RiittaImage.SetActive(false);
        Winner.SetActive(true);

        //show your code too
        TheCode.SetActive(true);
    }

    public void SecondOptionNoClicked() {
        SecondOptionList.gameObject.SetActive(false);
        RiittaImage.SetActive(false);
        Winner.SetActive(true);

        //show your code too
        TheCode.SetActive(true);
    }

    IEnumerator FirstOptions(){

		// WaitForSeconds runs on scaled time, so a paused time scale also holds back the list.
		yield return new WaitForSeconds(10);

        FirstOptionList.gameObject.SetActive(true);

        yield return null;
	}

    IEnumerator SecondOptions(){

		yield return new WaitForSeconds(10);

        SecondOptionList.gameObject.SetActive(true);

        yield return null;
	}

    public void GotIt (){

        WelcomePanel.SetActive(false);

    }

    public void BrowserTime () {
        GoToBrowser.SetActive(true);
    }

    /// <summary>
    /// TheCode is left active here. ShowCodeAgain only restores Winner, so the code shows again
    /// along with it.
    /// </summary>
    public void closeWinner() {
        GoToBrowser.SetActive(false);
        Winner.SetActive(false);

    }

    public void ShowCodeAgain () {
        Winner.SetActive(true);
    }


    public class User {

        public string name;
        public string option;

        public User (string name, string option) {

            this.name = name;
            this.option = option;

        }

    }

}
