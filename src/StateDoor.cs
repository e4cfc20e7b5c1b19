/*
 * Drives a door's Animator through paired Open and Close bools. Start applies the serialized
 * _doorState, DoState switches it at runtime, and the G and H keys force show or close.
 * StateDoorInfo pairs a door with a target state.
 */
using System;
using UnityEngine;

[Serializable]
public class StateDoorInfo
{
	public StateDoor StateDoor;

	public DoorState State;
}

public class StateDoor : MonoBehaviour
{
	[SerializeField] private Animator _anim;

	[SerializeField] private DoorState _doorState = DoorState.Close;
	
	// Use this for initialization
	void Start()
	{
		if (_doorState == DoorState.Show)
		{
			this.OnShow();
		}
		else
		{
			this.OnClose();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.G))
		{
			this.OnShow();
		}
		else if (Input.GetKeyDown(KeyCode.H))
		{
			this.OnClose();
		}
	}

	public void DoState(DoorState state)
	{
		// Any state other than Close, Show included, opens the door.
		if (state == DoorState.Close)
		{
			this.OnClose();
		}
		else
		{
			this.OnShow();
		}
	}
	
	private void OnShow()
	{
		// Both bools are always set together so the Animator never sees Open and Close true at
		// once.
		_anim.SetBool("Open", true);
		_anim.SetBool("Close", false);
	}

	private void OnClose()
	{
		_anim.SetBool("Open", false);
		_anim.SetBool("Close", true);
	}
}
