using UnityEngine;

/// <summary>
/// The front page's Info window: its link button opens url; its exit button closes it.
/// </summary>
public class QWindowBasicInfoURL : QWindowBasic
{
	public GameObject linkButton;
	public string url;

	protected override void Update()
	{
		if(!canControl) return;
		base.Update();
		if(Input.GetMouseButtonUp(0) && linkButton && getMainGO == linkButton){
			SoundManager.S.popSource.Play();
			Application.OpenURL(url);
		}
	}
}
