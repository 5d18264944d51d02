using System.Collections;
using System.Collections.Generic;
using InHouse.Framework.ActiveState;
using Teldetec.Framework.Stage;
using EventTriggerSystem;
using UnityEngine;
using Xunit;

// The game's singletons, engine objects and data root are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("Game")]
public class FrameworkTests
{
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

		PublicMethod.SetWidgetEnable(kRoot, false, "Btn_Build");
		Assert.True(kBuildButton.isEnabled);
		Assert.False(kSellButton.isEnabled);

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
		Assert.Equal(1, queue.Count);
		queue.Update();
		// The successor enqueued during this pass waits for the next Update.
		Assert.Equal(new[] { "first", "first", "first" }, log);
		Assert.Equal(1, queue.Count);
		queue.Update();
		Assert.Equal("second", log[3]);
		Assert.Equal(0, queue.Count);
		Assert.Null(queue.Dequeue());
	}

	class RecordingStage : AStage
	{
		public readonly List<string> Log;
		readonly Scene.Type type;
		public RecordingStage(List<string> log, Scene.Type type) { Log = log; this.type = type; }
		public override Scene.Type SceneType() { return type; }
		public override void OnPrepareSceneChange() { Log.Add(type + " prepare (current " + Scene.CurScene + ")"); Scene.ReservedSceneType(type); }
		public override void OnEnter()
		{
			Log.Add(type + " enter");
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
		Assert.Equal(new[] { "LOBBY prepare (current LOGIN)", "LOGIN exit", "LOBBY enter", "load 0", "watch 0" }, log);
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
			EventTriggerManager.Instance.Update();
			Assert.Equal(1f, Time.timeScale);
			Assert.False(gated.IsFinished);

			// The event's values reach Verify through EventValue_TestGate.
			EventTriggerManager.Instance.OnEvent(typeof(Event_TestGate), 5);
			EventTriggerManager.Instance.Update();
			Assert.Equal(0f, Time.timeScale);
			EventTriggerManager.Instance.Update();
			Assert.True(gated.IsFinished);
			Assert.DoesNotContain(gated, EventTriggerManager.Instance.Triggers);

			// A trigger without events starts at once; each action starts when the one before is done.
			EventTriggerManager.Instance.AddTrigger(sequence);
			EventTriggerManager.Instance.Update();
			EventTriggerManager.Instance.Update();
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
	public override void SetValue(params object[] values) { Value = (int)values[0]; }
}

public class Event_TestGate : EventTriggerSystem.Event
{
	public int Threshold;
	public override bool Verify(System.EventArgs e)
	{
		var value = e as EventValue_TestGate;
		return value != null && value.Value >= Threshold;
	}
	public override string GetComment() { return "value at least " + Threshold; }
}
