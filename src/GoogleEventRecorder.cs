/*
 * Increments one Play Games event, either once at Start or whenever a linked component raises
 * checkGoogleEvent for the same event type. Optionally, it only does so when that component
 * confirms the event is completed.
 */
using UnityEngine;

public class GoogleEventRecorder : MonoBehaviour
{
	public enum RecordType
	{
		None = 0,
		OnStart = 1,
		Event = 2
	}

	public GoogleEventRecorder.RecordType recordType;
	

	[SerializeField]
	public GoogleEvents.GoogleEventType eventType;

	public MonoBehaviour eventMonoObject;
	public bool checkEventObject;

	private IGoogleEvent _eventObject;

	public int steps = 1;

	private void Awake()
	{
		// The cast throws if the assigned component does not implement IGoogleEvent. A null field
		// leaves _eventObject null.
		_eventObject = (IGoogleEvent)eventMonoObject;
		if(this.recordType == GoogleEventRecorder.RecordType.Event && _eventObject != null)
		{
			_eventObject.checkGoogleEvent += IncrementEvent;
		}
	}

	private void Start()
	{
		if (this.recordType == GoogleEventRecorder.RecordType.OnStart)
		{
			this.IncrementEvent(this.eventType, this.steps);
		}
	}

	public void IncrementEvent(GoogleEvents.GoogleEventType incrementEventType, int steps)
	{
		if (this.eventType == incrementEventType)
		{
			// With checkEventObject set, nothing is sent unless a linked object exists and reports
			// the event complete.
			if(checkEventObject == false || (_eventObject != null && _eventObject.CheckEventCompleted(incrementEventType)))
			{
				GoogleEvents.IncrementEvent(incrementEventType, (uint)steps);
			}
		}
	}

	public void OnDestroy()
	{
		this.eventMonoObject = null;
		if(this._eventObject != null)
		{
			// Unsubscribing here stops the linked object from calling a destroyed recorder.
			this._eventObject.checkGoogleEvent -= IncrementEvent;
			this._eventObject = null;
		}
	}
}
