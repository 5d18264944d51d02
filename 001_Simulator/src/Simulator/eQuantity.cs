/*
 * Small option enums for completion, use, sound channel, value modification, player kind, quantity
 * comparison and buff types.
 */
namespace Simulator
{
	public enum eComplete
	{
		UnComplete,		// 완료되지 않음
		Complete		// 완료됨
	}

	public enum eUse
	{
		UnUse,
		Use
	}

	public enum eSoundType
	{
		sfx,
		bgm,
		amb
	}

	public enum eModifyValue
	{
		add,			// 더하기
		subtract,		// 빼기
		set				// 지정
	}

	public enum ePlayer
	{
		NPCCharacter,
		Player
	}

	public enum eQuantity
	{
		highThan,		// 이상
		exactly,		// 정확히
		least			// 이하
	}

	/// <summary>
	/// Values run from HP = 0 to DEATH = 9; SCALE, BLINK, ATTACKWEIGHT and DOTDAMAGE follow as 10
	/// to 13.
	/// </summary>
	public enum eBuffType
	{
		HP,
		MAXHP,
		ATTACKPOWER,
		ATTACKSPEED,
		MOVESPEED,
		TEAMCHANGE,
		STUN,
		TRAP,
		FREEZE,
		DEATH
		,SCALE
		,BLINK
		,ATTACKWEIGHT
		,DOTDAMAGE
	}
}
