/*
 * Tests framework pieces against the game's own process-wide singletons: startup into the login
 * stage, tutorial widget locking, the active-state queue, the patch launcher on a temporary data
 * root, quest trigger files and quest-driven states, unit and building events, the quest book, the
 * sound setting and stage moves. Tests that change shared state, such as quest completion, the
 * selected quest, Time.timeScale, a PlayerPrefs key or TsLoader.localRoot, put it back in finally
 * blocks, so the tests that follow start from the same state. The helper types at the end record
 * stage callbacks, gate a trigger on a number, and give the launcher a handler with no behaviour
 * of its own.
 */
using System.Collections;
using System.Collections.Generic;
using InHouse.Framework.ActiveState;
using Teldetec.Framework.Stage;
using EventTriggerSystem;
using UnityEngine;
using NPatch.Launcher.Task;
using Xunit;

// The game's singletons, engine objects and data root are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("Game")]
public class FrameworkTests
{
	[Fact]
	public void GameStartsAsTheHostDoesAndTheLoginStageBegins()
	{
		// As the host does: the first scene's objects, then frames.
		foreach ( string name in new string[] { "UI Root (2D)", "UIEvent" } )
		{
			// Instantiate names a copy with a "(Clone)" suffix, so each copy is renamed to let
			// lookups by its plain name, such as GameObject.Find, match.
			GameObject sceneObject = (GameObject)UnityEngine.Object.Instantiate( Resources.Load( name, typeof( GameObject ) ) );
			sceneObject.name = name;
		}
		GameObject startup = new GameObject( "@Startup" );
		startup.AddComponent<Startup>();
		// Ten frames at 1/30 s give Startup time to build the framework object and reach the login
		// stage, which the asserts below check.
		for ( int i = 0; i < 10; ++i )
			EngineLoop.RunFrame( 1f / 30f );

		Assert.NotNull( GameObject.Find( "@MainFrameWork" ) );
		Assert.Equal( Teldetec.Framework.Stage.Scene.Type.LOGIN, Teldetec.Framework.Stage.Scene.CurScene );
		Assert.NotNull( NrTSingleton<LoginStageWorker>.Instance.GetStartLoginActive() );
	}

	[Fact]
	public void TutorialStepLeavesOnlyItsControlUsableAndTheEndFreesAll()
	{
		GameObject kRoot = new GameObject("SelectBuilding");
		GameObject kBuild = new GameObject("Btn_Build");
		GameObject kSell = new GameObject("Btn_Sell");
		kBuild.transform.parent = kRoot.transform;
		kSell.transform.parent = kRoot.transform;
		UIButton kBuildButton = kBuild.AddComponent<UIButton>();
		UIButton kSellButton = kSell.AddComponent<UIButton>();

		// With false and a child name, every widget under the root is disabled except the named
		// one: Btn_Build stays enabled and Btn_Sell goes off.
		PublicMethod.SetWidgetEnable(kRoot, false, "Btn_Build");
		Assert.True(kBuildButton.isEnabled);
		Assert.False(kSellButton.isEnabled);

		// An empty name excepts nothing, so Btn_Build is disabled too.
		PublicMethod.SetWidgetEnable(kRoot, false, string.Empty);
		Assert.False(kBuildButton.isEnabled);

		PublicMethod.SetWidgetEnable(kRoot, true, string.Empty);
		Assert.True(kBuildButton.isEnabled);
		Assert.True(kSellButton.isEnabled);
	}

	[Fact]
	public void ActiveStateQueueRunsEachStateOncePerUpdateAndDropsThoseThatEnd()
	{
		var log = new List<string>();
		var queue = new ActiveStateQueue();
		int waits = 0;
		// A step that waits two updates, then hands over to its successor and ends.
		queue.Enqueue(new ActiveStateDelegate(asc =>
		{
			log.Add("first");
			if (++waits < 3)
				return true;
			asc.Enqueue(new ActiveStateDelegate(next => { log.Add("second"); return false; }));
			return false;
		}));

		queue.Update();
		queue.Update();
		// After two updates the first step is still the only entry.
		Assert.Equal(1, queue.Count);
		queue.Update();
		// The successor enqueued during this pass waits for the next Update.
		Assert.Equal(new[] { "first", "first", "first" }, log);
		Assert.Equal(1, queue.Count);
		queue.Update();
		// The fourth update runs the successor once; it returns false, so the queue empties and
		// Dequeue gives null.
		Assert.Equal("second", log[3]);
		Assert.Equal(0, queue.Count);
		Assert.Null(queue.Dequeue());
	}

