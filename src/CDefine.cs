/*
 * Defines shared enums for character states, event trigger kinds, UI item kinds, render layers,
 * click actions and slide directions. Each value is either set explicitly or follows the previous
 * one, so reordering members changes the numbers they stand for.
 */
using UnityEngine;


public enum char_state
{
	none = -1,
	
	idle = 0x00,
	walk = 0x01,
	hit = 0x02,
	stun = 0x03,
	die = 0x04,
	attack = 0x05,
	skill = 0x06,
	untouchable = 0x07,
	hide = 0x08,
	walkToFormation = 0x09
}
public enum t_type{
	none = 0x00,
	
	C_DIE = 0x01,
	C_DIE_TEAM = 0x02,
	C_DODGE = 0x03, 
	C_BLOCK = 0x04,
	C_DAMAGED = 0x05,
	C_DAMAGED_R = 0x06,
	C_ATT = 0x07,
	C_ATT_R = 0x08,
	C_STRK = 0x09,
	C_STRK_R = 0x0a,
	C_SummonPost = 0x0b,
	C_hp_low = 0x0c,
	C_PreNormalAttack = 0x0d,
	C_CriticalNormalAttack = 0x0e,
	R_Start = 0x0f,
	R_End = 0x10,
	R_HealingTime = 0x11,
	R_GetItemTime = 0x12,
	S_Start = 0x13,
	S_Finish = 0x14,
	S_Complete = 0x15,
	S_Fail = 0x16,
	
	THR_S = 0x17,
	THR_E = 0x18,
	THR_HIT = 0x19,
	
}
public enum type_item{
	TEXT=0,
	BUTTON,
	CHECK,
	IMAGE,
	GAUGE,
	PANEL,
	ANIMATION,
	MOVIE,
	INPUT,
	LIST,
	TREE,
	OBJECT
}
public enum Layer_index
{
	none = -1,
	PopupHide=27,
	/// <summary>
	/// Popup takes 28 by following PopupHide. Nothing is named 29, and SystemOvect follows
	/// SystemFade as 31.
	/// </summary>
	Popup,
	SystemFade=30,
	SystemOvect

};
public enum ClickAction{
	none =0,
	State,
	Show,
	Hide,
	Create,
	Delete,
	ShowFlip
}
public enum type_move{
	none = 0,
	top_down = 1,
	bot_up = 2,
	left_right = 3,
	right_left = 4
	
}
