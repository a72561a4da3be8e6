/*
 * String constants that name effect sounds, grouped into two classes: sound_main covers the work
 * scenes (fishing, pub, smithy, lab, drug making) and general interface feedback, and sound_battle
 * covers combat. Each value is a compile-time const, so it is copied into every place that uses
 * it, and code that compares or looks up sounds sees only the string, never the constant's name.
 */
using UnityEngine;

public class sound_main
{
	// Sfx 
	public const string FISH_WAVE     = "efx_wave";
	public const string FISH_SPLASH   = "efx_splash";
	public const string FISH_SHALL    = "efx_shall";

	/// <summary>
	/// PUB_BOIL and LAB_BOIL hold the same string, so both names select one sound, and changing
	/// either value separates them.
	/// </summary>
	public const string PUB_BOIL      = "efx_boil";
	public const string PUB_CUTTING   = "efx_cutting";
	public const string PUB_FRY       = "efx_fry";

	public const string SMITH_BELLOWS    = "efx_bellows";
	public const string SMITH_GRINDING   = "efx_grinding";
	public const string SMITH_HAMMERING  = "efx_hammering";

	public const string LAB_BOIL    = "efx_boil";
	public const string LAB_CANDLE  = "efx_candle";
	public const string LAB_MAGIC   = "efx_magic";

	public const string DRUG_CRUSH      = "efx_crush";
	public const string DRUG_POUR       = "efx_pour";
	public const string DRUG_MILLSTONE  = "efx_millstone";


	//-------------

	public const string efx_town          = "efx_town";
	public const string efx_bt            = "efx_bt";

	public const string efx_confirm       = "efx_confirm";
	public const string efx_deny          = "efx_deny";
	public const string efx_input         = "efx_input";

	public const string efx_trade         = "efx_trade";
	public const string efx_equip         = "efx_equip";

	public const string efx_lvup          = "efx_lvup";
	public const string efx_expup         = "efx_expup";
	public const string efx_gradeup       = "efx_gradeup";
	public const string efx_rankup        = "efx_rankup";

	public const string efx_coin          = "efx_coin";
	public const string efx_pop           = "efx_pop";
	public const string efx_slide         = "efx_slide";

	public const string efx_heartbeat     = "efx_heartbeat";
	public const string efx_tobattle      = "efx_tobattle";

	/// <summary>
	/// The value is spelled differently from this constant's name; callers get the value, whatever
	/// the name says.
	/// </summary>
	public const string efx_gaugeup       = "efx_gageup";
	public const string efx_inputw        = "efx_inputw";

	public const string efx_star          = "efx_star";

	public const string efx_getcha02      = "efx_getcha02";
	public const string efx_getcha01      = "efx_getcha01";
	public const string efx_getitem       = "efx_getitem";
	public const string efx_new           = "efx_new";
	public const string efx_button        = "efx_button";
}


/// <summary>
/// Combat sounds; unlike sound_main, the names here are upper-case labels and differ from their
/// values.
/// </summary>
public class sound_battle
{
	public const string HIT1				= "efx_hit01";
	public const string HIT2				= "efx_hit02";
	public const string CANNON_READY		= "efx_cannonrd";
	public const string CANNON_BTN			= "efx_cannonfire";

	/// <summary>
	/// Two firing and three impact variants are separate constants, so choosing between them is up
	/// to the caller.
	/// </summary>
	public const string CANNON_FIRE1		= "efx_cannonfire01";
	public const string CANNON_FIRE2		= "efx_cannonfire02";

	public const string CANNON_HIT1			= "efx_bomb01";
	public const string CANNON_HIT2			= "efx_bomb02";
	public const string CANNON_HIT3			= "efx_bomb03";
	public const string CANNON_CRI			= "efx_critical";
	public const string ITEM_GET			= "efx_get_item";

	public const string BOSS                = "efx_bossbattle";
	public const string DROP_GOLD			= "efx_gold";
}
