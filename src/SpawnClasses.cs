/*
 * Mob types with hit points and a coin reward. Friendly kids have 1 HP and no coins, and Enemy
 * zombies range from 5 HP and 1 coin to 80 HP and 8 coins. A type placed in the scene acts as a
 * template, and New makes a fresh instance of the same subclass at full HP that shares the
 * template's sprites and keeps the template in originalClass.
 */
using UnityEngine;

public class Mob
{
	public Sprite bodySprite;
	public Sprite[] mainHeadAnimation;

	public Mob originalClass;

	public float initialHP { get; protected set; }
	public float HP { get; protected set; }
	public float coins { get; protected set; }

	/// <summary>
	/// The base version returns a plain Mob without the template's sprites, while each subclass
	/// shown overrides it to copy them.
	/// </summary>
	public virtual Mob New(Mob type)
	{
		return new Mob();
	}

	/// <summary>
	/// Returns true once the HP produced by Util.Min is exactly 0, and MobInstance then treats the
	/// mob as killed.
	/// </summary>
	public bool Damage(float value)
	{
		HP = Util.Min(HP - value, 0);
		if(HP == 0)
			return true;
		return false;
	}

}

/// <summary>
/// Mobs the player should not hit: killing one shows -1 in MobInstance instead of paying coins.
/// </summary>
public class Friendly : Mob
{
	
}
[System.Serializable]
public class Kid1 : Friendly
{
	public Kid1()
	{
		initialHP = 1;
		HP = initialHP;
	}
	/// <summary>
	/// Copies the sprites from the template and keeps the template as originalClass, while HP comes
	/// from the constructor.
	/// </summary>
	public override Mob New(Mob type)
	{
		return new Kid1 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}

[System.Serializable]
public class Kid2 : Friendly
{
	public Kid2()
	{
		initialHP = 1;
		HP = initialHP;
	}
	public override Mob New(Mob type)
	{
		return new Kid2 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}


/// <summary>
/// Mobs that growl as they rise and pay their coins when killed.
/// </summary>
public class Enemy : Mob
{

}



[System.Serializable]
public class Zombie1 : Enemy
{
	public Zombie1()
	{
		initialHP = 5;
		HP = initialHP;
		coins = 1;
	}
	public override Mob New(Mob type)
	{
		return new Zombie1 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie2 : Enemy
{
	public Zombie2()
	{
		initialHP = 10;
		HP = initialHP;
		coins = 2;
	}
	public override Mob New(Mob type)
	{
		return new Zombie2 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie3 : Enemy
{
	public Zombie3()
	{
		initialHP = 15;
		HP = initialHP;
		coins = 3;
	}
	public override Mob New(Mob type)
	{
		return new Zombie3 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie4 : Enemy
{
	public Zombie4()
	{
		initialHP = 20;
		HP = initialHP;
		coins = 4;
	}
	public override Mob New(Mob type)
	{
		return new Zombie4 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie5 : Enemy
{
	public Zombie5()
	{
		initialHP = 30;
		HP = initialHP;
		coins = 5;
	}
	public override Mob New(Mob type)
	{
		return new Zombie5 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie6 : Enemy
{
	public Zombie6()
	{
		initialHP = 40;
		HP = initialHP;
		coins = 6;
	}
	public override Mob New(Mob type)
	{
		return new Zombie6 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie7 : Enemy
{
	public Zombie7()
	{
		initialHP = 60;
		HP = initialHP;
		coins = 7;
	}
	public override Mob New(Mob type)
	{
		return new Zombie7 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
[System.Serializable]
public class Zombie8 : Enemy
{
	public Zombie8()
	{
		initialHP = 80;
		HP = initialHP;
		coins = 8;
	}
	public override Mob New(Mob type)
	{
		return new Zombie8 {mainHeadAnimation = type.mainHeadAnimation, bodySprite = type.bodySprite, originalClass = type};
	}
}
