/*
 * Drives an in-game pause window. Awake turns on a color-correction effect on the main camera and
 * a camera tagged WindowCamera. Update hit-tests the mouse against 2D colliders to track the
 * hovered object, tint buttons and, on release, call Close with a code. Open and Close are guarded
 * by the inherited state (2 while animating, 1 open, 0 closed). The code stored by Close is acted
 * on after the base close animation finishes: exit to menu, restart the level, or resume and
 * destroy the window.
 */
using UnityEngine;
using System.Collections;

public class QWindowPause : QWindowBasic
{
    public GameObject againButton;
    public GameObject resumeButton;

    MonoBehaviour cameraEffect;
    GameObject WindowsCamera;

    /// <summary>
    /// Close code: 0 exit to StartMenu, 1 restart the current level, 2 resume.
    /// </summary>
    int closeInstruction = 0;

    protected override void Awake()
    {
        // The component is looked up by its type name string and is null when the camera lacks it.
        // It is turned off again only on resume (code 2).
        cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
        if (cameraEffect) cameraEffect.enabled = true;

        WindowsCamera = GameObject.FindWithTag("WindowCamera");
        if (WindowsCamera) WindowsCamera.camera.enabled = true;

        base.Awake();
    }

    protected override void Update()
    {
        if(!canControl) return;
        // A zero-length raycast with a zero direction returns the collider under the mouse point,
        // if any.
        hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0);
			
		if(hit[0]) getMainGO = hit[0].collider.gameObject;
		else getMainGO = null;
		
		// When the hovered object changes, the old one gets a leave and the new one an enter. Both
		// are null-checked, so moving onto empty space only sends a leave.
		if(getMainGO != getLastMainGO){
			if(getLastMainGO) OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO) OnMainEnter(getMainGO);
		}
		
		if(getLastMainGO && getMainGO == getLastMainGO){
			OnMainStay(getMainGO);
		}
		
		// The action is chosen by the object under the pointer at release, so pressing one button
		// and releasing over another triggers the second.
		if(Input.GetMouseButtonUp(0)){
            if(exitButton && getMainGO == exitButton){
                SoundManager.S.popSource.Play();
                Close(0);
            }else if(againButton && getMainGO == againButton){
                SoundManager.S.popSource.Play();
                Close(1);
            }else if(resumeButton && getMainGO == resumeButton){
                SoundManager.S.popSource.Play();
                Close(2);
            }
		}
    }

    protected override void OnMainStay(GameObject G){
		// While the mouse is held, the hovered button is tinted: red for exit, yellow for again,
		// green for resume.
		if(Input.GetMouseButton(0)){
			if(exitButton && G == exitButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255, 53, 53, 255);
			}else if(againButton && G == againButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255, 255, 0, 255);
			}else if(resumeButton && G == resumeButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(125, 197, 29, 255);
			}
		}
	}
	
	protected override void OnMainLeave(GameObject G){
		if(exitButton && G == exitButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}else if(againButton && G == againButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}else if(resumeButton && G == resumeButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}
	}

    public override void Open()
    {
        // Ignored while the window is animating (2) or already open (1).
        if(state == 2 || state == 1) return;
        QTask.Make(OpenCoroutine());
    }

    protected override IEnumerator OpenCoroutine()
    {
        state = 2;

        RefreshRenderLists();

        float duration = 0.5f;

        for(int x=0; x<renderers.Count; x++){
            
            Renderer R = renderers[x];
            R.enabled = true;
            // Every renderer is faded in from alpha 0 to the alpha recorded for it. The index x
            // pairs renderers with originalAlphas, so both lists must line up.
            R.FadeI(duration, 0, originalAlphas[x]);
        }
        // Scales from 0.8 times to full size over the same 0.5 s. The coroutine waits on this
        // scale animation before going on.
        QLerp_ScaleCurvedI S = transform.ScaleCurvedIFor(duration, originalScale*0.8f, originalScale, openCurve, false);
        yield return StartCoroutine(S.startAsCoroutine());

        // Input is enabled only once the open animation has ended. Audio is then paused and muted,
        // and with a 25% chance (Random.value below 0.25) an interstitial is shown.
        state = 1;
        SetControl(true);
        AudioListener.pause = true;
        AudioListener.volume = 0;

        //Ads!!
        if(Random.value < 0.25f) GoogleAds.G.ShowInterstitial();
    }

    public void Close(int closeInstruction)
    {
        // Ignored while animating (2) or already closed (0). Control is cut before the close
        // animation, so no second code can be stored.
        if(state == 2 || state == 0) return;
        this.closeInstruction = closeInstruction;
        SetControl(false);
        QTask.Make(CloseCoroutine(false));
    }

    protected override IEnumerator CloseCoroutine(bool destroy)
    {
        print(closeInstruction);
        // The base close runs with destroy false, so this window survives until the chosen action
        // runs.
        yield return StartCoroutine(base.CloseCoroutine(false));
        switch(closeInstruction){
        case 0:
            // Time.timeScale carries over across scene loads, so it is reset to 1 before leaving
            // for another scene.
            Time.timeScale = 1;
            Application.LoadLevel("StartMenu");
            break;
        case 1:
            // Stores the current level under CurrentLevel before reloading MainScene, so the same
            // level loads again.
            PlayerPrefs.SetInt("CurrentLevel", Game.G.level);
            Time.timeScale = 1;
            Application.LoadLevel("MainScene");
            break;
        case 2:
            if(cameraEffect) cameraEffect.enabled = false;
            if(WindowsCamera) WindowsCamera.camera.enabled = false;
            // Resuming removes the window effects, hands back to Game.G.Resume and destroys this
            // window.
            Game.G.Resume();
            Destroy(gameObject);
            break;
        }
    }
}
