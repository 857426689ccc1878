using System;

/// <summary>
/// A script whose actions count as Google Play events (see GoogleEventRecorder).
/// </summary>
public interface IGoogleEvent
{
    event Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

    bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType);
}
