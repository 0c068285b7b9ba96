/*
 * Sizes a bar to a world length proportional to max HP and shows the current fraction by scaling
 * Green along x. Make must run first: it stores initialHP, which Set divides by, and sizes Bar.
 */
using UnityEngine;

public class Healthbar : MonoBehaviour 
{
    private float thickness;
    private float length;
    public Transform Bar;
    public Transform Green;
    public SpriteRenderer RedRend;
    public SpriteRenderer GreenRend;
    private float initialHP;
    public bool hidden;
    private float dX, dY, dZ;

	float thicknessUnit = 0.136f;
	float lengthUnit = 0.0432f;


    public void Make(float HP)
    {
		thickness = thicknessUnit;
		// At 0.0432 per HP, 100 HP makes a bar 4.32 units long.
		length = lengthUnit * HP;
        initialHP = HP;
        // The ratio of local to world scale undoes parent scaling: local 1 with lossy 2 gives 0.5,
        // so the bar's world length equals length.
        dX = Bar.localScale.x / Bar.lossyScale.x;
        dY = Bar.localScale.y / Bar.lossyScale.y;
        dZ = Bar.localScale.z / Bar.lossyScale.z;
        Bar.localScale = new Vector3(length * dX, thickness * dY, dZ);
		if(hidden)
			Hide();
    }
	public void Make(float HP, float thicknessMultiplier, float lengthMultiplier)
    {
		thickness = thicknessUnit * thicknessMultiplier;
		length = lengthUnit * HP * lengthMultiplier;
        initialHP = HP;
        dX = Bar.localScale.x / Bar.lossyScale.x;
        dY = Bar.localScale.y / Bar.lossyScale.y;
        dZ = Bar.localScale.z / Bar.lossyScale.z;
        Bar.localScale = new Vector3(length * dX, thickness * dY, dZ);
		if(hidden)
			Hide();
    }
	public void SetInitialHP(float initialHP)
	{
		this.initialHP = initialHP;
	}
    public void Set(float HP)
    {
        // At 30 of 100 HP, Green's local x scale becomes 0.3.
        Green.localScale = new Vector3(HP / initialHP, 1, 1);
        if (hidden)
            Unhide();
    }
    public void Hide()
    {
        hidden = true;
        RedRend.enabled = false;
        GreenRend.enabled = false;
    }
    public void Unhide()
    {
        hidden = false;
        RedRend.enabled = true;
        GreenRend.enabled = true;
    }
}
