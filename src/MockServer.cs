/*
 * Simulates a lockstep match server inside the client for offline play. A start-match request puts
 * it into loading, where each logic frame it sends loading percents until the local player reports
 * 100. It then sends a start-game notice and emits one input frame per logic frame with the latest
 * button state, ending with a game-over frame after the fixed match length. Replies are queued and
 * pulled one at a time through PumpMessage.
 */
using NetworkMessage;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MockServer : SceneSingleton<MockServer>
{
	private const int MaxPlayerCount = 10;
	private const int GameTimeInSeconds = 300;
	/// <summary>
	/// Total frames in a match: 300 seconds times the server frame rate, e.g. 4500 at 15 frames per
	/// second.
	/// </summary>
	private uint GameTimeInFrames = GameTimeInSeconds * LogicFrame.ServerFrameRate;

	private int playerCount;
	private Queue<NetworkMessage.NetworkMsg> sendQueue;
	/// <summary>
	/// Per-player loading percents and button states; slot 0 is the local player and is overwritten
	/// every frame, the other slots keep fixed values.
	/// </summary>
	private byte[] percents;
	private byte playerPercent;
	private byte playerBtnState;
	private byte[] btnStates;
	private bool isLoading;
	private uint currentFrameCount;
	private bool isRunning;
	private float accumlatedTime;

	public MockServer()
	{
	}

	public int PlayerCount
	{
		// Clamped to 1–10, the size of the per-player arrays.
		set { playerCount = Mathf.Clamp(value, 1, MaxPlayerCount); }
	}

	protected override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
		sendQueue = new Queue<NetworkMsg>();

		percents = new byte[MaxPlayerCount];
		// Remote slots start fully loaded, so only the local player's progress decides when the
		// game starts.
		for (int i = 1; i < MaxPlayerCount; ++i)
		{
			percents[i] = 100;
		}

		btnStates = new byte[MaxPlayerCount];
		for (int i = 1; i < MaxPlayerCount; ++i)
		{
			btnStates[i] = 0;
		}

		this.Reset();
	}

	protected void Reset()
	{
		// Back to idle: ServerLoop does nothing until the next start-match request.
		this.playerBtnState = this.playerPercent = 0;
		isRunning = isLoading = false;
		accumlatedTime = 0;
		currentFrameCount = 0;
	}

	public void ReceiveMessage(NetworkMsg message)
	{
		switch (message.MsgId)
		{
			case (int)MessageDefinition.ENUM_CS_.CS_START_MATCH_REQ:
				{
					this.isRunning = this.isLoading = true;
					var msg = MsgAllocator.Allocator<MessageDefinition.PACK_SC_START_MATCH_RES>.Alloc();
					// Room id is a 32-hex-digit GUID followed by a local timestamp.
					msg.roomId = Guid.NewGuid().ToString("N") + DateTime.Now.ToString("--yy-MM-dd-hh-mm-ss");
					msg.gameTime = GameTimeInSeconds;
					msg.playerCount = (byte)playerCount;
					msg.playerId = 0;

					MessageDefinition.PlayerProfileInfo[] infoArray;
					msg.playerInfos = new GenericArray<MessageDefinition.PlayerProfileInfo>
					{
						array = new MessageDefinition.PlayerProfileInfo[playerCount],
						Length = (byte) playerCount
					};

					infoArray = msg.playerInfos.array;
					infoArray[0].isAI = false;
					infoArray[0].name = "me";

					// Slot 0 is the local player; slots 1 to playerCount-1 are named robot1,
					// robot2 and so on.
					for (int i = 1; i < playerCount; ++i)
					{
						infoArray[i].isAI = false;
						infoArray[i].matchTime = 0;
						infoArray[i].rankLevel = 0;
						infoArray[i].rankScore = 0;
						infoArray[i].rankLvup = 0;
						infoArray[i].name = "robot" + i;
					}

					this.sendQueue.Enqueue(msg);
					break;
				}
			case (int)MessageDefinition.ENUM_CS_.CS_LDPRG_UPDATE_NTF:
				{
					var msg = (MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF)message;
					playerPercent = msg.percent;
					break;
				}
			case (int)MessageDefinition.ENUM_CS_.CS_INPUT_UPDATE_NTF:
				{
					var msg = (MessageDefinition.PACK_CS_INPUT_UPDATE_NTF)message;
					this.playerBtnState = msg.buttonState;
					return;
				}
			case (int)MessageDefinition.ENUM_CS_.CS_SAMPLE_ERROR_NTF:
				break;
			case (int)MessageDefinition.ENUM_CS_.CS_PING_REQ:
				{
					var req = (MessageDefinition.PACK_CS_PING_REQ)message;
					var rsp = MsgAllocator.Allocator<MessageDefinition.PACK_SC_PING_RES>.Alloc();
					// Echoes the client's timestamp so the client can compute the round trip.
					rsp.mills = req.mills;
					this.sendQueue.Enqueue(rsp);
					break;
				}
			default:
				break;
		}
	}

	public NetworkMsg PumpMessage()
	{
		return sendQueue.Count > 0 ? sendQueue.Dequeue() : null;
	}

	public void ServerLoop()
	{
		if(isRunning)
		{
			accumlatedTime += Time.unscaledDeltaTime;
            // At most one logic frame runs per call and leftover time carries over, e.g. a frame
            // delta of 0.066 with 0.07 accumulated leaves 0.004.
            if(accumlatedTime >= LogicFrame.FrameDeltaInSecond)
            {
                accumlatedTime -= LogicFrame.FrameDeltaInSecond;


				if (isLoading)
				{
					// Only an exact 100 ends loading; the time remainder is dropped so the first
					// input frame comes a full interval later.
					if (this.playerPercent == 100)
					{
						this.isLoading = false;
						accumlatedTime = 0;
						var msg = MsgAllocator.Allocator<MessageDefinition.PACK_SC_START_GAME_NTF>.Alloc();
						this.sendQueue.Enqueue(msg);
					}
					else
					{
						percents[0] = playerPercent;
						var msg = MsgAllocator.Allocator<MessageDefinition.PACK_SC_FRAME_UPD_LDPRG>.Alloc();
						Utilities.CopyArray(this.percents, ref msg.percents);
						this.sendQueue.Enqueue(msg);
					}
				}
				else
				{
					if (currentFrameCount >= GameTimeInFrames)
					{
						var msg = MsgAllocator.Allocator<MessageDefinition.PACK_SC_FRAME_UPD_GOVER>.Alloc();
						msg.frameNo = GameTimeInFrames;
						this.sendQueue.Enqueue(msg);
						Reset();
					}
					else
					{
						btnStates[0] = playerBtnState;
						var msg = MsgAllocator.Allocator<MessageDefinition.PACK_SC_FRAME_UPD_INPUT>.Alloc();
						// Frame numbers start at 0, so the last input frame sent is
						// GameTimeInFrames - 1.
						msg.frameNo = currentFrameCount++;
						Utilities.CopyArray(this.btnStates, ref msg.buttons);
						this.sendQueue.Enqueue(msg);
					}
				}
            }
		}
	}

}
