/*
 * Runs a fixed-step battle simulation driven by frame-stamped ISimMessage objects. Each step
 * applies queued user-input messages, then logic messages, whose frame is at or before the current
 * frame; it then advances the SimBattleRoom and increments the frame counter. Messages with a
 * negative frame run at once as setup. The msg* methods are what those messages call through
 * DoAction to build and change the room. On a server, inputs are re-stamped to a future key frame
 * and broadcast at key frames, and clients stop at a computed wait frame until that sync arrives.
 * Replays are the recorded message list saved to JSON with fastJSON and later fed back as the
 * input queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Simulator {
	public class Simulator {
		/// <summary>
		/// Written into every saved replay and compared when one is run or loaded; a mismatch only
		/// logs a warning.
		/// </summary>
		public const long version = 20150401818;

		/// <summary>
		/// Seconds per simulation step, set only by msgInitData. Update uses it to step, and
		/// GetWaitTime and StartClientReplay use it to turn a frame number into seconds.
		/// </summary>
		private float _fixedFrameTime;
		/// <summary>
		/// Real time handed to Update that has not yet been used up by whole fixed steps.
		/// </summary>
		private float _deltaTime;
		/// <summary>
		/// Frame at which isEndSim turns true; it stays Int32.MaxValue until msgEndSimulate lowers
		/// it.
		/// </summary>
		private int _endSimFrame;
		/// <summary>
		/// When true, Update does nothing; the server replay loops do not check it.
		/// </summary>
		public bool simulatorStop = false;

		//------------------------------------------
		private Queue<ISimMessage> _userInputQueue;
		/// <summary>
		/// Holds messages with frame &gt;= 0 from EnqueLogicMessage; each step drains it after the
		/// input queue. These messages are never recorded.
		/// </summary>
		private Queue<ISimMessage> _logicMessageQueue;
		/// <summary>
		/// Becomes ReplayData.replayList in SaveReplay. SetSimulator creates it only outside replay
		/// mode.
		/// </summary>
		private List<ISimMessage> _recordMsgList;

		/// <summary>
		/// Client-only callback that tells the server a new sync key frame was received.
		/// </summary>
		private Action<int> _AnswerSyncKeyFrame;
		/// <summary>
		/// Factory for unit viewers, used each time a unit or building is spawned; set by
		/// SetInteropCallback.
		/// </summary>
		private Func<ISimUnitViewer> _UnitViewerCtor;
		/// <summary>
		/// Factory for the battle viewer; msgInitData calls it, so SetInteropCallback must run
		/// before the init message.
		/// </summary>
		private Func<ISimBattleViewer> _BattleViewerCtor;

		private SimBattleRoom _battleRoom;
		private BattleUseMap _useMap;
		/// <summary>
		/// Starts true. EnqueSyncMessage and msgResetReadyWaitTime only apply messages while it is
		/// set.
		/// </summary>
		private bool isSimulateMode = true;
		/// <summary>
		/// Created or reseeded by msgInitData and msgSetRandomSeed, then handed to the room through
		/// SetDelegationFromSim.
		/// </summary>
		private WellRandom.Random simRandom;

		/// <summary>
		/// Server only: uids that must answer each key-frame sync, filled by msgAddPlayer.
		/// </summary>
		private List<long> _syncPlayerList;
		/// <summary>
		/// Server only: uids that have answered the current requested key frame.
		/// </summary>
		private List<long> _syncAnswerList;
		/// <summary>
		/// Server: every player answered. Client: the same key frame arrived a second time. While
		/// set, calcWaitKeyFrame lets the client run one more interval.
		/// </summary>
		private bool _syncAnswerd;

		/// <summary>
		/// Steps between key frames. The default of 10 is overwritten by msgInitData.
		/// </summary>
		private int _keyFrameFreq = 10;
		/// <summary>
		/// Server callback that receives the new key frame and the inputs gathered since the last
		/// sync.
		/// </summary>
		private Action<int, ISimMessage[]> _SendSyncKeyFrame; // KeyFrame, MsgQueue
		/// <summary>
		/// Server only: re-stamped inputs waiting to go out with the next key-frame sync.
		/// </summary>
		private Queue<ISimMessage> _broadcastQueue;

		/// <summary>
		/// Per-frame trace of applied messages and exceptions; msgInitData turns it on from
		/// SimInitData.writeHashLog.
		/// </summary>
		public FrameHashLog FrameHashLogger = new FrameHashLog();
		//----------------------

		public Simulator(bool isServer, bool isReplayMode) {
			// Sets up mode flags, queues and counters as SetSimulator describes.
			SetSimulator(isServer, isReplayMode);
		}

		/// <summary>
		/// Leaves the queues unset until SetSimulator is called.
		/// </summary>
		public Simulator() { }

		public bool isReplayMode { get; private set; }
		public bool isServer { get; private set; }
		// 아직 시뮬을 시작하지 않은 상태.
		public bool isStartedSim { get { return curSimFrame >= 0; } }

		/// <summary>
		/// With a frequency of 10, this is true on frames 0, 10, 20 and so on. Before start, frame
		/// -1 gives a remainder of -1, so it is false.
		/// </summary>
		public bool isKeyFrame { get { return (curSimFrame % _keyFrameFreq) == 0; } }
		// 클라에서만 KeyFrame WAIT를 한다. 서버는 안함 서버는 밀리는 요청을 보관한다.

		public bool isWaitKeyFrame {
			// Reading this stamps the real time the first time a wait begins, while the stamp is
			// 0. GetWaitLatencyAndReset later turns that stamp into a wait length.
			get { bool ret = (curSimFrame >= calcWaitKeyFrame) && !skipSync;
				if (ret && _lasSyncWaitTime == 0) {
					// 서버에서 클라가 시뮬을 대기하는 시간은 비정상 분석에 필요할 수 있다.
					_lasSyncWaitTime = UnityEngine.Time.realtimeSinceStartup;
				}
				return ret;
			}
		}

		/// <summary>
		/// When true, isWaitKeyFrame is always false, so simulation never stops for syncs. Replay
		/// runs set it.
		/// </summary>
		public bool skipSync {	get; set; }
		public int curSimFrame { get; private set; }
		/// <summary>
		/// Example with frequency 10: a requested key frame of 20 gives a wait at frame 30, and
		/// once answered the wait moves to 40.
		/// </summary>
		public int calcWaitKeyFrame { get { return curReqSyncKeyFrame + _keyFrameFreq + (_syncAnswerd ? _keyFrameFreq : 0); } }
		public int curReqSyncKeyFrame { get; private set; }
		/// <summary>
		/// True once the frame has passed the first interval, for example frame 11 and later with
		/// frequency 10.
		/// </summary>
		public bool is1stSyncPassed { get { return curSimFrame > _keyFrameFreq; } }

		public float deltaTime { get { return _deltaTime; } }

		/// <summary>
		/// Returns milliseconds since the wait stamp, for example 12.75 s - 12.5 s = 250 ms,
		/// clamped at zero. It then clears the stamp so the next wait stamps again. It returns 0 if
		/// no wait was stamped.
		/// </summary>
		public int GetWaitLatencyAndReset() {
			int retLatency = 0;
			if (_lasSyncWaitTime != 0) {
				retLatency = (int)((UnityEngine.Time.realtimeSinceStartup - _lasSyncWaitTime) * 1000.0f);
				if (retLatency < 0) {
					retLatency = 0;
				}
			}
			_lasSyncWaitTime = 0;
			return retLatency;
		}

		public bool isEndSim {
			get {
				// Always false before start, when the frame is -1.
				return curSimFrame >= 0 && curSimFrame >= _endSimFrame;
			}
		}

		// 시뮬이 종료되기 까지 몇프레임 경과 했는지 계산할수 있다.
		public int GetEndSimFrame() { return _endSimFrame; }

		/// <summary>
		/// Starts from the room's WaitTime, or 90 s when no room exists. If an input is queued, the
		/// head message's frame in seconds is used instead, capped at WaitTime. Example: frame 600
		/// at 0.05 s is 30 s, which is kept if WaitTime is 90.
		/// </summary>
		public double GetWaitTime() {
			double waittime = (null != _battleRoom) ? _battleRoom.WaitTime : 90;
			double restWaitTime = (null != _battleRoom) ? _battleRoom.WaitTime : 90; // 클라이언트 시간이 잘못되었으므로 패킷이 있으면 그걸 기준으로 해야함.

			if (null != _userInputQueue && _userInputQueue.Count > 0) {
				var msg = _userInputQueue.Peek();
				if (null != msg) {
					restWaitTime = msg.frame * _fixedFrameTime;
				}
				if (restWaitTime > waittime) {
					restWaitTime = waittime;
				}
			}
			return restWaitTime;
		}

		// 마지막 클라 싱크(key 프레임)를 기다리기 시작한 시간.
		private float _lasSyncWaitTime { get; set; }
		public SimBattleRoom battleRoom { get { return _battleRoom; } }
		public BattleUseMap useMap { get { return _useMap; } }

		/// <summary>
		/// Puts the simulator back to the not-started state, frame -1, without touching the room or
		/// the callbacks. Server-only sync collections are created only on a server. The record
		/// list and input queue are created only outside replay mode. Every collection that already
		/// exists is then cleared.
		/// </summary>
		public void SetSimulator(bool isServer, bool isReplayMode) {
			this.isServer = isServer;
			this.isReplayMode = isReplayMode;
			curSimFrame = -1;
			curReqSyncKeyFrame = -1;
			_deltaTime = 0f;
			_syncAnswerd = false;
			_endSimFrame = System.Int32.MaxValue;

			if (isServer) {
				if (_broadcastQueue == null) {
					_broadcastQueue = new Queue<ISimMessage>();
				}
				if (_syncAnswerList == null) {
					_syncAnswerList = new List<long>(6);
				}
				if (_syncPlayerList == null) {
					_syncPlayerList = new List<long>(6);
				}
			}

			if (false == isReplayMode) {
				if (null == _recordMsgList) _recordMsgList = new List<ISimMessage>();
				if (null == _userInputQueue) _userInputQueue = new Queue<ISimMessage>();
			}

			if (null == _logicMessageQueue) _logicMessageQueue = new Queue<ISimMessage>();

			if (null != _broadcastQueue) _broadcastQueue.Clear();
			if (null != _syncAnswerList) _syncAnswerList.Clear();
			if (null != _syncPlayerList) _syncPlayerList.Clear();

			if (null != _recordMsgList) _recordMsgList.Clear();
			if (null != _userInputQueue) _userInputQueue.Clear();
			if (null != _logicMessageQueue) _logicMessageQueue.Clear();

			MPLOG.LogErrorOnceClear();// 버그유발 체크 메시지 초기화
		}

		/// <summary>
		/// The two viewer factories are needed by msgInitData and the spawning messages.
		/// cAnswerSync is used only by clients and svrSendSync only by servers.
		/// </summary>
		public void SetInteropCallback(Func<ISimUnitViewer> cUnitViewerCtor, Func<ISimBattleViewer> cBattleVieweCtor,
												Action<int> cAnswerSync = null, Action<int,ISimMessage[]> svrSendSync = null)
		{
			this._UnitViewerCtor = cUnitViewerCtor;
			this._BattleViewerCtor = cBattleVieweCtor;
			this._SendSyncKeyFrame = svrSendSync;
			this._AnswerSyncKeyFrame = cAnswerSync;
		}

		/// <summary>
		/// Drops the battle room and clears the sync lists, the broadcast queue, the record list
		/// and the input queue. It returns the frame and end frame to their not-started values.
		/// Unlike SetSimulator, it does not clear the logic queue or reset curReqSyncKeyFrame.
		/// </summary>
		public void ResetSimulator() {
			MPLOG.Log("Simulator - Reset Simulator");
			MPLOG.LogErrorOnceClear();// 버그유발 초기화..

			_battleRoom = null;
			if (null != _syncPlayerList) _syncPlayerList.Clear();
			if (null != _syncAnswerList) _syncAnswerList.Clear();
			if (null != _broadcastQueue) _broadcastQueue.Clear();
			curSimFrame = -1;
			_endSimFrame = Int32.MaxValue;
			_deltaTime = 0f;
			_syncAnswerd = false;

			if (null != _recordMsgList) _recordMsgList.Clear();
			if (null != _userInputQueue) _userInputQueue.Clear();
		}

		/// <summary>
		/// Two key intervals past the last requested sync; for example, 40 with frequency 10 gives
		/// 60. This is the farthest frame EnqueSyncMessage can stamp from that interval.
		/// </summary>
		public int GetMultiPlayEndSimFrame() {	return curReqSyncKeyFrame + (2 * _keyFrameFreq);}

		/// <summary>
		/// Frame 0 makes isStartedSim true. A requested key frame of 0 puts the first wait at one
		/// interval, for example frame 10.
		/// </summary>
		private void FireSimulating() {
			curSimFrame = 0;
			curReqSyncKeyFrame = 0;
			_lasSyncWaitTime = 0;
			_syncAnswerd = false;
		}

		/// <summary>
		/// Deserializes with server assembly names and runs only if nothing was written to the
		/// error buffer. It returns the error text, which is empty on success.
		/// </summary>
		public string RunServerSimulation(string strReplay) {
			var rdatum = new ReplayData();
			var error = new System.Text.StringBuilder();
			rdatum = Simulator.DeserializeReply(true, strReplay, error);
			if (error.Length == 0) {
				RunServerSimulation(rdatum);
			}
			return error.ToString();
		}

		/// <summary>
		/// Swaps the replay list in as the input queue and applies its leading negative-frame
		/// setup, which must include SimInitData so the room exists. It then starts at frame 0 with
		/// skipSync and steps until the game or the simulation ends. Afterwards it restores the
		/// previous input queue.
		/// </summary>
		public void RunServerSimulation(ReplayData rdata) {
			if (rdata.version != version) {
				MPLOG.LogWarning(string.Format("Simuator version is different. Sim.version: {0}, Replay.version: {1}", version, rdata.version));
			}

			// undo를 위해 기존 큐백업
			var recordQueue = _userInputQueue;
			_userInputQueue = new Queue<ISimMessage>(rdata.replayList);

			_InitWithReplayQueue();

			_battleRoom.CreateDefenseBuildingObject();
			_battleRoom.OnStageLoadCompleted();
			FireSimulating();
			skipSync = true;

			do {
				_FixedUpdateCommon();
				if (_battleRoom.IsEndGame) {
					break;
				}

				// Yields the thread once every five steps so a long replay does not hold the CPU.
				if ((curSimFrame % 5) == 4) {
					System.Threading.Thread.Sleep(0);
				}
			} while (isEndSim == false);
			FrameHashLogger.Finish();

			_userInputQueue.Clear();
			_userInputQueue = recordQueue;
		}
			
		/// <summary>
		/// Works like RunServerSimulation but skips creating defense buildings and stops on the
		/// hunt end condition. It also ends unconditionally once frame 5000 is reached.
		/// </summary>
		public void RunServerHuntSimulation(List<ISimMessage> mdata) {
			var recordQueue = _userInputQueue;
			_userInputQueue = new Queue<ISimMessage>(mdata);
			_InitWithReplayQueue();
			_battleRoom.OnStageLoadCompleted();
			FireSimulating();
			skipSync = true;
			do {
				_FixedUpdateCommon();
				if (_battleRoom.IsHuntEndGame) {
					break;
				}
				if ((curSimFrame % 5) == 4) {
					System.Threading.Thread.Sleep(0);
				}

				// At this point the frame has already been incremented by the step just run. Team
				// 0 positions are logged at 2400 and team 1 positions at 5000.
				if (curSimFrame == 2400) {
					for (int i = 0; i < _battleRoom.GetTeamUnitList(0).Count; i++) {
						var unit = _battleRoom.GetTeamUnitList(0)[i];
						MPLOG.LogServerError(string.Format("teamid: {0}, Unit: {1}, X: {2}, Y: {3}, frame:{4}", 0, unit.Info.Code, unit.Pos.x, unit.Pos.z, curSimFrame));
					}
				} else if (curSimFrame == 5000) {
					for (int i = 0; i < _battleRoom.GetTeamUnitList(1).Count; i++) {
						var unit = _battleRoom.GetTeamUnitList(1)[i];
						MPLOG.LogServerError(string.Format("teamid: {0}, Unit: {1}, X: {2}, Y: {3}, frame:{4}", 1, unit.Info.Code, unit.Pos.x, unit.Pos.z, curSimFrame));
					}
					break;
				}
			} while (isEndSim == false);

			FrameHashLogger.Finish();
			_userInputQueue.Clear();
			_userInputQueue = recordQueue;
		}

		public List<HuntRecord> GetHuntRecord() {
			return battleRoom.HuntRecordList;
		}
		/// <summary>
		/// Applies only the first replay entry, and only if it is SimInitData, so the room is built
		/// without queuing the rest.
		/// </summary>
		public void InitBattleRoomWithReplayData(ReplayData rdata) {
			if (rdata.version != version) {
				MPLOG.LogWarning("Simuator version is different. Sim.version: {0}, Replay.version: {1}", version, rdata.version);
			}
			ISimMessage msg = rdata.replayList[0];
			if (msg is SimInitData == true) {
				msg.DoAction(this);
			} else {
				MPLOG.LogError("This message is not SimInitData");
			}
		}

		/// <summary>
		/// Drops the first entry without running it, then applies the remaining negative-frame
		/// setup against _battleRoom. The room must therefore already exist, for example from
		/// InitBattleRoomWithReplayData.
		/// </summary>
		public void InitReplayData(ReplayData rdata) {
			if (rdata.version != version) {
				MPLOG.LogWarning("Simuator version is different. Sim.version: {0}, Replay.version: {1}", version, rdata.version);
			}
			_userInputQueue = new Queue<ISimMessage>(rdata.replayList);
			// SimInitData 제거
			_userInputQueue.Dequeue();
			_InitWithReplayQueue();
		}

		// 클라이언트에서 리플레이 시작. 
		public void StartClientReplay() {
			_battleRoom.CreateDefenseBuildingObject();
			_battleRoom.OnStageLoadCompleted();
			FireSimulating();
			skipSync = true;
			// 공성일때 대기시간으로 인해서 시작까지 너무 많은 경과시간을 없애기 위해 시간 skip으로
			// 시뮬레이션 돌려줌.
			if (_battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE && _userInputQueue.Count > 0) {
				var waittime = 0.0;
				if (false == _battleRoom.dbgMode) {
					var msg = _userInputQueue.Peek();
					if (null != msg) {
						waittime = msg.frame * _fixedFrameTime;
					}
					if (waittime > _battleRoom.WaitTime) {
						waittime = _battleRoom.WaitTime;
					}
					MPLOG.Log("ReplaySkip Time = {0}", waittime);
				}

				while (0 < (waittime -= _fixedFrameTime)) {
					_FixedUpdateCommon();
				}
			}
		}

		// 클라이언트에서 전투 시작. 
		public void StartClientBattle() {
			_battleRoom.CreateDefenseBuildingObject();
			_battleRoom.OnStageLoadCompleted();
			if (_battleRoom.IsSoloPlay) FireSimulating();
		}


		/// <summary>
		/// Applies the leading negative-frame messages in queue order and stops at the first
		/// message with frame &gt;= 0, leaving it and everything after it for the step loop.
		/// </summary>
		private void _InitWithReplayQueue() {
			while (_userInputQueue.Count > 0) {
				if (_userInputQueue.Peek().frame >= 0) {
					break;
				}
				var msg = _userInputQueue.Dequeue();
				msg.DoAction(this);
			}
		}

		/// <summary>
		/// Records the message for the replay without running or queuing it.
		/// </summary>
		public void EnqueDirectRecordLogicMessage(ISimMessage simMsg) {
			_recordMsgList.Add(simMsg);
		}

		/// <summary>
		/// Negative frames run immediately. After the simulation has ended, other messages are
		/// dropped; otherwise they wait for their frame in the logic queue. Nothing is recorded
		/// here.
		/// </summary>
		public void EnqueLogicMessage(ISimMessage simMsg) {
			if (simMsg.frame < 0) {
				simMsg.DoAction(this);
			} else {
				if ((null != battleRoom) && isEndSim) {// 시뮬종료..
					return;
				}
				_logicMessageQueue.Enqueue(simMsg);
			}
		}

		// 입력결과를 버퍼에 넣음. 서버에선 프레임계산후, 브로드캐스팅 큐 추가.
		public bool EnqueSyncMessage(ISimMessage simMsg) {
			try {
				if (isSimulateMode) {
					if ((null != battleRoom) && isEndSim) {// 시뮬종료..
						return true;
					}

					if (simMsg.frame < 0) {
						simMsg.DoAction(this);
					} else {
						if (isServer) {
							// Moves the input two key intervals ahead of the current one. For
							// example, frame 23 with frequency 10 gives 40, so clients that are
							// waiting still receive it before they reach it.
							simMsg.frame = ((curSimFrame / _keyFrameFreq) + 2) * _keyFrameFreq;
							_broadcastQueue.Enqueue(simMsg);
						}
						_userInputQueue.Enqueue(simMsg);
					}
				}
				// Recording happens for every message not dropped by the end check, including
				// negative-frame ones and those skipped when isSimulateMode is false.
				if (null != _recordMsgList) {
					_recordMsgList.Add(simMsg);
				}
			} catch (System.Exception ex) {
				if (null != battleRoom) {
					MPLOG.LogServerError("{0}\r\n roomID:{1} mapUnique:{2} plunderID:{3} chiefID:{4} battleRoomType:{5}, msg:{6}",
						ex.ToString(), battleRoom.RoomID, battleRoom.MapUnique, battleRoom.plunderID, battleRoom.ChiefUID, battleRoom.Type, simMsg.ToString());
					battleRoom.hashExceptionValue = 1;
				} else {
					MPLOG.LogServerError("{0}", ex.ToString());
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Removing the uid from both lists stops this player from holding back the all-answered
		/// check.
		/// </summary>
		public void RemovePlayer(long uid) {
			_syncPlayerList.Remove(uid);
			_syncAnswerList.Remove(uid);
		}

		/// <summary>
		/// Returns null on clients. On the server it returns the registered players that are not in
		/// the answer list for the current key frame.
		/// </summary>
		public long[] GetNoAnswerUsers() {
			if (!isServer) return null;
			List<long> syncCheckList = new List<long>(_syncPlayerList);
			foreach( var uid in _syncAnswerList) {
				syncCheckList.Remove(uid);
			}
			return syncCheckList.ToArray();
		}
		// 유니티 업데이트에서 호출 되는 함수다.
		public void Update(float delta) {
			if (!isStartedSim || delta <= 0 || isEndSim || simulatorStop) {
				return; // early return
			}

			// Clients stop here while waiting. Servers keep going because _FixedUpdateServer must
			// still check answers and send the next sync.
			if (isWaitKeyFrame) {
				if (!isServer) {
					return; // early return
				}
			}

			_deltaTime += delta;
			while (_deltaTime >= _fixedFrameTime) {
				if (isServer) {
					_FixedUpdateServer();
				} else {
					_FixedUpdateCommon();
				}

				// Leftover time is thrown away when a wait begins or a replay's game ends, so time
				// spent waiting is not made up later.
				if (isWaitKeyFrame || (isReplayMode && _battleRoom.IsEndGame)) {
					_deltaTime = 0f;
					break;
				}

				_deltaTime -= _fixedFrameTime;
			}
		}

		/// <summary>
		/// Each queue is drained only up to the first message stamped later than the current frame.
		/// Any message behind that one waits even if its own frame is due.
		/// </summary>
		private void _FixedUpdateCommon() {
			try
			{
				while (_userInputQueue.Count > 0) {
					var msg = _userInputQueue.Peek();
					if (msg.frame > curSimFrame) {
						break;
					} else {
						if (FrameHashLogger.active) {
							FrameHashLogger.Log(curSimFrame, _battleRoom.ELAPSEDTIME, string.Format("IQ-{0}", msg.ToString()));
						}
						// The message leaves the queue only after DoAction returns. If DoAction
						// throws, the message stays at the head and is tried again on the next
						// step.
						msg.DoAction(this);
						_userInputQueue.Dequeue();

						// SimMsgEndSimulate is left out of the room's message count, which
						// SaveReplay stores as msgCnt.
						if ((_battleRoom != null) && !(msg is SimMsgEndSimulate)) {
							_battleRoom.CountSimMessage();
						}
					}
				}
				while (_logicMessageQueue.Count > 0) {
					var msg = _logicMessageQueue.Peek();
					if (msg.frame > curSimFrame) {
						break;
					} else {
						if (FrameHashLogger.active) {
							FrameHashLogger.Log(curSimFrame, _battleRoom.ELAPSEDTIME, string.Format("LQ-{0}", msg.ToString()));
						}
						msg.DoAction(this);
						_logicMessageQueue.Dequeue();

						if ((_battleRoom != null) && !(msg is SimMsgEndSimulate)) {
							_battleRoom.CountSimMessage();
						}
					}
				}

				// The room stops advancing at the end frame, but the frame counter below still
				// increments.
				if (null != _battleRoom && !isEndSim) {
					_battleRoom.FixedUpdate(_fixedFrameTime, curSimFrame);
				}
			}
			catch (System.Exception ex)
			{
				if (null != battleRoom) {
					MPLOG.LogServerError("{0}\r\n roomID:{1} mapUnique:{2} plunderID:{3} chiefID:{4} battleRoomTye:{5}", ex.ToString(),
						battleRoom.RoomID, battleRoom.MapUnique, battleRoom.plunderID, battleRoom.ChiefUID, battleRoom.Type);
					battleRoom.hashExceptionValue = 1;
					if (FrameHashLogger.active) {
						FrameHashLogger.Log(_battleRoom.SimFrame, _battleRoom.ElapsedTime, ex.ToString());
						FrameHashLogger.Finish();
					}

					var emsg = string.Format("{0}\r\n roomID:{1} mapUnique:{2} plunderID:{3} chiefID:{4} battleRoomTye:{5}", ex.ToString(),
						battleRoom.RoomID, battleRoom.MapUnique, battleRoom.plunderID, battleRoom.ChiefUID, battleRoom.Type);
					battleRoom.simBattleViewer.ScreenLog(emsg);
				} else {
					MPLOG.LogServerError("{0}", ex.ToString());
				}
			}

			// Runs even after a caught exception, so the frame count keeps moving.
			++curSimFrame;
		}

		// 서버에서 (브로드 캐스트 + 10) 해당 프레임 마다 주기적으로 싱크를 맞추도록 이벤트에 보내준다.
		private void _FixedUpdateServer() {
			if (isKeyFrame) {
				// 싱크가 맞았을때 혹은 첫 프레임을 실행할때 다음 싱크 메시지를 전송한다.
				if (curSimFrame == 0 || _syncPlayerList.Count == _syncAnswerList.Count) {
					curReqSyncKeyFrame = curSimFrame;
					_syncAnswerd = false;
					_syncAnswerList.Clear();
					if (null != _SendSyncKeyFrame) {
						_SendSyncKeyFrame.Invoke(curReqSyncKeyFrame, _broadcastQueue.ToArray());
					}
					_broadcastQueue.Clear();
				}
			}
			if (isWaitKeyFrame) {
				return;
			}

			_FixedUpdateCommon();
		}

		public void RecvSyncKeyFrame(int keyFrame, long uid) {
			// A key frame that is not a multiple of the frequency is only warned about and is
			// still processed.
			bool isKey = ((keyFrame % _keyFrameFreq) == 0);
			if (!isKey) {
				MPLOG.LogWarning("SIMUATOR - Invalid keyFrame at RecvSyncKeyFrame");
			}

			if (isServer) {
				_RecvSyncKeyFrame4Server(keyFrame, uid);
			} else {
				_RecvSyncKeyFrame4Client(keyFrame);
			}
		}

		// 이벤트에 시뮬 싱크가 왔을 때.
		private void _RecvSyncKeyFrame4Client(int keyFrame) {
			if (curReqSyncKeyFrame != keyFrame) {
				_syncAnswerd = false;
				curReqSyncKeyFrame = keyFrame;
				if (null != _AnswerSyncKeyFrame) {
					_AnswerSyncKeyFrame.Invoke(keyFrame);
				}
				if (curReqSyncKeyFrame == 0) {
					// 게임 최초 만 시뮬레이션을 시작한다.
					FireSimulating();
				}
			} else {
				_syncAnswerd = true;
			}
		}

		/// <summary>
		/// Answers for any key frame other than the current request are ignored. The last expected
		/// answer sets _syncAnswerd.
		/// </summary>
		private void _RecvSyncKeyFrame4Server(int keyFrame, long uid) {
			if (keyFrame == curReqSyncKeyFrame) {
				_syncAnswerList.Add(uid);
				if (_syncAnswerList.Count == _syncPlayerList.Count) {
					_syncAnswerd = true;
				}
			}
		}

		public string SaveReplay(string filename) {
			return SaveReplay(filename, 0);
		}

		// 리플레이 저장
		public string SaveReplay(string filename, Int16 mapUID) {
			var error = new System.Text.StringBuilder();
			var rdata = new ReplayData();
			rdata.version = version;
			// 리플레이 결과에 따른 Json 스코어값 계산.
			rdata.playTime = (Int16)(battleRoom.GetLastSecPlayTime() + 0.5);
			rdata.destroyPercent = battleRoom.GetBreakPercent();
			rdata.msgCnt = battleRoom.GetSimMessageCount();
			rdata.lastSyncHash = battleRoom.GetSimulatorHashValueLast();
			rdata.replayList = _recordMsgList;

			SerializeReplay(filename, error, rdata); // json 파일로 저장.

			return error.ToString();
		}

		public static string SaveReplay(string filename, ReplayData rdata) {
			var error = new System.Text.StringBuilder();
			// Stamps the current version before writing, whatever the passed data held.
			rdata.version = version;

			SerializeReplay(filename, error, rdata); // json 파일로 저장.
			return error.ToString();
		}

		/// <summary>
		/// Exceptions from serializing or writing are appended to the error buffer instead of being
		/// thrown.
		/// </summary>
		public static void SerializeReplay(string filename, System.Text.StringBuilder error, ReplayData rdata) {
			try {
				var json = fastJSON.JSON.ToNiceJSON(rdata, fastJSON.JSON.Parameters);
				System.IO.File.WriteAllText(filename, json, System.Text.Encoding.UTF8);
			} catch (System.Exception ex) {
				error.AppendLine(ex.ToString());
			}
		}

		/// <summary>
		/// Only the server checks that the file exists first. A client's missing file surfaces as a
		/// caught exception. On failure before deserializing, rdatum is left unchanged.
		/// </summary>
		public static string LoadReplay(bool isServer, string filename, ref ReplayData rdatum) {
			var error = new System.Text.StringBuilder();

			if (isServer && !System.IO.File.Exists(filename)) {
				error.AppendFormat("File not found. {0}\r\n", filename);
			} else {
				try {
					var json = LoadReplayFile(filename);
					rdatum = DeserializeReply(isServer, json, error);
				} catch (System.Exception ex) {
					error.AppendLine(ex.ToString());
				}
			}
			
		return error.ToString();
		}

		/// <summary>
		/// Same as LoadReplay, but the text is read through NDataReader with UseMD5 set.
		/// </summary>
		public static string LoadReplayFromMD5(bool isServer, string filename, ref ReplayData rdatum) {
			var error = new System.Text.StringBuilder();

			if (isServer && !System.IO.File.Exists(filename))
			{
				error.AppendFormat("File not found. {0}\r\n", filename);
			}
			else
			{
				try
				{
					var dr = new ValtaNix.NDataReader();
					dr.UseMD5 = true;

					var json = dr.GetFileString(filename);

					rdatum = DeserializeReply(isServer, json, error);
				}
				catch (System.Exception ex)
				{
					error.AppendLine(ex.ToString());
				}
			}

			return error.ToString();
		}

		public static string LoadReplayFile(string filename) {
			var strbuf = string.Empty;
			// FileShare.ReadWrite lets the file be read while another handle has it open for
			// writing. The StreamReader honours a byte order mark.
			using (var fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) {
				using (var reader = new System.IO.StreamReader(fs, System.Text.Encoding.UTF8, true)) {
					strbuf = reader.ReadToEnd();
				}
			}
			return strbuf;
		}

		/// <summary>
		/// Rewrites the assembly name in fastJSON's type-qualified names so message types resolve
		/// in whichever assembly the caller runs in. A parse failure returns an empty ReplayData
		/// and appends the exception text to the error buffer.
		/// </summary>
		public static ReplayData DeserializeReply(bool isServer, string strJson, System.Text.StringBuilder error) {
			// 서버는 Ingame 아래 Simulator 어샘블리에 있기 때문에 Assembly 값을 바꿔줌.
			if (isServer) {
				if (strJson.Contains(", Assembly-CSharp-firstpass")) {
					strJson = strJson.Replace(", Assembly-CSharp-firstpass", ", SimBattle");
				}
			} else {
				if (strJson.Contains(", SimBattle")) {
					strJson = strJson.Replace(", SimBattle", ", Assembly-CSharp-firstpass");
				}
			}

			var rdatum = new ReplayData();
			try {
				rdatum = fastJSON.JSON.ToObject<ReplayData>(strJson);
			} catch (System.Exception ex) {
				error.AppendLine(ex.ToString());
			}

			return rdatum;
		}

		/// <summary>
		/// F is the current frame and W the wait frame. C and F in the queue part are the input
		/// queue's count and head frame, both -1 when it is empty.
		/// </summary>
		public override string ToString() {
			int userInputFrame = -1;
			int userInputCount = -1;
			if (null != _userInputQueue && _userInputQueue.Count>0)
			{
				userInputFrame = _userInputQueue.Peek().frame;
				userInputCount = _userInputQueue.Count;
			}
			return string.Format("simulator F:{0}, W:{1}, Q(C:{2} F:{3})", curSimFrame, this.calcWaitKeyFrame, userInputCount, userInputFrame);
		}

		// --------------------------------------
		// 아래는 시뮬레이터 내부 메시지를 처리하는 부분.
		// --------------------------------------
		public void msgInitData(SimInitData msg) {
			_fixedFrameTime = msg.fixedUpdateTime;
			_keyFrameFreq = msg.keyFrameFreq;
			this._syncAnswerd = false;
			this.curReqSyncKeyFrame = -1;
			this.curSimFrame = -1;
			_deltaTime = 0;

			if (null == this.simRandom) {
				this.simRandom = new WellRandom.Random(msg.randomSeed, this);
			} else {
				this.simRandom.Seed(msg.randomSeed, this);
			}

			var ssb = _BattleViewerCtor.Invoke();

			AC.Instance.ClearAll();

			_battleRoom = new SimBattleRoom(ssb, msg.roomID, msg.chifUID, (SimBattleRoom.eType)msg.type, msg.totPlunderResource,
				msg.bonusResource, msg.isDefenseMode, msg.byPVP_BattleType, msg.siege_playtime, msg.siege_waitTime, msg.defenseUid,
				msg.mapUniqueName, msg.possibleresourcetotal, msg.ownrice);
			_battleRoom.IsSoloPlay = msg.isSoloPlay;
			_battleRoom.MapUnique = msg.mapUnique;
			_battleRoom.PvPMapIndex = msg.pvpMapKind;			//인게임 수정 - 서버 : 맵 종류값을 갖고있어서 넣어준다.

            if (null != _battleRoom) {
				_battleRoom.simulator = this;
				_battleRoom.MapUnique = msg.mapUnique;

				if (null != _battleRoom) {
					_battleRoom.SetDelegationFromSim(this.simRandom);
					_battleRoom.InitCallback(_UnitViewerCtor);
				}
				if (isServer) {
					_battleRoom.LoadMap4Server(msg.mapUnique);
				}

				_useMap = null;
				if (msg.byPVP_BattleType == (int)GameDef.PVP_BATTLE_TYPE.PBT_SEIGE_MAP) {
					_useMap = new BattleUseMap(_battleRoom,msg.pvpMapKind);

					_battleRoom.CallBackUseMapUpdate = this._useMap.Update;
				}
			}

			FrameHashLogger.active = msg.writeHashLog;
			if (msg.writeHashLog) {
				FrameHashLogger.SetFileName(((SimBattleRoom.eType)msg.type).ToString(), msg.chifUID, msg.defenseUid);
			}
			if (FrameHashLogger.active) {
				var str = string.Format("[RandomSeed : {0}]", simRandom.GetSeedValue());
				FrameHashLogger.Log(_battleRoom.SimFrame, _battleRoom.ElapsedTime, str);
			}
		}

		// RoomOption 셋팅을 마친 후 readyModel이 생성되는데 해당함수에서 readymode에 값을 셋팅해준다.
		public void msgAfterSetting() {
			_battleRoom.InitAfterSetting();
		}

		// 몬스터 유닛을 드랍시킨다.
		public void msgDropUnit(long uid, int iReserveType, int kind, int level, float x, float y, bool isitem) {
			if (isitem == false) {
				_battleRoom.DeploySoldier(_UnitViewerCtor.Invoke(), uid, iReserveType, kind, x, y);
			} else {
				_battleRoom.UseItem(x, y, kind, level, false, uid);
			}

			// 유닛 배치 완료
			_battleRoom.SetUnitDrop(true);
		}

		// 방에 참여한 유져
		public void msgAddPlayer(long uid, string name, int palacelevel, BattlePlayer.eType playertype, BattleTeam.eTeamType teamtype, int teamid
				,int nation, string ainame, int general_kind
				,List<PVP_REINFORCEMENT_INFO> ReinforcementInfo, long startgold, float siege_general_cooltime
				,List<int> _generalTableList, List<RUNE_INFO> RuneList) {

			_battleRoom.AddPlayer(uid, name, palacelevel, playertype, teamtype, teamid, nation, ainame, general_kind, ReinforcementInfo, startgold, siege_general_cooltime, _generalTableList, RuneList);
			if (isServer && (uid >= 0) && (_syncPlayerList.Contains(uid)==false)) {
				_syncPlayerList.Add(uid);
			}
		}

		// 건물
		public void msgAddBuilding(long uid, SimAddBuilding binfo, bool isPvPStartBuilding) {
			_battleRoom.AddBuilding(uid, _UnitViewerCtor.Invoke(), binfo, isPvPStartBuilding);
		}

		public void msgAddRandomUnit(int size, int kind, int level, int createcnt) {
			_battleRoom.AddRandomUnit(_UnitViewerCtor, size, kind, level,createcnt);
		}

		public void msgAddRice(int size, int kind, int level) {
			_battleRoom.AddRice(_UnitViewerCtor, size, kind, level);
		}

		// 유닛 레벨 정보
		public void msgInitUnitInfo(SimUnitInfo uinfo) {
			BattlePlayer p = null;
			p = _battleRoom.GetPlayer(uinfo.uid);
			if (null == p) {
				return;
			}
			p.AddReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL, uinfo.kind, uinfo.count, false);
			p.SetUnitLevel(uinfo.kind, uinfo.level);
		}

		// 비콘 방어 유닛 정보
		public void msgDeployDefenseUnit(List<BEACON_UNIT_INFO> bconUnitKindList, List<CAMPUNIT_INFO> campUnitList, List<CAMPGENERAL_INFO> cgenUnitList) {

			BattlePlayer bp = battleRoom.GetDefensePlayer();
			if (null == bp) {
				MPLOG.LogWarning(string.Format("Defense Player == null"));
				return;
			}

			// 비콘 방어 유닛
			foreach (var info in bconUnitKindList) {
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.i32UnitKind, BaseTable.NrUnitInfoType.SIEGE);
				if (null == nrUnitInfo) {
					continue;
				}
				bp.AddBeaconUnit(info.Clone());
			}

			// 캠프 방어 유닛.
			var campUnitData = new Dictionary<long, List<CampUnitData>>();
			foreach (var info in campUnitList) {
				if (!campUnitData.ContainsKey(info.i64rBuildID)) {
					campUnitData.Add(info.i64rBuildID, new List<CampUnitData>());
				}
				campUnitData[info.i64rBuildID].Add(new CampUnitData(info.i32rUnitKind, info.i16rRate));
			}

			var campGenData = new Dictionary<long, CampGeneralData>();
			foreach (var info in cgenUnitList) {
				var gen = new CampGeneralData();
				gen.generalkind = info.unitkind;
				campGenData.Add(info.buildid, gen);
			}

			bp.SetCampUnitDatas(campUnitData, campGenData);

		}
		// defense_item
		public void msgDefenseItem(List<ITEM_INFO> defenseitemList) {
			BattlePlayer bp = battleRoom.GetDefensePlayer();
			if (null == bp) {
				MPLOG.LogWarning(string.Format("Defense Player == null"));
				return;
			}

			var _itemworkerlist = new List<ItemWorkerObject>();
			foreach (ITEM_INFO info in defenseitemList) {
				var _worker = new ItemWorkerObject(info.ItemKind, info.ItemLevel, info.ItemNum, false, 0.0f); //protocol에 cool타임이 없으므로 강제로 주입해준다.(sold)
				_itemworkerlist.Add(_worker);
			}

			bp.set_itemworker(new ItemWorker(_itemworkerlist, battleRoom, bp));
		}

		//SimOffenceItem.OITEM - UID, Level, ItemUID
		public void msgOffenceItem(long uid, List<SimOffenceItem.OITEM> itemList,float _cooltime) {
			var itemworkerlist = new List<ItemWorkerObject>();
			var itemworkerlistUI = new List<ItemWorkerObject>();
			foreach (SimOffenceItem.OITEM info in itemList) {
				itemworkerlist.Add(new ItemWorkerObject(info.kind, info.level, info.num, info.supported, _cooltime));
				itemworkerlistUI.Add(new ItemWorkerObject(info.kind, info.level, info.num, info.supported, _cooltime));
			}

			//SetOffenceItems에 UI에서 필요로하는 값만 따로 넣어주기 위해 제작
			BattlePlayer player = battleRoom.GetPlayer(uid);
			ItemWorker worker = new ItemWorker(itemworkerlist, battleRoom, player);
			player.set_itemworker(worker);

			battleRoom.simBattleViewer.SetOffenceItems(worker);
		}

		// 공격자 비콘 유닛 정보 갱신
		public void msgAddOffenceBeaconUnit(List<BEACON_UNIT_INFO> AddBeaconUnitInfoList) {
			BattlePlayer bp = battleRoom.GetOffensePlayer();
			if (null == bp) {
				MPLOG.LogWarning(string.Format("Offense Player == null"));
				return;
			}

			// 비콘 공격 유닛
			foreach (var info in AddBeaconUnitInfoList) {
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.i32UnitKind, BaseTable.NrUnitInfoType.SIEGE);
				if (null == nrUnitInfo) {
					continue;
				}
				bp.AddReserveUnit(GameDef.eReserveUnitType.RUT_BEACON_ATTACKER, info.i32UnitKind, info.i32UnitCount, false);
				bp.SetUnitLevel(info.i32UnitKind, info.i32UnitLevel);
			}

		}

		// 유닛 정보
		public void msgAggro(long uid, Int16 id, int aggroCnt) {
			_battleRoom.AddAggro(uid, id, aggroCnt);
		}

		//스킬 사용
		public void msgUseItem(long uid, bool isSupported, int kind, int level, float x, float y) {
			_battleRoom.UseItem(x, y, kind, level, isSupported, uid);
		}

		public void msgUseItemWithoutRealItem(long uid, float x, float y, int itemKind, int level) {
			_battleRoom.UseItemWithoutRealItem(x, y, itemKind, level, uid);
		}




		public void msgUseMagic(int unitID, int magicNum, float magicPosX, float magicPosY, int targetID) {
			_battleRoom.UseMagic(unitID, magicNum, magicPosX, magicPosY, targetID);
		}

		public void msgUseSmartPing(long iUID, int iType, float fSmartPingPosX, float fSmartPingPosY) {
			_battleRoom.UseSmartPing(iUID, iType, fSmartPingPosX, fSmartPingPosY);
		}

		public void msgUnitCall(int unitID) {
			_battleRoom.UseCall(unitID);
		}

		// 유닛 or 건물 업그레이드 메세지
		public void msgUpgradeUnit(int buildingID, int techkind) {
			_battleRoom.UpgradeStart(buildingID, techkind);
		}

		public void AddWaitUnit(long buildingID, int unitkind, int unitcount, long hostID) {
			_battleRoom.AddWaitUnit(buildingID, unitkind, unitcount, hostID);
		}

		public void RemoveWaitUnit(long buildingID, int _index, int unitcount) {
			_battleRoom.RemoveWaitUnit(buildingID, _index, unitcount);
		}

		/// <summary>
		/// The building id is narrowed to short before it is passed on.
		/// </summary>
		public void BuildCancel(long buildingID) {
			_battleRoom.BuildCancel( (short) buildingID);
		}

		/// <summary>
		/// Types other than REMOVE and REMOVE_CANCEL are ignored.
		/// </summary>
		public void BuildRemove(SimMsgBuildRemove info) {
			switch (info.type) {
				case (int)SimMsgBuildRemove.eBuildType.REMOVE:
					_battleRoom.BuildRemove(info);
					break;
				case (int)SimMsgBuildRemove.eBuildType.REMOVE_CANCEL:
					_battleRoom.BuildRemoveCancel(info);
					break;
			}
		}

		public void TechCancel(long buildingID, int techkind) {
			_battleRoom.TechCancel((short)buildingID, techkind);
		}

		public void msgCampAttackOrder(int unitID)
		{
			_battleRoom.CampAttackOrder(unitID);
		}

		public void MsgGeneralUnitProbability(long OwnerID, int generalkind, int UnitKind, Int16 Rate)
		{
			_battleRoom.GeneralUnitProbability(OwnerID, generalkind, UnitKind, Rate);
		}

		public void MsgChangeBuildingTeam(long OwnerID, long ChangeID, int _Kind, int X, int Y)
		{
			_battleRoom.MsgChangeBuildingTeam(OwnerID, ChangeID, _Kind, X, Y);
		}

		public void MsgChangeUnitTeam(long OwnerID, long ChangeID)
		{
			_battleRoom.MsgChangeUnitTeam(OwnerID, ChangeID);
		}

        
		public void msgBattleRefill(long uid) {
			_battleRoom.UnitDropRefill(uid);
		}
	
		/// <summary>
		/// Also writes the unit and angle to the hash log when it is active.
		/// </summary>
		public void msgBattleAngle(int unitID, float angle) {
			_battleRoom.SetBattleAngle(unitID, angle);

			if (FrameHashLogger.active) {
				var str = string.Format("[msgBattleAngle : {0} {1}]", unitID, angle);
				FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
			}
		}

		public void msgUnitTargeting(int unitID, int selUnitID, float x, float y) {
			_battleRoom.UnitTargeting(unitID, selUnitID, x, y);
		}

		/// <summary>
		/// Once the frame counter reaches this frame, isEndSim is true. That stops room updates,
		/// Update, and new queued or logic messages.
		/// </summary>
		public void msgEndSimulate(int frame) {
			_endSimFrame = frame;
		}

		// 퀘스트 유닛 레벨 정보
		public void msgInitQuestUnitInfo(SimQuestUnitInfo uinfo) {
			BattlePlayer p = null;
			p = _battleRoom.GetPlayer(uinfo.uid);
			if (null == p) {
				return;
			}
			p.AddReserveUnit(GameDef.eReserveUnitType.RUT_QUEST, uinfo.kind, uinfo.count, true);
			p.SetUnitLevel(uinfo.kind, uinfo.level);
		}

		// 퀘스트 유닛을 드랍시킨다.(하긴 어차피 유닛이 하나니까)
		public void msgQuestDropUnit(long uid, int kind, int level, float x, float y, bool isitem, bool isChangeDropLimit, bool isDropUnit) {
			if (isitem == false) {
				_battleRoom.DeployQuestSoldier(_UnitViewerCtor.Invoke(), uid, kind, x, y, isChangeDropLimit, isDropUnit);
			} else {
				_battleRoom.UseItem(x, y, kind, level, true, uid);
			}
		}

		/// <summary>
		/// Resets only while isSimulateMode is set.
		/// </summary>
		public void msgResetReadyWaitTime(int frame)
		{
			if (isSimulateMode == true)
			{
				_battleRoom.ResetReadyWaitTime();
			}
		}

		// 서버로부터 유닛을 생성하라는 메시지
		// 퀘스트 전투시 입력받은 유닛 생성
		// 유닛의 레벨을 적용시켜준다.(유닛레벨정보가 오기때문에)
		public void msgCreateSoldier(long uid, int kind, int level, float x, float y, bool isQuestDescriptionUnit, bool isPvPCreate) {
			_battleRoom.CreateUnit(uid, kind, level, x, y, isQuestDescriptionUnit);

			if (isPvPCreate == true)
			{
				//유닛 카운트 +1
				_battleRoom.AddUnitSpace(uid, kind);
			}
        }

		// 체력 설정 - 시뮬
		public void msgSetBuildingHP(long uid, int kind, int hp) {
			_battleRoom.msgSetBuildingHP(uid, kind, hp);
		}

		// 서전 진행용 정보
		public void msgCreateQuestDescriptionSoldier(long uid, int kind, int level, float x, float y, float angle) {
			_battleRoom.CreateQuestDescriptionSoldier(uid, kind, level, x, y, angle);
		}

		// 시뮬 
		public void msgShowMeTheMoney(long uid, int gold) {
			BattlePlayer p = _battleRoom.GetPlayer(uid);
			p.AddAmount(gold);
		}

		//ALT키로 유닛추가
		public void msgCreateSoldierWithDeploy(long uid, int kind, int level, float x, float y) {
			_battleRoom.CreateSoldierWithDeploy(uid, kind, level, x, y);
		}

		// 전투 개시하기
		public void msgDropLimitCharge(long uid) {
			_battleRoom.DropLimitCharge(uid);
		}

		// 유닛 종류 죽이기
		public void msgUnitKill(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isDieShow) {
			_battleRoom.UnitKill(uid, unittypes, x, y, range, unitName, isDieShow);
		}

		// 튜토리얼 슈퍼 유닛
		public void msgSuperUnit(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit) {
			_battleRoom.SetSuperUnit(uid, unittypes, x, y, range, unitName, isSuperUnit);
		}

		// 튜토리얼 유닛 명령
		public void msgDescriptionEnd(int descriptionUnitID, bool allUnitEnd) {
			_battleRoom.DescriptionEnd(descriptionUnitID, allUnitEnd);
		}

		public void msgUnitAnimation(int DescriptionUnitID, int AniState, bool AllUnitEnd) {
			_battleRoom.UnitAnimation(DescriptionUnitID, AniState, AllUnitEnd);
		}

		public void msgUnitLookAt(int DescriptionUnitID, float angle, bool AllUnitLookAt) {
			_battleRoom.UnitLookAt(DescriptionUnitID, angle, AllUnitLookAt);
		}

		public void msgUnitMoveTo(int UnitID, int Point_x, int Point_y, float speed, bool AllUnitMove, int DistanceX, int DistanceY) {
			_battleRoom.UnitMoveTo(UnitID, Point_x, Point_y, speed, AllUnitMove, DistanceX, DistanceY);
		}

		public void msgUnitStop(int UnitID, bool AllUnitMove) {
			_battleRoom.UnitStop(UnitID, AllUnitMove);
		}

		public void msgDbgPerformance(int testTime) {
			_battleRoom.DbgPerformance(testTime);
		}

		/// <summary>
		/// Turning CPU mode on shows notice 50 and calls SetCPUMode. Turning it off only clears the
		/// flag.
		/// </summary>
		public void msgCPUMode(long uid, bool iscpumode) {
			BattlePlayer p = _battleRoom.GetPlayer(uid);
			if (p != null) {
				if (iscpumode) {
					_battleRoom.simBattleViewer.SetSystemNotifyMessage(50, p.NickName, string.Empty, -1);		//인게임 수정 - 플레이어 이름, CPU 모드로 전환되었다는 텍스트 알림
					p.SetCPUMode("pvpcpu");
				} else {
					p.cpuMode = iscpumode;
				}
			}
		}

		/// <summary>
		/// Command 1 defeats every player on team 1. Command 2 sets Unity's global timeScale to 4,
		/// which also speeds up Update's deltas. Command 3 calls DbgMoney. Other values do nothing.
		/// </summary>
		public void msgGMCommand(int commandidx) {
			if (commandidx == 1) {
				var team = _battleRoom.GetTeam(1);
				var plist = team.playerList;
				if (plist.Count > 0) {
					for (int i = 0; i < plist.Count; ++i) {
						_battleRoom.DbgDefeat(plist[i].uid);
					}
				}
			} else if (commandidx == 2) {
				UnityEngine.Time.timeScale = 4;
			} else if (commandidx == 3) {
				_battleRoom.DbgMoney();
			}
		}

		/// <summary>
		/// Reseeds the existing generator in place rather than replacing it.
		/// </summary>
		public void msgSetRandomSeed(int seed) {
			if (simRandom == null)
			{
				simRandom = new WellRandom.Random(seed,this);
			}
			else
			{
				simRandom.Seed(seed,this);
			}
		}

		public void msgPlunderDisconnect(long uid)
		{
			_battleRoom.simBattleViewer.PlunderDisconnectEvent(uid);
			_battleRoom.PlayerDefeat(uid);
		}

		public void msgPlunderDropout(long uid)
		{
			_battleRoom.simBattleViewer.PlunderDropOutEvent(uid);
			_battleRoom.PlayerDefeat(uid);
		}

		/// <summary>
		/// A uid of 0 ends the room for everyone with notice 51. A positive uid reports notice 52
		/// for that one player. Negative values do nothing.
		/// </summary>
		public void msgHashkeyFailed(long uid)
		{
			//msg.uid == SimMsgHashkeyFailed.Fail_Out_Room인 경우 hash가 틀려서 All Kill로 끝나는 시점에서 강제 퇴장.
			//Fail_Out_Room 에대한 텍스트 출력.(유닛ID 없음)
			if (uid==0)
			{
				_battleRoom.simBattleViewer.SetSystemNotifyMessage(51, string.Empty, string.Empty, -1);
				_battleRoom.simBattleViewer.OutRoomHashKeyFailed();
			}
			//msg.uid > 0인 경우 한명의 hash만 틀려서 All Kill로 끝나는 시점에서 한유저 게임 승리 처리.
			//Fail_Out_Room 을 제외.
			//Fail_Out_Room 에대한 텍스트 출력.(유닛ID 있음)
			else if (uid>0)
			{
				BattlePlayer p = _battleRoom.GetPlayer(uid);
				_battleRoom.simBattleViewer.SetSystemNotifyMessage(52, p.NickName, string.Empty, -1);
				_battleRoom.simBattleViewer.OutRoomHashKeyFailed(uid);
			}
		}

		/// <summary>
		/// Only type 1 has an effect: it starts the battle and destroys the other side's buildings
		/// for the target.
		/// </summary>
		public void msgSiegeGMCommand(long targetUID, int type, int value)
		{
			if (type==1)
			{
				_battleRoom.StartBattle();
				_battleRoom.DbgKillOtherBuildingAll(targetUID);
			}
		}

		public void msgCheatCommand(long targetUID, int notify, int cheatKind, string cheatValue, int cheatSetOptionIdx, int costType, int costValue, int useCount)
		{
			_battleRoom.battleCheat.UseCheat(targetUID, notify, cheatKind, cheatValue, cheatSetOptionIdx, costType, costValue, useCount);
		}

		public void msgSiegeGuildStartBattle()
		{
			_battleRoom.SiegeGuildStartBattle();
		}
	}
}
