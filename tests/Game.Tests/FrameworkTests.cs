using System.Collections;
using System.Collections.Generic;
using InHouse.Framework.ActiveState;
using Teldetec.Framework.Stage;
using Xunit;

[Collection("Game")]
public class FrameworkTests
{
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
}
