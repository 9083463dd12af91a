using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The input recorder and replay tape. While a match runs, LogicFrame pushes each completed
/// frame's record: an optional AiStatus tag with one byte a player (1 = robot), then a FrmInput
/// tag with one button byte a player. Save writes the room (what PrepareGame reads back) and the
/// records to a file; in replay mode Load reads them back and Update feeds them to LogicFrame in
/// place of the server.
/// </summary>
public class FrameCassette
{
    public enum DataTag
    {
        AiStatus,
        FrmInput,
    }

    private const int FileMagic = 0x50415446; // "FTAP"
    private const int FileVersion = 1;

    private List<byte> data = new List<byte>();
    private bool replaying;
    private int readPos;
    private long nextFrame;

    /// <summary>
    /// The number of frames recorded.
    /// </summary>
    public uint TotalFrameCount { get; set; }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "FrameTape.bytes"); }
    }

    public void PushTag(DataTag tag)
    {
        data.Add((byte)tag);
    }

    public void PushData(byte value)
    {
        data.Add(value);
    }

    /// <summary>
    /// Recording starts from an empty tape; a loaded tape is rewound.
    /// </summary>
    public void StartRun()
    {
        if (replaying)
        {
            readPos = 0;
            nextFrame = 0;
        }
        else
        {
            data.Clear();
            TotalFrameCount = 0;
        }
    }

    /// <summary>
    /// Writes the recorded match. A loaded tape or an empty one is not written.
    /// </summary>
    public void Save()
    {
        if (replaying || TotalFrameCount == 0)
        {
            return;
        }

        RoomManager roomMgr = RoomManager.Instance;
        using (BinaryWriter writer = new BinaryWriter(File.Create(FilePath)))
        {
            writer.Write(FileMagic);
            writer.Write(FileVersion);
            writer.Write(roomMgr.RoomId ?? string.Empty);
            writer.Write(roomMgr.GameTime);
            writer.Write(roomMgr.SelfId);
            writer.Write(roomMgr.PlayerCount);
            for (int i = 0; i < roomMgr.PlayerCount; i++)
            {
                MessageDefinition.PlayerProfileInfo info = roomMgr.PlayerInfos[i];
                writer.Write(info.isAI);
                writer.Write((ushort)info.matchTime);
                writer.Write((uint)info.userId);
                writer.Write((byte)info.rankLevel);
                writer.Write((ushort)info.rankScore);
                writer.Write((ushort)info.rankLvup);
                writer.Write(info.name ?? string.Empty);
            }
            writer.Write(TotalFrameCount);
            writer.Write(data.Count);
            writer.Write(data.ToArray());
        }
    }

    /// <summary>
    /// Reads the tape back into RoomManager and the record buffer. False when there is no tape.
    /// </summary>
    public bool Load()
    {
        if (!File.Exists(FilePath))
        {
            return false;
        }

        using (BinaryReader reader = new BinaryReader(File.OpenRead(FilePath)))
        {
            if (reader.ReadInt32() != FileMagic || reader.ReadInt32() != FileVersion)
            {
                return false;
            }

            RoomManager roomMgr = RoomManager.Instance;
            roomMgr.RoomId = reader.ReadString();
            roomMgr.GameTime = reader.ReadInt32();
            roomMgr.SelfId = reader.ReadUInt32();
            roomMgr.PlayerCount = reader.ReadInt32();
            roomMgr.PlayerInfos = new MessageDefinition.PlayerProfileInfo[roomMgr.PlayerCount];
            for (int i = 0; i < roomMgr.PlayerCount; i++)
            {
                roomMgr.PlayerInfos[i].isAI = reader.ReadBoolean();
                roomMgr.PlayerInfos[i].matchTime = reader.ReadUInt16();
                roomMgr.PlayerInfos[i].userId = reader.ReadUInt32();
                roomMgr.PlayerInfos[i].rankLevel = reader.ReadByte();
                roomMgr.PlayerInfos[i].rankScore = reader.ReadUInt16();
                roomMgr.PlayerInfos[i].rankLvup = reader.ReadUInt16();
                roomMgr.PlayerInfos[i].name = reader.ReadString();
            }
            TotalFrameCount = reader.ReadUInt32();
            data = new List<byte>(reader.ReadBytes(reader.ReadInt32()));
        }

        replaying = true;
        return true;
    }

    /// <summary>
    /// Replay: pushes the recorded commands of every frame due by now (30 a second since StartRun,
    /// as the server sends them) and moves LogicFrame's server frame on. Stops at the tape's end.
    /// </summary>
    public void Update()
    {
        LogicFrame logicFrame = GameController.Instance.logicFrame;
        long dueFrameCount = (long)((Time.realtimeSinceStartup - logicFrame.StartFrameTime) * LogicFrame.ServerFrameRate) + 1;
        int pidCount = RoomManager.Instance.PlayerCount;

        while (nextFrame < TotalFrameCount && nextFrame < dueFrameCount && readPos < data.Count)
        {
            if (data[readPos] == (byte)DataTag.AiStatus)
            {
                readPos++;
                for (int i = 0; i < pidCount; i++)
                {
                    ChangeAiCommand aiCmd = new ChangeAiCommand(nextFrame);
                    aiCmd.PlayerId = i;
                    aiCmd.IsRobot = data[readPos++] != 0;
                    logicFrame.PushCommand(aiCmd);
                }
            }

            // The FrmInput tag.
            readPos++;
            for (int i = 0; i < pidCount; i++)
            {
                UpdBtnCommand btnCmd = ZCMessageHandler.bottonCmdPool.alloc();
                btnCmd.FrameNo = nextFrame;
                btnCmd.PlayerId = i;
                btnCmd.Buttons = data[readPos++];
                logicFrame.PushCommand(btnCmd);
            }

            logicFrame.ServerFrameCount = nextFrame;
            nextFrame++;
        }
    }
}
