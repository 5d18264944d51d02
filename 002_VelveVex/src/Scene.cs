namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// The kind of the current scene. A stage reserves its type when the change is prepared
	/// (ResScene) and changes to it once its scene is entered (CurScene); PreScene keeps the type
	/// that was current before the last change.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// The scene types; a name the code also writes in another spelling (Territory, SimBattle ...) is
		/// the same type, and so is the territory read as MAIN, Main or MAIN_2.
		/// </summary>
		public enum Type
		{
			NONE = 0,
			LOGIN,
			LOBBY,	// 2, and TERRITORY_EDIT 4: the left seat's relogin sends them and its answer reads them back
			Lobby = LOBBY,
			LOAD,
			TERRITORY_EDIT,
			Title,
			LOBBY_BOARD,
			TOPMENU,
			BASE,
			TOWN,
			TOWNLOAD01,
			TERRITORY,
			Territory = TERRITORY,
			MAIN = TERRITORY,
			Main = TERRITORY,
			MAIN_2 = TERRITORY,
			TERRITORY_EDIT_SIEGE,
			TERRITORY_EX,
			TERRITORY_EX_RESOURCE,
			VISIT,
			VISIT_TERRITORY,
			VisitTerritory = VISIT_TERRITORY,
			QUEST,
			QUEST_EDIT,
			QUEST_TERRITORY,
			QUEST_TUTORIAL,
			QuestTerritoryEdit,
			REALM,
			TRIBE,
			MYROOM,
			UNIT_NURTURE_ROOM,
			ETERNIUM,
			GUILD_DUNGEON,
			SEIGE_RANDOM_MISSION_UI,
			SIEGE,
			SIEGE_GUILD_BATTLE,
			ATTACK,
			COMBAT,
			BATTLE,
			Battle = BATTLE,
			BATTLE11,
			BATTLEROOM,
			BATTLE_READY,
			BATTLE_START,
			BATTLE_TEST,
			BATTLE_TUTORIAL,
			BATTLE_INGAME,
			BATTLE_INGAME_RTS,
			BATTLE_SIMULATION,
			BATTLEDEFENSE,
			BATTLE_DEFENSE = BATTLEDEFENSE,
			INGAME,
			SIMULATION,
			SIMBATTLE,
			SimBattle = SIMBATTLE,
			SimBattleReplay,
			BattleReplay,
			REPLAY,
			REPLAY10 = SimBattleReplay,
			PVP,
			PVP_STAGE,
			PVP_ZOOM,
			PVP_REPLAY,
			PLAY_PVP,
			LOADING_PVP,
			EVENTPVP,
			STRATEGY_PVP,
			RTS,
			RTS_BATTLE_OBSERVER,
			MONSTER,
			MONSTER_BEHAVIOR,
			TUTORIAL,
			TUTORIALBATTLEROOM,
			MAX
		}

		static Type m_eCurScene = Type.NONE;
		static Type m_ePreScene = Type.NONE;
		static Type m_eResScene = Type.NONE;

		public static Type CurScene
		{
			get { return m_eCurScene; }
		}

		public static Type PreScene
		{
			get { return m_ePreScene; }
		}

		/// <summary>
		/// The type reserved by a stage whose scene change is pending; NONE once the change is made.
		/// </summary>
		public static Type ResScene
		{
			get { return m_eResScene; }
		}

		public static void ReservedSceneType( Type eType )
		{
			m_eResScene = eType;
		}

		public static void ChangeSceneType( Type eType )
		{
			m_ePreScene = m_eCurScene;
			m_eCurScene = eType;
			m_eResScene = Type.NONE;
		}
	}
}
