/*
 * Runs the level-complete window. Awake enables the main camera's color-correction effect and the
 * WindowCamera, writes the score, time score and coins with shadowed text, and hides the next
 * button on level 23. Update hit-tests the mouse, tints hovered buttons and calls Close with a
 * code on release. Open plays the base open, then reveals stars one per second. Once the base
 * close finishes, the stored code loads the menu, replays the level or loads the next one.
 */
using UnityEngine;
using System.Collections;

public class QWindowWin : QWindowBasic
{
    public GameObject againButton;
    public GameObject nextButton;
    public GameObject[] stars;

    public TextMesh score;
    public TextMesh timeScore;
    public TextMesh coinsEarned;

    /// <summary>
    /// Close code: 0 StartMenu, 1 replay, 2 next level.
    /// </summary>
    int closeInstruction = 0;

    protected override void Awake()
    {
        MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
        if(cameraEffect) cameraEffect.enabled = true;

        GameObject WindowsCamera = GameObject.FindWithTag("WindowCamera");
        if(WindowsCamera) WindowsCamera.camera.enabled = true;

        TextShadow.SetShadowText(score, Game.G.score.ToString());
        TextShadow.SetShadowText(timeScore, Game.G.timeScore.ToString());
        TextShadow.SetShadowText(coinsEarned, Game.G.coinsEarned.ToString() + " Coins");

        // Level 23 has no next button. The code 2 path also wraps level 23 back to 0.
        if(Game.G.level == 23) nextButton.SetActive(false);

        base.Awake();
    }

    protected override void Update()
    {
        if(!canControl) return;
        // A zero-length raycast from the mouse's world point returns the collider under the
        // pointer.
        hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0);
			
		if(hit[0]) getMainGO = hit[0].collider.gameObject;
		else getMainGO = null;
		
		// Hover change: leave the previous object, then enter the new one. Each is skipped when
		// null.
		if(getMainGO != getLastMainGO){
			if(getLastMainGO) OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO) OnMainEnter(getMainGO);
		}
		
		if(getLastMainGO && getMainGO == getLastMainGO){
			OnMainStay(getMainGO);
		}
		
		// The action follows the object under the pointer at mouse release.
		if(Input.GetMouseButtonUp(0)){
            if(exitButton && getMainGO == exitButton){
                SoundManager.S.popSource.Play();
                Close(0);
            }else if(againButton && getMainGO == againButton){
                SoundManager.S.popSource.Play();
                Close(1);
            }else if(nextButton && getMainGO == nextButton){
                SoundManager.S.popSource.Play();
                Close(2);
            }
        }
    }

    public override void Open()
    {
        base.Open();
        // The stars coroutine starts only when at least one star was given, so with zero stars no
        // interstitial chance is rolled either.
        if(Game.G.starsGiven > 0) StartCoroutine(SetStars(Game.G.starsGiven));
    }

    /// <summary>
    /// The checks are cumulative. With starsGiven 2, stars 0 and 1 appear one second apart and the
    /// coroutine ends after two seconds. After the reveal, an interstitial is shown with a 25%
    /// chance.
    /// </summary>
    public IEnumerator SetStars(int starsGiven)
    {
        if(starsGiven >= 1){
            stars[0].SetActive(true);
            yield return new WaitForSeconds(1);
        }if(starsGiven >= 2){
            stars[1].SetActive(true);
            yield return new WaitForSeconds(1);
        }if(starsGiven >= 3){
            // The third star is drawn with sortingOrder 23 for its one-second reveal, then set to
            // 21.
            stars[2].GetComponent<SpriteRenderer>().sortingOrder = 23;
            stars[2].SetActive(true);
            yield return new WaitForSeconds(1);
            stars[2].GetComponent<SpriteRenderer>().sortingOrder = 21;
        }

        //Ads!!
        if(Random.value < 0.25f) GoogleAds.G.ShowInterstitial();
    }

    protected override void OnMainStay(GameObject G){
		// Tints only while the mouse is held: red exit, yellow again, green next.
		if(Input.GetMouseButton(0)){
			if(exitButton && G == exitButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255, 53, 53, 255);
			}else if(againButton && G == againButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255, 255, 0, 255);
			}else if(nextButton && G == nextButton){
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(125, 197, 29, 255);
			}
		}
	}
	
	protected override void OnMainLeave(GameObject G){
        // Logs on every hover leave.
        Debug.Log("Leave");
		if(exitButton && G == exitButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}else if(againButton && G == againButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}else if(nextButton && G == nextButton){
			((SpriteRenderer)G.renderer).color = Color.white;
		}
	}

    public void Close(int closeInstruction)
    {
        // Ignored while animating (2) or closed (0). Control is cut before the close coroutine
        // starts.
        if(state == 2 || state == 0) return;
        this.closeInstruction = closeInstruction;
        SetControl(false);
        QTask.Make(CloseCoroutine(false));
    }

    protected override IEnumerator CloseCoroutine(bool destroy)
    {
        // Runs the base close animation without destroying, then acts on the stored code.
        yield return StartCoroutine(base.CloseCoroutine(false));
        switch(closeInstruction){
        case 0:
            Application.LoadLevel("StartMenu");
            break;
        case 1:
            // Replay stores the same level index under CurrentLevel, then reloads MainScene.
            PlayerPrefs.SetInt("CurrentLevel", Game.G.level);
            Application.LoadLevel("MainScene");
            break;
        case 2:
            // Next level: level 23 wraps to 0, any other level stores level+1. For example, level
            // 5 stores 6.
            if(Game.G.level == 23){
                PlayerPrefs.SetInt("CurrentLevel", 0);
            }else{
                PlayerPrefs.SetInt("CurrentLevel", Game.G.level+1);
            }
            Application.LoadLevel("MainScene");
            break;
        }
    }
}