	/// <summary>
	/// Waits (at most five seconds) until the launcher's thread reaches the stage.
	/// </summary>
	static bool WaitStage( TestPatchHandler handler, NPATCHSTAGE stage )
	{
		// 500 polls of 10 ms bound the wait at five seconds; the stage field is written by the
		// launcher's own thread.
		for ( int i = 0; i < 500 && handler.stage != stage; ++i )
			System.Threading.Thread.Sleep( 10 );
		return handler.stage == stage;
	}

	[Fact]
	public void PatchFinishesFromTheLocalDataAndNeverFetchesAMissingFile()
	{
		// A fresh GUID-named folder keeps runs apart; it is deleted in the finally block.
		string root = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "npatch_" + System.Guid.NewGuid().ToString( "N" ) );
		System.IO.Directory.CreateDirectory( System.IO.Path.Combine( root, "ndt" ) );
		System.IO.File.WriteAllText( System.IO.Path.Combine( root, "ndt", "a.txt" ), "abc" );
		// The listed size, 3, equals the length of the "abc" written to a.txt.
		System.IO.File.WriteAllText( System.IO.Path.Combine( root, "patchlist.txt" ), "[Table]\nndt/a.txt\t3\tAll\n" );
		try
		{
			// Every listed file is in place: the start is asked, the data reported updated, the
			// patch ends in success with nothing to download.
			GameObject go = new GameObject( "PatchTest" );
			TestPatchHandler handler = go.AddComponent<TestPatchHandler>();
			Assert.True( handler.LanucherCore.PatchStart( root, "http://127.0.0.1:1", handler, "test", false, false, false, string.Empty ) );
			Assert.True( WaitStage( handler, NPATCHSTAGE.CHECK_START ) );
			// Answering the check-start stage with SUCCESS lets the launcher go on.
			handler.taskResult = TaskResult.SUCCESS;
			Assert.True( WaitStage( handler, NPATCHSTAGE.UPDATE_DATA ) );
			// The test moves the stage on from UPDATE_DATA itself; the launcher then reaches
			// FINISH.
			handler.stage = NPATCHSTAGE.CHECK_USER_CONFIRM;
			Assert.True( WaitStage( handler, NPATCHSTAGE.FINISH ) );
			Assert.Equal( ERRORLEVEL.SUCCESS, handler.errorLevel );
			Assert.Equal( 0L, Launcher.Instance._status.totalDownloadSize );

			// A listed file the data lacks (and no shipped pack holds) is not downloaded: the
			// patch fails and says so.
			System.IO.File.WriteAllText( System.IO.Path.Combine( root, "patchlist.txt" ), "[Table]\nndt/a.txt\t3\tAll\nndt/b.txt\t10\tAll\n" );
			// NONE keeps the second run waiting at CHECK_START until its download size has been
			// checked.
			handler.taskResult = TaskResult.NONE;
			Assert.True( handler.LanucherCore.PatchStart( root, "http://127.0.0.1:1", handler, "test", false, false, false, string.Empty ) );
			Assert.True( WaitStage( handler, NPATCHSTAGE.CHECK_START ) );
			// 10 is the size listed for b.txt; a.txt is present and adds nothing.
			Assert.Equal( 10L, Launcher.Instance._status.totalDownloadSize );
			handler.taskResult = TaskResult.SUCCESS;
			Assert.True( WaitStage( handler, NPATCHSTAGE.FINISH ) );
			Assert.Equal( ERRORLEVEL.ERROR, handler.errorLevel );
			Assert.Contains( "ndt/b.txt", handler.errorString );
			Assert.False( System.IO.File.Exists( System.IO.Path.Combine( root, "ndt", "b.txt" ) ) );
		}
		finally
		{
			System.IO.Directory.Delete( root, true );
		}
	}

	[Fact]
	public void QuestTriggerFileMakesItsTriggersAndTheirStateWaitsForTheQuest()
	{
		// A "[Trigger] name" line opens a trigger and the tab-separated lines after it add items
		// with key=value settings; the "#" line makes no trigger, so exactly one comes back.
		List<EventTrigger> triggers = QuestManager.ParseEventTriggers( new string[]
		{
			"# quest 001.01.002",
			"[Trigger] after quest",
			"State_QuestCompleted\tQuestKind=001.01.002",
			"Action_RemoveEffect\tX=3\tY=4\tEffectName=eff_arrow",
		} );

		Assert.Single( triggers );
		EventTrigger trigger = triggers[0];
		Assert.Equal( "after quest", trigger.Name );
		Action_RemoveEffect action = Assert.IsType<Action_RemoveEffect>( Assert.Single( trigger.Actions ) );
		Assert.Equal( 3, action.X );
		Assert.Equal( 4, action.Y );
		Assert.Equal( "eff_arrow", action.EffectName );

		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		// Quest 001.01.002 is addressed here as 1, 1, 2; it starts incomplete so the state has
		// something to wait for.
		quests.SetComplete( 1, 1, 2, false );
		try
		{
			EventTriggerManager.Instance.AddTrigger( trigger );
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
			Assert.False( trigger.IsFinished );

			// Once the quest is complete, two more updates finish the trigger.
			quests.SetComplete( 1, 1, 2, true );
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
			Assert.True( trigger.IsFinished );
		}
		finally
		{
			EventTriggerManager.Instance.RemoveTrigger( trigger );
			quests.SetComplete( 1, 1, 2, false );
		}
	}

	[Fact]
	public void QuestNotCompleteStateWithoutAQuestWaitsOnTheSelectedQuest()
	{
		// Without a QuestKind the state waits on the quest manager's SelectedQuest, which is saved
		// here and restored in the finally block.
		EventTrigger trigger = Assert.Single( QuestManager.ParseEventTriggers( new string[]
		{
			"[Trigger] while the quest is open",
			"State_QuestNotComplete",
			"Action_BattlePause",
		} ) );
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		string selected = quests.SelectedQuest;
		quests.SelectedQuest = "001.01.002";
		quests.SetComplete( 1, 1, 2, true );
		try
		{
			Time.timeScale = 1f;
			EventTriggerManager.Instance.AddTrigger( trigger );
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
			// The time scale staying at 1 shows the pause action has not run while the selected
			// quest is complete.
			Assert.Equal( 1f, Time.timeScale );
			Assert.False( trigger.IsFinished );

			quests.SetComplete( 1, 1, 2, false );
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
			Assert.True( trigger.IsFinished );
		}
		finally
		{
			EventTriggerManager.Instance.RemoveTrigger( trigger );
			quests.SetComplete( 1, 1, 2, false );
			quests.SelectedQuest = selected;
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void QuestTriggerEventsWaitForTheirOwnUnitKillsAndBuildingHp()
	{
		SimulatorTests.LoadBattleTables();
		const int Bank = 3, Swordman = 1004, Archer = 1005;
		List<EventTrigger> triggers = QuestManager.ParseEventTriggers( new string[]
		{
			"[Trigger] archer dropped",
			"Event_UnitDrop\tUnitCode=ARCHER",
			"[Trigger] two swordmen killed",
			"Event_UnitKilling\tUnitName=SWORDMAN\tKillingCount=2",
			"[Trigger] two archers killed",
			"Event_UnitKilling\tUnitName=ARCHER\tKillingCount=2",
			"[Trigger] bank at half its hp",
			"Event_BuildingHp\tBuilding=BANK\tPercent=50",
		} );
		// One trigger per "[Trigger]" header, in file order, so triggers[0] to triggers[3] match
		// the four headers.
		Assert.Equal( 4, triggers.Count );
		try
		{
			foreach ( EventTrigger trigger in triggers )
				EventTriggerManager.Instance.AddTrigger( trigger );

			// A swordman (a lower kind) dropped is not the archer; the archer is.
			EventTriggerManager.Instance.OnEvent( typeof( Event_UnitDrop ), Swordman );
			Assert.False( triggers[0].Events[0].IsOccurred );
			EventTriggerManager.Instance.OnEvent( typeof( Event_UnitDrop ), Archer );
			Assert.True( triggers[0].Events[0].IsOccurred );

			// Each event counts the kills of its own unit.
			EventTriggerManager.Instance.OnEvent( typeof( Event_UnitKilling ), Swordman );
			EventTriggerManager.Instance.OnEvent( typeof( Event_UnitKilling ), Archer );
			Assert.False( triggers[1].Events[0].IsOccurred );
			Assert.False( triggers[2].Events[0].IsOccurred );
			EventTriggerManager.Instance.OnEvent( typeof( Event_UnitKilling ), Swordman );
			Assert.True( triggers[1].Events[0].IsOccurred );
			Assert.False( triggers[2].Events[0].IsOccurred );

			// Without a cell the bank's hp still counts: 200 of 200 is not half, 80 is.
			EventTriggerManager.Instance.OnEvent( typeof( Event_BuildingHp ), 16, 16, Bank, 200 );
			Assert.False( triggers[3].Events[0].IsOccurred );
			EventTriggerManager.Instance.OnEvent( typeof( Event_BuildingHp ), 16, 16, Bank, 80 );
			Assert.True( triggers[3].Events[0].IsOccurred );
		}
		finally
		{
			foreach ( EventTrigger trigger in triggers )
				EventTriggerManager.Instance.RemoveTrigger( trigger );
		}
	}

	[Fact]
	public void QuestBookFollowsTheQuestTableAndTheQuestListOpensItsContents()
	{
		string root = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "quest_" + System.Guid.NewGuid().ToString( "N" ) );
		System.IO.Directory.CreateDirectory( System.IO.Path.Combine( root, "ndt" ) );
		// The 002 rows list quest 005 before 003, so the checks below show that order comes from
		// the table and not from the numbers.
		System.IO.File.WriteAllText( System.IO.Path.Combine( root, "ndt", "quest.txt" ),
			"[Info]\n001.01.001\tt\t0\t0\t90\t2\t0\n001.01.002\tt\t0\t0\t90\t0\t0\n002.01.005\tt\t0\t0\t90\t0\t0\n002.01.003\tt\t0\t0\t90\t0\t0\n" );
		string oldRoot = TsLoader.localRoot;
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		// The quest manager is also used through ITable, whose Clear and Add fill its own list
		// with the entry made here.
		ValtaNix.ITable list = quests;
		try
		{
			TsLoader.localRoot = root;
			Assert.True( NrTSingleton<TableQuest>.Instance.Load( "ndt/quest", false ) );
			quests.ClearPackageList();
			list.Clear();
			list.Add( new NrQuestManager { PackageKind = 2, GroupKind = 1, QuestType = "SIEGE", OpenLimitNum = 10002 } );

			// Packages, groups and quests come in the order of the table; the line runs through all.
			Assert.Equal( 2, quests.GetPackageCount() );
			Quest.QuestGroup group = quests.GetGroup( 2, 1 );
			Assert.Equal( 2, group.GetQuestCount() );
			// Index 0 of package 2, group 1 is quest 5, the first of that group in the table.
			Assert.Equal( (short)5, group.GetQuestKindByIndex( 0 ) );
			// The line runs 001.01.001 (0), 001.01.002 (1), 002.01.005 (2), 002.01.003 (3), so
			// quest 2, 1, 3 is at index 3.
			Assert.Equal( 3, quests.GetQuestLineIndexByQuestKind( 2, 1, 3 ) );
			Assert.True( quests.IsSIEGE( 2 ) );
			Assert.False( quests.IsRTS_Campaign( 2 ) );

			// The content of the group's open limit opens with the group's last quest.
			Assert.Equal( "002.01.003", quests.Get_OpenLimitNum( 10002 ) );
			Assert.False( quests.Check_Limit_Open( 10002, false ) );
			quests.SetComplete( 2, 1, 3, true );
			Assert.True( quests.IsComplete( 10002 ) );
			Assert.True( quests.Check_Limit_Open( 10002, false ) );
			// A limit number no entry carries is also reported open.
			Assert.True( quests.Check_Limit_Open( 40000, false ) );
		}
		finally
		{
			quests.SetComplete( 2, 1, 3, false );
			list.Clear();
			quests.ClearPackageList();
			TsLoader.localRoot = oldRoot;
			System.IO.Directory.Delete( root, true );
		}
	}

	[Fact]
	public void SoundSwitchedOffInTheBattleMenuIsKeptOnTheDevice()
	{
		GameHarness.StartGame();
		GameSetting setting = NrTSingleton<GameSetting>.Instance;
		// With the SFX key gone, Load gives the default, which the assert below shows is on.
		PlayerPrefs.DeleteKey( "SFX" );
		setting.Load();

		// Sound effects switched off in the battle menu are kept on the device as the menu
		// closes: a fresh read gives them back.
		try
		{
			PvPMenuPopUpDlg menu = UIFormManager.Instance.GetUIForm<PvPMenuPopUpDlg>( "AttackMain_PVP_MenuPopup", "UI Root (2D)" );
			menu.Open();
			Assert.True( setting.get_sfx() );
			// The search includes inactive buttons (true) and picks the off checkbox by its name.
			System.Array.Find( menu.UIObject.GetComponentsInChildren<UIButton>( true ), b => b.name == "Checkbox_SFX_OFF" ).gameObject.SendMessage( "OnClick" );
			Assert.False( setting.get_sfx() );
			menu.Close();
			// Reloading from PlayerPrefs after Close shows the off value was written to the
			// device, while music is left on.
			setting.Load();
			Assert.False( setting.get_sfx() );
			Assert.True( setting.get_music() );
		}
		finally
		{
			PlayerPrefs.DeleteKey( "SFX" );
			setting.Load();
		}
	}

	/// <summary>
	/// Records each stage callback and task step in a shared log, so the order StageSystem drives
	/// them in can be compared as one list.
	/// </summary>
	class RecordingStage : AStage
	{
		public readonly List<string> Log;
		readonly Scene.Type type;
		public RecordingStage(List<string> log, Scene.Type type) { Log = log; this.type = type; }
		public override Scene.Type SceneType() { return type; }
		/// <summary>
		/// Reserving its own type here is what the ResScene asserts of the test read.
		/// </summary>
		public override void OnPrepareSceneChange() { Log.Add(type + " prepare (current " + Scene.CurScene + ")"); Scene.ReservedSceneType(type); }
		public override void OnEnter()
		{
			Log.Add(type + " enter");
			// Serial tasks run one after another, so "ui" starts only after the two frames of
			// "load"; "watch" runs beside them.
			StartTaskSerial(Task("load", 2));
			StartTaskSerial(Task("ui", 1));
			StartTaskPararell(Task("watch", 3));
		}
		public override void OnExit() { Log.Add(type + " exit"); }
		protected override void OnUpdateAfterStagePrework() { Log.Add(type + " update"); }
		IEnumerator Task(string name, int frames)
		{
			for (int i = 0; i < frames; ++i)
			{
				Log.Add(name + " " + i);
				yield return null;
			}
			// Only the end of the load task commits the scene change, so CurScene follows once
			// loading is done.
			if (name == "load")
				Scene.ChangeSceneType(type);
		}
	}

	[Fact]
	public void StageSystemMovesStagesAndRunsTheirTasksBeforeTheStageUpdate()
	{
		var log = new List<string>();
		Scene.Type before = Scene.CurScene;
		StageSystem.ReserveMoveStage(new RecordingStage(log, Scene.Type.LOGIN));
		for (int i = 0; i < 5; ++i)
			StageSystem.Update();

		// Update one prepares, enters and runs load 0 and watch 0; update three runs ui 0 and
		// watch 2 after load has changed the scene; the stage's own update is logged only on
		// updates four and five, once its tasks have run out.
		Assert.Equal(new[]
		{
			"LOGIN prepare (current " + before + ")", "LOGIN enter",
			"load 0", "watch 0",
			"load 1", "watch 1",
			"ui 0", "watch 2",
			"LOGIN update",
			"LOGIN update",
		}, log);
		Assert.Equal(Scene.Type.LOGIN, Scene.CurScene);
		Assert.Equal(Scene.Type.NONE, Scene.ResScene);

		// The next stage prepares while the old one is still current, then the old one exits.
		log.Clear();
		StageSystem.ReserveMoveStage(new RecordingStage(log, Scene.Type.LOBBY));
		StageSystem.Update();
		Assert.Equal(new[] { Scene.Type.LOBBY + " prepare (current LOGIN)", "LOGIN exit", Scene.Type.LOBBY + " enter", "load 0", "watch 0" }, log);
		Assert.Equal(Scene.Type.LOBBY, Scene.ResScene);
	}

	[Fact]
	public void TriggerRunsItsActionsInOrderOnceItsEventIsVerified()
	{
		var gated = new EventTrigger("gated");
		gated.AddItem(new Event_TestGate { Threshold = 3 });
		gated.AddItem(new Action_BattlePause());
		var sequence = new EventTrigger("sequence");
		sequence.AddItem(new Action_BattlePause());
		sequence.AddItem(new Action_BattleResume());
		try
		{
			Time.timeScale = 1f;
			EventTriggerManager.Instance.AddTrigger(gated);
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.OnEvent(typeof(Event_TestGate), 1);
			// Value 1 is under Threshold 3, so the trigger waits and the pause action does not
			// run.
			EventTriggerManager.Instance.Update();
			Assert.Equal(1f, Time.timeScale);
			Assert.False(gated.IsFinished);

			// The event's values reach Verify through EventValue_TestGate.
			EventTriggerManager.Instance.OnEvent(typeof(Event_TestGate), 5);
			EventTriggerManager.Instance.Update();
			// Value 5 passes, and the next update runs the pause action, taking the time scale to
			// 0.
			Assert.Equal(0f, Time.timeScale);
			EventTriggerManager.Instance.Update();
			// One more update finishes the trigger and takes it out of the manager's list.
			Assert.True(gated.IsFinished);
			Assert.DoesNotContain(gated, EventTriggerManager.Instance.Triggers);

			// A trigger without events starts at once; each action starts when the one before is done.
			EventTriggerManager.Instance.AddTrigger(sequence);
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
			// Pause then resume run in turn over the two updates, leaving the time scale at 1.
			Assert.Equal(1f, Time.timeScale);
			Assert.True(sequence.IsFinished);
		}
		finally
		{
			EventTriggerManager.Instance.RemoveTrigger(gated);
			EventTriggerManager.Instance.RemoveTrigger(sequence);
			Time.timeScale = 1f;
		}
	}
}

