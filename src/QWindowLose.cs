/*
 * Shows the end-of-round window with the score, time and coins taken from Game.G, and offers exit
 * or retry. On release over a button, Close(int) stores which button was used. After the close
 * animation, CloseCoroutine loads the start menu (0) or reloads MainScene at the same level (1).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QWindowLose : QWindowBasic {

	public GameObject againButton;
	public GameObject[] stars;
	public TextMesh score;
	public TextMesh timeScore;
	public TextMesh coinsEarned;
	private int closeInstruction;
	
	protected override void Awake ()
	{
		MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
		if(cameraEffect)
			cameraEffect.enabled = true;

		// Turns on the camera tagged "WindowCamera", if one exists.
		GameObject windowCamera = GameObject.FindWithTag("WindowCamera");
		if(windowCamera)
			windowCamera.camera.enabled = true;
		
		TextShadow.SetShadowText(score, ""+Game.G.score);
		TextShadow.SetShadowText(timeScore, ""+Game.G.timeScore);
		TextShadow.SetShadowText(coinsEarned, ""+Game.G.coinsEarned+" Coins");

		base.Awake();
	}

	protected override void Update ()
	{
		if(!canControl)
			return;

		// Uses no layer mask, unlike the detail windows. A release over a button counts even if
		// the press started somewhere else.
		hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f);
		if(hit[0])
			getMainGO = hit[0].collider.gameObject;
		else
			getMainGO = null;
		
		if(getMainGO != getLastMainGO)
		{
			if(getLastMainGO)
				OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO)
				OnMainEnter(getMainGO);
		}
		
		if (getLastMainGO && getMainGO == getLastMainGO)
			OnMainStay(getMainGO);
		
		if(Input.GetMouseButtonUp(0))
		{
			if(exitButton && getMainGO == exitButton)
			{
				SoundManager.S.popSource.Play();
				Close(0);
			}
			else if(againButton && getMainGO == againButton)
			{
				SoundManager.S.popSource.Play();
				Close(1);
			}
		}
	}

	public override void Open ()
	{
		base.Open();
		// With probability 1/8, an interstitial ad is shown after the window opens.
		if(UnityEngine.Random.value < (1f/8f))
			GoogleAds.G.ShowInterstitial();
	}

	protected override void OnMainStay (GameObject G)
	{
		if(Input.GetMouseButton(0))
		{
			if(exitButton && G == exitButton)
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255f, 53f, 53f, 255f);
			else if(againButton && G == againButton)
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255f, 255f, 0f, 255f);
		}
	}
	
	protected override void OnMainLeave (GameObject G)
	{
		print("Leave");
		if(exitButton && G == exitButton)
			((SpriteRenderer)G.renderer).color = Color.white;
		else if(againButton && G == againButton)
			((SpriteRenderer)G.renderer).color = Color.white;
	}

	public void Close (int closeInstruction)
	{
		if(state == 2 || state == 0)
			return;

		this.closeInstruction = closeInstruction;
		SetControl(false);
		QTask.Make(CloseCoroutine(false));
	}
	
	protected override IEnumerator CloseCoroutine (bool destroy)
	{
		// Always closes without destroying the window, whatever argument is passed; the scene load
		// that follows replaces it.
		yield return StartCoroutine(base.CloseCoroutine(false));
		switch(closeInstruction)
		{
			case 0:
				Application.LoadLevel("StartMenu");
			break;
			case 1:
				PlayerPrefs.SetInt("CurrentLevel", Game.G.level);
				Application.LoadLevel("MainScene");
			break;
		}
	}
	
}
