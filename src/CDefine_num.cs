/*
 * Holds numeric enums for weapon kinds, targeting choices, value factors, path roots and curve
 * shapes. Members without initializers count up from the previous value.
 */
using UnityEngine;

public enum w_type
{
	none=0,
	move,
	direct,
	throwable,
	summon,
	condition,
	transform,
	run,
	act,
	inj,
	
	/// <summary>
	/// size follows the last kind, so it equals the number of kinds before it, counting none: 10.
	/// </summary>
	size
	
}
public enum type_target
{
	E_near_at=0,
	E_near,
	E_far,
	E_mid,
	E_int_high,
	E_hp_low,
	E_range_front,
	E_range,
	E_health,
	E_action,
	E_subcharged,
	E_charged,
	E_mage,
	E_warr,
	E_random,
	E_dead,
	E,
	M_near,
	M_far,
	M_range_front,
	M_range,
	M_int_high,
	M_hp_low,
	M_sp_high,
	M_weak,
	M_health,
	M_subcharged,
	M_charged,
	M_mage,
	M_warr,
	M_front,
	M_random,
	M_dead,
	M,
	Me,
	Me_summon,
	Me_and_summon,
	A_weak,
	A_health,
	A_action,
	A_subcharged,
	A_charged,	
	A_mage,
	All
}

public enum type_nvalue_factor
{
	none =0,
	slv,
	dist,
	
	
	
	clv,
	elv,
	
	mlv,
	cdmg,
	edmg,
	
	cdef,
	edef,
	
	chp,
	ehp,
	
	rnd,
}

public enum type_path{
	
	ASSET_PATH = 0,
	LOCAL_PATH = 1,
	
}

public enum type_curve
{
	linear = 0,
	sin_fast = 1,
	sin_slow = 2
}
