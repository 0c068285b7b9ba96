/*
 * Runs the start menu's front panel. OnEnable refreshes the toggle sprites, subscribes to the
 * StartMenuInput hover events and turns control on, and OnDisable undoes both. Update reads
 * StartMenuInput.getMainGO each frame and acts by the hovered object's name. The Info button opens
 * an info window and locks control until that window's OnWindowClosed event calls ListenUnlock.
 * Quitting goes through a delayed coroutine that may show an interstitial first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrontPage : MonoBehaviour
{
    public SpriteRenderer vibrationsRend;
    public SpriteRenderer soundRend;
    public Sprite[] vibrationsSprites;
    public Sprite[] soundSprites;

    /// <summary>
    /// Update and all three hover callbacks return early while this is false, so clearing it
    /// freezes every button on this panel.
    /// </summary>
    public bool canControl{get; private set;}

    public Transform infoWindow;
    /// <summary>
    /// Kept as a field so ListenUnlock can unsubscribe from the same window it subscribed to.
    /// </summary>
    QWindowBasicInfoURL infoWindowScript;
    public GameObject levelDetailsWindow;

    void OnEnable()
    {
        RefreshButtons();

        // These subscriptions are removed in OnDisable, so a disabled panel gets no hover
        // callbacks.
        StartMenuInput.OnMainEnter += OnButtonEnter;
        StartMenuInput.OnMainStay  += OnButtonStay;
        StartMenuInput.OnMainLeave += OnButtonLeave;

        SetControl(true);
    }

    void OnDisable()
    {
        StartMenuInput.OnMainEnter -= OnButtonEnter;
        StartMenuInput.OnMainStay  -= OnButtonStay;
        StartMenuInput.OnMainLeave -= OnButtonLeave;

        SetControl(false);
    }

    void Update()
    {
        if(!canControl) return;
        GameObject G = StartMenuInput.getMainGO;
        if(G){
            // Play and Quit fire on release (getMainUp). Vibrations, Sound and Info fire on press
            // (getMainDown).
            if(G.name == "Play" && StartMenuInput.getMainUp){
                Button b = G.GetComponent<Button>();
                SoundManager.S.popSource.Play();
                StartMenuManager.SMM.Vibrate(50);
                b.BounceUp();
                b.SetColorUp();
                StartMenuManager.SMM.SelectPannel("Level Selector");
            }else if(G.name == "Quit" && StartMenuInput.getMainUp){
                StartMenuManager.SMM.Vibrate(100);
                SoundManager.S.popSource.Play();            
                StartCoroutine(QuitDelayed(0.3f));
            }else if(G.name == "Vibrations" && StartMenuInput.getMainDown){
                StartMenuManager.SMM.SwitchVibrations();
                StartMenuManager.SMM.Vibrate(50);
                // The toggle changes StartMenuManager's flag, so the sprites must be re-read to
                // match.
                RefreshButtons();
            }else if(G.name == "Sound" && StartMenuInput.getMainDown){
                StartMenuManager.SMM.SwitchSound();
                StartMenuManager.SMM.Vibrate(50);
                RefreshButtons();
            }else if(G.name == "Info" && StartMenuInput.getMainDown){
                levelDetailsWindow.SetActive(false);
                StartMenuManager.SMM.Vibrate(50);
                // Instantiate returns an Object, so it is cast back to Transform before the window
                // script is fetched from the clone.
                infoWindowScript = ((Transform)Instantiate(infoWindow)).GetComponent<QWindowBasicInfoURL>();
                infoWindowScript.OnWindowClosed += ListenUnlock;
                // Control stays off until the window's OnWindowClosed event runs ListenUnlock,
                // which also shows the level details window again.
                canControl = false;
            }
        }
    }

    void ListenUnlock()
    {
        canControl = true;
        levelDetailsWindow.gameObject.SetActive(true);
        infoWindowScript.OnWindowClosed -= ListenUnlock;
    }

    /// <summary>
    /// Waits the given delay (0.3 s from Update) after the pop sound starts. If GoogleAds.G reports
    /// an interstitial loaded, it shows it and quits from its OnClose event through QuitOnTrigger.
    /// Otherwise it quits at once.
    /// </summary>
    IEnumerator QuitDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        if(GoogleAds.G.InterstitialIsLoaded()){
            GoogleAds.G.ShowInterstitial();
            GoogleAds.G.OnClose += QuitOnTrigger;
        }else{
            Application.Quit();           
        }
    }

    public void QuitOnTrigger()
    {
        Application.Quit();
    }

    void OnButtonEnter(GameObject G)
    {
        if(!canControl) return;
        if(G.tag == "Button"){
            // A button entered with the pointer already pressed or just pressed takes its pressed
            // look.
            if(StartMenuInput.getMainDown || StartMenuInput.getMain){
                Button b = G.GetComponent<Button>();
                b.BounceDown();
                b.SetColorDown();
            }
        }
    }

    void OnButtonStay(GameObject G)
    {
        if(!canControl) return;
        // While hovering, the pressed look is applied only on the frame the press begins.
        if(G.tag == "Button" && StartMenuInput.getMainDown){
            Button b = G.GetComponent<Button>();
            b.BounceDown();
            b.SetColorDown();          
        }
    }

    void OnButtonLeave(GameObject G)
    {
        if(!canControl) return;
        if(G.tag == "Button"){
            // Leaving a button while it is held or on release restores its up look, so a drag off
            // a button doesn't leave it pressed.
            if(StartMenuInput.getMain || StartMenuInput.getMainUp){
                Button b = G.GetComponent<Button>();
                b.BounceUp();
                b.SetColorUp();
            }
        }
    }

    public void SetControl(bool canControl)
    {
        this.canControl = canControl;
    }

    public void RefreshButtons()
    {
        // StartMenuManager's vibrationsOn and soundOn are used directly as array indices, so each
        // sprite array needs an entry for every value those flags can hold.
        vibrationsRend.sprite = vibrationsSprites[StartMenuManager.SMM.vibrationsOn];
        soundRend.sprite = soundSprites[StartMenuManager.SMM.soundOn];
    }
}
