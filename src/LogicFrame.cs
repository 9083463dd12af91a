/*
 * Runs the fixed-rate lockstep simulation, one logic frame at a time. For each frame, queued
 * commands run in frame order, followed by AI, the actor hooks, the physics step, the scheduler,
 * coroutines and the camera. Each TryUpdate call asks ScheduleFrame how many frames the newest
 * server frame number allows and runs up to 32 of them. It also measures how late those frames are
 * against wall time. Outside replay mode it sends a physics checksum every SampleRate frames and
 * writes each frame's AI flags and inputs to the frame tape.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogicFrame {
  /// <summary>
  /// 速度
  /// </summary>
  public static uint ServerFrameRate = 30;

  /// <summary>
  /// Static initialisers run once, so changing ServerFrameRate later does not update these three
  /// values; at 30 they come to about 0.0333 s in float and in fixed point.
  /// </summary>
  public static float FrameDeltaInSecond = 1.0f / ServerFrameRate;
  public static TrueSync.FP FrameDeltaInSecondTS = TrueSync.FP.One / ServerFrameRate;
  /// <summary>
  /// Integer division: 1000 / 30 gives 33, so 30 frames advance LogicFrameTick by 990 ms, not 1000.
  /// </summary>
  public static uint ServerFrameDelta = 1000 / ServerFrameRate;
  /// <summary>
  /// A checksum goes out on frames whose number is a multiple of this, e.g. 0, 5, 10.
  /// </summary>
  public static int SampleRate = 5;

  public System.Collections.Generic.Queue<IFrameCommand> commandQueue;
  public float StartFrameTime { get; private set; }
  public uint CurrentFrameCount { get; set; }
  public long ServerFrameCount { get; set; }

  public void PushCommand(IFrameCommand command) {
    commandQueue.Enqueue(command);
  }

  /// <summary>
  /// Also makes frameNo the newest known server frame, which lets ScheduleFrame run up to and
  /// including it.
  /// </summary>
  public void PushCommand(long frameNo, IFrameCommand command) {
    ServerFrameCount = frameNo;
    commandQueue.Enqueue(command);
  }

  private bool frameBufferEnabled;
  private int bufferedFrameCount;
  private float lastFrameUpdateTime;

  public static int MaxBufferedFrameCount = 3;

  private int[] latestFrameDelays;
  private int delayDataIndex;
  private int delayDataCount;
  private int currentFrameDelay;
  private int averageFrameDelay;
  public int AverageFrameDelay {
    get { return averageFrameDelay; }
  }
  public ulong LogicFrameTick { get; private set; }

  private int frameRateCounter;
  private float frameRateTimer;
  private float averageFrameRate;
  public float AverageFrameRate {
    get { return averageFrameRate; }
  }

  public LogicFrame() {
    // Ring buffer of the last 30 lateness samples, averaged in CalculateJitterDelay.
    latestFrameDelays = new int[30];
    commandQueue = new Queue<IFrameCommand>();
    Reset();
  }

  public void Reset() {
    CurrentFrameCount = 0;
    // -1 means no server frame is known yet, so ScheduleFrame yields -1 - 0 + 1 = 0 frames.
    ServerFrameCount = -1;
    frameRateTimer = StartFrameTime = Time.realtimeSinceStartup;
    frameBufferEnabled = false;
    lastFrameUpdateTime = 0;
    // frameBufferEnabled was just set false, so this is 0 here and no frames are held back.
    bufferedFrameCount = frameBufferEnabled ? MaxBufferedFrameCount : 0;
  }

  public void TryUpdate() {
    float realNowTime = Time.realtimeSinceStartup;
    int scheduledFrameCount = ScheduleFrame(realNowTime);

    // Anything over 32 stays scheduled, because the next ScheduleFrame call recounts from
    // CurrentFrameCount.
    int maxCatchUpFrameCount = Mathf.Min(scheduledFrameCount, 32);
    long realNowTimeMs = (long)((realNowTime - StartFrameTime) * 1000);

    if (scheduledFrameCount > 0) {
      // First command of server is 0 ms
      long delayInMs = realNowTimeMs - (CurrentFrameCount + maxCatchUpFrameCount) * ServerFrameDelta;
      CalculateJitterDelay(delayInMs);
    }

    for (int i = 0; i < maxCatchUpFrameCount; i++) {
      // Stops at the first command for a later frame, so the queue must be in frame order; an
      // out-of-order command would hold back the due ones behind it.
      while (commandQueue.Count > 0) {
        IFrameCommand commandObj = commandQueue.Peek();
        if (commandObj.FrameNo > CurrentFrameCount) {
          break;
        }

        commandObj = commandQueue.Dequeue();
        commandObj.Execute();
      }

      UpdatePlayerAI();
      UpdateFrame();

      bool replayMode = GameController.Instance.replayMode;
      if (!replayMode && CurrentFrameCount % SampleRate == 0) {
        MessageDefinition.PACK_CS_CHECK_SAMPLE_NTF ntf = NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_CHECK_SAMPLE_NTF>.Alloc();
        ntf.frameNo = CurrentFrameCount;
        ntf.checksum = 0;
        // Sums over player ids 0 to PlayerCount - 1; a player stored under any other id is left
        // out.
        int pidCount = RoomManager.Instance.PlayerCount;
        for (int j = 0; j < pidCount; j++) {
          Player player = ActorManager.Instance.GetPlayer(j);
          if (player != null) {
            ntf.checksum += player.CalcPhysicCheckSum();
          }
        }
        NetworkModule.Instance.SendGameMsg(ntf);
      }

      // The increment comes after the checksum, so ntf.frameNo names the frame just simulated.
      CurrentFrameCount++;
      LogicFrameTick += ServerFrameDelta;

      // Runs after the increment, so the tape's TotalFrameCount equals the number of frames
      // simulated.
      if (!replayMode)
        RecordFrameData();
    }

    frameRateCounter += maxCatchUpFrameCount;

    // E.g. 30 frames in 1.2 s gives 25 fps; the count then restarts.
    if (frameRateCounter >= 30) {
      float passedDeltaInSecond = Time.realtimeSinceStartup - frameRateTimer;
      averageFrameRate = frameRateCounter / passedDeltaInSecond;
      frameRateCounter = 0;
      frameRateTimer += passedDeltaInSecond;
    }
  }

  private void CalculateJitterDelay(long delayInMs) {
    // Negative values are clamped to 0 so early frames do not lower the average.
    currentFrameDelay = delayInMs > 0 ? (int)delayInMs : 0;
    latestFrameDelays[delayDataIndex % 30] = currentFrameDelay;
    delayDataIndex++;
    delayDataCount++;

    // Until 30 samples exist, slots 0 to count - 1 are exactly the filled ones. E.g. 10, 20 and 30
    // average to 60 / 3 = 20 ms, with integer division truncating.
    int count = Mathf.Min(delayDataCount, 30);
    int sumDelay = 0;
    for (int i = 0; i < count; i++) {
      sumDelay += latestFrameDelays[i];
    }
    averageFrameDelay = sumDelay / count;
  }

  protected void UpdatePlayerAI() {
    ActorManager.Instance.UpdatePlayerAI();
  }

  protected void UpdateFrame() {
    ActorManager actorMgr = ActorManager.Instance;
    // Order matters: actor PreUpdate reads state before the step, while PostUpdate and the body
    // hooks see the stepped positions.
    actorMgr.PreUpdate();

    var physicsWorld = PhysicWorld.Instance.World;
    physicsWorld.Step(FrameDeltaInSecondTS);

    actorMgr.PostUpdate();

    for (int i = 0; i < physicsWorld.BodyList.Count; i++) {
      var body = physicsWorld.BodyList[i];
      if (body.UserData != null && body.UserData is IBodyUserData) {
        ((IBodyUserData)body.UserData).PostUpdate();
      }
    }

    Singleton<Scheduler>.Instance.UpdateFrame();
    Singleton<CustomCoroutineManager>.Instance.UpdateFrame();
    GameCamera.Instance.UpdateFrame();
  }

  private int ScheduleFrame(float nowTime) {
    // Frames 0 to ServerFrameCount are available, less any held in the buffer. E.g. server 10,
    // buffer 0 and current 8 gives 11 - 8 = 3 frames: 8, 9 and 10.
    long scheduledFrameCount = ServerFrameCount - bufferedFrameCount + 1;
    if (scheduledFrameCount < 0) {
      scheduledFrameCount = 0;
    }

    int shouldRunFrameCount = (int)(scheduledFrameCount - CurrentFrameCount);
    // Drop buffered frame
    if (frameBufferEnabled && CurrentFrameCount > MaxBufferedFrameCount) {
      if (shouldRunFrameCount == 0) {
        // The network is too slow (cannot follow server's normal behavior)
        // but the buffer pool is not empty, so drop the oldest frame
        if (bufferedFrameCount > 0 && nowTime - lastFrameUpdateTime >= FrameDeltaInSecond) {
          bufferedFrameCount--;
          shouldRunFrameCount++;
        }
      } else {
        // The network is too fast, just add back the frame we dropped for guarantee real time
        int shouldDropFrameCount = MaxBufferedFrameCount - bufferedFrameCount;
        if (shouldDropFrameCount > 0 && nowTime - lastFrameUpdateTime < FrameDeltaInSecond) {
          // Refills toward MaxBufferedFrameCount without holding back more than is scheduled. E.g.
          // buffer 1 of 3 with 4 scheduled holds 2 back and runs 2.
          int droppedFrameCount = Mathf.Min(shouldDropFrameCount, shouldRunFrameCount);
          bufferedFrameCount += droppedFrameCount;
          shouldRunFrameCount -= droppedFrameCount;
        }
      }
    }

    if( shouldRunFrameCount > 0 ) {
      // Only calls that run frames are timestamped, so the checks above measure the time since
      // frames last ran.
      lastFrameUpdateTime = nowTime;
    }

    return shouldRunFrameCount;
  }

  private void RecordFrameData() {
    FrameCassette frameTape = GameController.Instance.frameTape;
    frameTape.TotalFrameCount = CurrentFrameCount;

    int pidCount = RoomManager.Instance.PlayerCount;
    ActorManager actorMgr = ActorManager.Instance;
    // AI status
    if (actorMgr.IsAIchangedAtCurrentFrame) {
      // The flag is cleared when read, so AI status is written only on frames where it was set. It
      // takes one byte per player id: 1 for a robot, 0 otherwise or when no player has that id.
      actorMgr.IsAIchangedAtCurrentFrame = false;
      frameTape.PushTag(FrameCassette.DataTag.AiStatus);
      for (int i = 0; i < pidCount; i++) {
        Player player = actorMgr.GetPlayer(i);
        frameTape.PushData((byte)(player != null && player.IsRobot ? 1 : 0));
      }
    }

    // Every recorded frame carries one input byte per player id, 0 for a missing player; the byte
    // cast keeps only the low 8 bits of a wider value.
    frameTape.PushTag(FrameCassette.DataTag.FrmInput);
    for (int i = 0; i < pidCount; i++) {
      Player player = actorMgr.GetPlayer(i);
      frameTape.PushData((byte)(player != null ? player.Control.ButtonSave : 0));
    }
  }
}
