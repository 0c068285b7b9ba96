using UnityEngine;

// Test for extensions method(Works in any class because it's static)
public static class TextShadow
{
	public static void SetShadowText(this TextMesh T, string text)
	{
		T.text = text;
		// Only the first direct child named "Text Shadow" is updated; deeper children are ignored.
		foreach(Transform c in T.transform)
		{
			if(c.gameObject.name == "Text Shadow")
			{
				c.GetComponent<TextMesh>().text = text;
				break;
			}
		}
	}
}
