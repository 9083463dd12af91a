/*
 * Polls every registered input device once per frame and turns each device's held controls into a
 * one-byte bitmask of GameButton flags, sending that byte to the network module only when it
 * differs from the previous frame. GameInput owns the device list and drives it through Update.
 * Each device keeps the current and previous masks and calls the shared SendButtonState when they
 * differ. UIGameInput merges on-screen control flags with keyboard keys and also reacts to several
 * key releases. While the local player is dead, it stops sending changes and sends at most one
 * zeroed state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class GameInput
{
	private List<GameInputDevice> devices = new List<GameInputDevice>();

	/// <summary>
	/// All six flags fit in the low six bits, so the casts to byte keep every value; for example,
	/// Left with Weapon gives 1 | 16 = 17.
	/// </summary>
	[Flags]
	public enum GameButton : int
	{
		Left = 1 << 0,
		Right = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
		Weapon = 1 << 4,
		Item = 1 << 5,
	};

	public GameInput()
		: base()
	{
	}

	public void Update()
	{
		// Devices are polled in the order they were appended, and null entries are skipped rather
		// than removed.
		for (int i = 0; i < devices.Count; i++)
		{
			GameInputDevice device = devices[i];
			if (null == device)
				continue;
			device.UpdateInput();
		}
	}

	public void AppendInputDevice(GameInputDevice device)
	{
		// No shown device type overrides Equals, so this is a reference check: appending the same
		// device twice still leaves it polled once per Update.
		if (devices.Contains(device))
			return;

		devices.Add(device);
	}
}

public abstract class GameInputDevice
{
	public uint Pid { get; private set; }
	public byte ButtonState { get; protected set; }

	public abstract void UpdateInput();

	public GameInputDevice(uint pid)
		: base()
	{
		Pid = pid;
	}

	/// <summary>
	/// Sends whatever ButtonState holds right now; callers decide when, so a frame with no change
	/// produces no message.
	/// </summary>
	protected void SendButtonState()
	{
		MessageDefinition.PACK_CS_INPUT_UPDATE_NTF send = NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_INPUT_UPDATE_NTF>.Alloc();
		send.buttonState = ButtonState;
		SceneSingletonRequireExisting<NetworkModule>.Instance.SendGameMsg(send);
	}
}

public class KBGameInput : GameInputDevice
{
	private byte lastButtonState;

	public KBGameInput(uint playerId)
		: base(playerId)
	{
		lastButtonState = 0;
	}

	public override void UpdateInput()
	{
		// The previous mask must be saved before the clear on the next line, or the change test at
		// the end would always compare against zero.
		lastButtonState = ButtonState;

		ButtonState = 0;

		if (Input.GetKey(KeyCode.LeftArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Left;
		}

		if (Input.GetKey(KeyCode.RightArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Right;
		}

		if (Input.GetKey(KeyCode.UpArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Up;
		}

		if (Input.GetKey(KeyCode.K))
		{
			ButtonState |= (byte)GameInput.GameButton.Weapon;
		}

		if (Input.GetKey(KeyCode.I))
		{
			ButtonState |= (byte)GameInput.GameButton.Item;
		}

		// Holding keys sends only one message. Pressing Left and then adding K sends 1 and then
		// 17, and releasing everything sends 0.
		if (ButtonState != lastButtonState)
		{
			SendButtonState();
		}
	}
}

public class UIGameInput : GameInputDevice
{
	private Controls _inputLayer;
	private byte lastButtonState;

	public UIGameInput(uint playerId,Controls _input):base(playerId)
	{
		_inputLayer = _input;

		lastButtonState = 0;
	}

	public override void UpdateInput()
	{
		lastButtonState = ButtonState;

		ButtonState = 0;

		// ButtonState is already cleared here, so a device with no control layer returns before
		// any key handling or sending.
		if(_inputLayer == null)
			return;

		if ( _inputLayer._isLeftMoveButtonPressed)
		{
			ButtonState |= (byte)GameInput.GameButton.Left;
		}

		if ( _inputLayer._isRightMoveButtonPressed)
		{
			ButtonState |= (byte)GameInput.GameButton.Right;
		}

		if ( _inputLayer._isJumpButtonPressed)
		{
			ButtonState |= (byte)GameInput.GameButton.Up;
		}

		if ( _inputLayer._isWeaponButtonPressed)
		{
			ButtonState |= (byte)GameInput.GameButton.Weapon;
		}

		if ( _inputLayer._isBaitButtonPressed)
		{
			ButtonState |= (byte)GameInput.GameButton.Item;
		}

		// The keyboard is ORed on top of the on-screen flags, so either source can set a bit.
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Left;
		}

		if (Input.GetKey(KeyCode.RightArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Right;
		}

		if (Input.GetKey(KeyCode.UpArrow))
		{
			ButtonState |= (byte)GameInput.GameButton.Up;
		}

		if (Input.GetKey(KeyCode.K))
		{
			ButtonState |= (byte)GameInput.GameButton.Weapon;
		}

		if (Input.GetKey(KeyCode.I))
		{
			ButtonState |= (byte)GameInput.GameButton.Item;
		}

		// GetKeyUp fires only on the frame the key is released, so each of these actions runs once
		// per release; the M check below uses GetKey and repeats every frame while held.
		if(Input.GetKeyUp(KeyCode.T))
		{
			Item newItem = new Portal();
			newItem.Owner = SceneSingletonRequireExisting<ActorManager>.Instance.GetPlayer((int)Pid);
			ItemData data = new ItemData();
			data.Time = 5f;
			data.range = 10000;
			newItem.ItemEffect(data);
		}

		if(Input.GetKeyUp(KeyCode.Y))
		{
			Item newItem = new IronDrum();
			newItem.Owner = SceneSingletonRequireExisting<ActorManager>.Instance.GetPlayer((int)Pid);
			ItemData data = new ItemData();
			data.Time = 10f;
			data.range = 10000;
			newItem.ItemEffect(data);
		}

		if(Input.GetKeyUp(KeyCode.G))
		{
			Player player = SceneSingletonRequireExisting<ActorManager>.Instance.GetPlayer((int)Pid);
			player.equipControl.switchToWeapon(ItemIds.kItemId_IronDrum);
		}

		if(Input.GetKeyUp(KeyCode.H))
		{
			Player player = SceneSingletonRequireExisting<ActorManager>.Instance.GetPlayer((int)Pid);
			player.equipControl.switchToWeapon(ItemIds.kItemId_Portal);
		}

		if(Input.GetKeyUp(KeyCode.O))
		{
			SceneSingletonRequireExisting<GameController>.Instance.EndRun();
		}
				
		if(Input.GetKey(KeyCode.M))
		{
			HttpRequestHandler.Instance.ChangeFashionRequest(0,delegate (bool	value){return;});
		}

		if(Input.GetKeyUp(KeyCode.R))
		{
			Player player = SceneSingletonRequireExisting<ActorManager>.Instance.GetPlayer((int)Pid);
			player.DamageDone(player, 2, true, GetHitType.Normal);
		}

		// While dead, button changes are not sent. If the previous mask was nonzero, a single zero
		// mask goes out and lastButtonState is reset, so it is not sent again.
		if(SceneSingletonRequireExisting<GameController>.Instance.gameState.DiedMyself)
		{
			if(lastButtonState != 0)
			{
				lastButtonState = 0;
				ButtonState = 0;
				SendButtonState();
			}
		}
		else if (ButtonState != lastButtonState)
		{
			SendButtonState();
		}
	}
}