public class EventValue_TestGate : EventValue
{
	public int Value;
	/// <summary>
	/// Takes the first OnEvent value as an int; any other type fails the cast with
	/// InvalidCastException.
	/// </summary>
	public override void SetValue(params object[] values) { Value = (int)values[0]; }
}

public class Event_TestGate : EventTriggerSystem.Event
{
	public int Threshold;
	/// <summary>
	/// An argument that is not an EventValue_TestGate fails; otherwise the value must reach
	/// Threshold, so with Threshold 3, a value of 1 fails and 5 passes.
	/// </summary>
	public override bool Verify(System.EventArgs e)
	{
		var value = e as EventValue_TestGate;
		return value != null && value.Value >= Threshold;
	}
	public override string GetComment() { return "value at least " + Threshold; }
}

/// <summary>
/// Every callback does nothing; the tests drive the launcher through the stage, taskResult and
/// error members this handler inherits.
/// </summary>
public class TestPatchHandler : LauncherHandler
{
	public override void OnCheckStart() { }
	public override void OnProcessAtMainThread( Status status ) { }
	public override void OnStartDownloadPack( string fileName, int order ) { }
	public override void OnStartInstallPack( string fileName, int order ) { }
	public override void OnEndPrepack() { }
	public override void OnFinish( ERRORLEVEL errorLevel, string errorString ) { }
}
