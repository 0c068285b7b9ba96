/// <summary>
/// Weapon type numbers, as Player, Shop and QWindowItemDetails use them: 0 is no weapon, 1 the Hammer
/// Axe, 3 the Desert Eagle, 4 the Machete, 5 the Shotgun, 7 the Chainsaw and 8 the SMG.
/// </summary>
public enum Weapons {
	Fists		= 0,
	HammerAxe	= 1,
	DesertEagle	= 3,
	Machete		= 4,
	Shotgun		= 5,
	Chainsaw	= 7,
	SMG			= 8
}
