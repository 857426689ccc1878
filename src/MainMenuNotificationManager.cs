/*
 * Relays main menu events to badge components. Friend list events, incoming in-game messages and
 * the end of any of the three forge slot timers each become a NotificationType broadcast to every
 * resolved IMainMenuNotifiable in notifiables, and each receiver decides whether that type
 * concerns it. Awake publishes the instance for the static entry points. Start resolves the
 * receivers, sends an initial friend and mail refresh and subscribes to the event sources, and
 * OnDestroy removes the same subscriptions.
 */
using UnityEngine;

public class MainMenuNotificationManager : MonoBehaviour
{
    /// <summary>
    /// One configured receiver: the object that carries it and, optionally, the type name of the
    /// component to use when the object has several.
    /// </summary>
    [System.Serializable]
    public class Notifiable
    {
        public GameObject notifObject;

        /// <summary>
        /// Filled by RefreshComponents in Start; entries left null are skipped by the broadcast.
        /// </summary>
        public IMainMenuNotifiable notifInterface;
        /// <summary>
        /// Empty means take the first IMainMenuNotifiable found on notifObject; otherwise the
        /// component whose runtime type name equals this text is used.
        /// </summary>
        public string notifInterfaceName = string.Empty;
    }

    public enum NotificationType
    {
        FriendRequest,
        Mail,
        ForgeReady,
        None,
    };

    /// <summary>
    /// Set in Awake so the static methods can reach the scene's manager; they do nothing while it
    /// is null.
    /// </summary>
    private static MainMenuNotificationManager _instance;
    public Notifiable[] notifiables = new Notifiable[0];

	void Awake ()
    {
        _instance = this;
	}

    // Use this for initialization
    void Start()
    {
        // Receivers must be resolved before the first Refresh, since NotifyAll skips entries whose
        // interface is still null.
        RefreshComponents();

        Refresh();

        GameManager.instance.friends.OnEventSo += OnFriendRequest;

        GameManager.instance.inGameMessages.incomming += OnMessageReceived;


        BKTimer timer;

        // Only timers that already exist are hooked here; a slot whose timer is null at this point
        // has to be subscribed later through SubscribeForgeSlot.
        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot1.name);
        if (timer != null)
        {
            timer.timerEnded += OnForgeEnded;
        }

        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot2.name);
        if (timer != null)
        {
            timer.timerEnded += OnForgeEnded;
        }

        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot3.name);
        if (timer != null)
        {
            timer.timerEnded += OnForgeEnded;
        }
    }


    /// <summary>
    /// Hooks OnForgeEnded to the timer of forge slot 1, 2 or 3, looked up by that slot's name; any
    /// other number, a missing timer or no live manager leaves things unchanged.
    /// </summary>
    public static void SubscribeForgeSlot(int slot)
    {
        if (_instance != null)
        {
            BKTimer timer;
            if (slot == 1)
            {
                timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot1.name);
                if (timer != null)
                {
                    timer.timerEnded += _instance.OnForgeEnded;
                }
            }

            if (slot == 2)
            {
                timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot2.name);
                if (timer != null)
                {
                    timer.timerEnded += _instance.OnForgeEnded;
                }
            }

            if (slot == 3)
            {
                timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot3.name);
                if (timer != null)
                {
                    timer.timerEnded += _instance.OnForgeEnded;
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the friend and mail badges by broadcasting both types with no mail attached;
    /// ForgeReady is only sent when a forge timer ends.
    /// </summary>
    public void Refresh()
    {
        OnFriendRequest();
        OnMessageReceived(null);
    }

    private void RefreshComponents()
    {
        if (notifiables == null)
        {
            return;
        }

        for (int i = 0; i < notifiables.Length; ++i)
        {
            Notifiable notif = notifiables[i];

            if (notif.notifInterfaceName != string.Empty)
            {
                notif.notifInterface = GetComponentByName(notif.notifObject, notif.notifInterfaceName);
            }
            else
            {
                notif.notifInterface = notif.notifObject.GetComponent<IMainMenuNotifiable>();
                if (notif.notifInterface == null)
                {
                    Debug.LogError("MainMenuNotificationManager::RefreshComponent : Event object " + notif.notifObject + " doesn't have an IMainMenuNotifiable inherited script.");
                    return;
                }
            }
        }
    }
	
    /// <summary>
    /// Mirrors the subscriptions made in Start so the events stop calling into a destroyed manager.
    /// </summary>
    void OnDestroy()
    {
        GameManager.instance.friends.OnEventSo -= OnFriendRequest;

        GameManager.instance.inGameMessages.incomming -= OnMessageReceived;

        BKTimer timer;

        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot1.name);
        if(timer != null)
        {
            timer.timerEnded -= OnForgeEnded;
        }

        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot2.name);
        if (timer != null)
        {
            timer.timerEnded -= OnForgeEnded;
        }

        timer = BKTimerManager.GetTimer(GameManager.instance.smith.forgeSlot3.name);
        if (timer != null)
        {
            timer.timerEnded -= OnForgeEnded;
        }
    }

    private void Notify(int index, NotificationType type, object userData = null)
    {
        if (notifiables == null)
        {
            return;
        }

        if(index < 0 || index >= notifiables.Length)
        {
            return;
        }

        if (notifiables[index].notifInterface == null)
        {
            return;
        }

        notifiables[index].notifInterface.Notify(type, userData);
    }


    /// <summary>
    /// Entry point for code without a reference to the manager; it sends the type with no user data
    /// and does nothing when no manager is alive.
    /// </summary>
    public static void NotifyAll(NotificationType type)
    {
        if (_instance != null)
        {
            _instance.NotifyAll(type, null);
        }
    }

    private void NotifyAll(NotificationType type, object userData = null)
    {
        if (notifiables == null)
        {
            return;
        }

        for (int i = 0; i < notifiables.Length; ++i)
        {
            if (notifiables[i].notifInterface != null)
            {
                notifiables[i].notifInterface.Notify(type, userData);
            }
        }
    }


    public void OnFriendRequest()
    {
        NotifyAll(NotificationType.FriendRequest, null);
    }

    /// <summary>
    /// The received mail is passed on as userData; Refresh calls this with null.
    /// </summary>
    public void OnMessageReceived(EmailsS mail)
    {
        NotifyAll(NotificationType.Mail, mail);
    }

    //For the moment, it just notify the main menu that the forge can now receive sectors.
    private void OnForgeEnded()
    {
        NotifyAll(NotificationType.ForgeReady, null);
    }

    /// <summary>
    /// Compares GetType().Name, the simple class name without namespace, and returns the first
    /// match; when the object has no such component, or none with that name, it logs an error and
    /// returns null.
    /// </summary>
    private IMainMenuNotifiable GetComponentByName(GameObject notifObject, string componentName)
    {
        IMainMenuNotifiable[] components = notifObject.GetComponents<IMainMenuNotifiable>();
        if (components.Length <= 0)
        {
            Debug.LogError("MainMenuNotificationManager::GetComponentByName : There is not component inherited from IMainMenuNotifiable in " + notifObject + ".");
            return null;
        }

        for (int i = 0; i < components.Length; ++i)
        {
            if (components[i].GetType().Name == componentName)
            {
                return components[i];
            }
        }

        Debug.LogError("MainMenuNotificationManager::GetComponentByName : " + componentName + " has not been found in " + notifObject + ".");
        return null;
    }
}
