/*
 * Declares music track ids with a count sentinel, index and bit-position enums for stored data,
 * and an internal move direction enum.
 */
using UnityEngine;
using ChatServer;

public enum bgm_list{
	none=-1, 

	bgm_maintown,
	bgm_products,
	bgm_tobattle,

	bgm_bt_normal,
	bgm_bt_daily,
	bgm_bt_bootcamp,
	bgm_bt_colosseum,
	bgm_bt_dual,
	bgm_bt_victory,
	bgm_bt_defeat,
	bgm__bt_daily2,
	bgm__bt_pvp, 
	bgm__bt_bossbattle,

	/// <summary>
	/// count follows the last track, so it equals 13.
	/// </summary>
	count
}

public enum META_DATA_INDEX{
	CoinCount = 0,
	ChapterCount = 1,
	BitFlag = 2,
	ChapterDataBasePointer=3,
}

public enum META_BIT_SPEC{
	isAdHide = 0,
	OwnBigBird = 1,
	OwnSmallBird = 2,
	none1 = 3,
	none2 = 4,
	none3 = 5,
	none4 = 6,
	none5 = 7,
}
public enum CHAP_DATA_INDEX{
	isOwnNextStage = 0,
	/// <summary>
	/// Stage entries start at 1 and step by two, so the last is 15 and SIZE, 17, sits two past it.
	/// </summary>
	stage1 =1,
	stage2 =3,
	stage3 =5,
	stage4 =7,
	stage5 =9,
	stage6 =11,
	stage7 =13,
	stage8 =15,
	SIZE = 17,
}

public enum STAGE_BIT_SPEC{
	star1 =0,
	star2 = 1,
	none0 = 2,
	none1 = 3,
	none2 = 4,
	none3 = 5,
	isStageOpened = 6,
	isClearBigBird = 7,

	cp1 = 8,
	cp2 = 9,
	cp3 = 10,
	cp4 = 11,

	coin1 = 12,
	coin2 = 13,
	coin3 = 14,
	coin4 = 15,
}

internal enum MOVE
{
	STOP=0,
	DOWN,
	UP,
	LEFT,
	RIGHT,
};
