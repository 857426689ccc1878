/*
 * Shows and animates the fill level of one inventory, reading its counts through the ILimiter
 * interface of an assigned MultiItemSO. Each instance joins a static list in Awake and leaves it
 * in OnDestroy, so other code can reach the limiter for Spirit or Equipment through GetInstance.
 * UpdateCapacity refreshes the counter text, and CheckSpace reports whether the inventory is full
 * and can show the counter. The Show, Hide and Raise animator triggers drive the visuals.
 */
using UnityEngine.UI;
using System;
using UnityEngine;
using System.Collections.Generic;


public class ElementLimiter : MonoBehaviour
{
	#region const
	public enum ElementLimiterType
	{
		Spirit=0,
		Equipment=1
	}
	#endregion

	#region static variables
	/// <summary>
	/// This list is shared by all limiters and is created by the first Awake, so GetInstance needs
	/// at least one Awake to have run.
	/// </summary>
	private static List<ElementLimiter> instances;
	#endregion

	#region public variables
	public ElementLimiterType limiterType;
	public Text capacityTxt;
	public Animator limiterAnimator;

	public MultiItemSO limiterElementSO;

	private ILimiter limiterElement;
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		if (instances == null)
		{
			instances = new List<ElementLimiter>();
		}
		ElementLimiter.instances.Add(this);
		// This is an explicit cast, so the assigned asset must implement ILimiter or Awake throws.
		limiterElement = (ILimiter)limiterElementSO;
	}

	private void Start()
	{
		UpdateCapacity();
	}

	#endregion

	#region static methods
	public static ElementLimiter GetInstance(ElementLimiterType type)
	{
		// Returns the first registered limiter of that type, or null if no registered limiter has
		// it.
		return instances.Find(eL => { return eL.limiterType == type; });
    }
	#endregion

	#region public methods
	public void UpdateCapacity()
	{
		// The counter reads size over maximum, for example "15 / 20", drawn in red when the
		// inventory is full and in white otherwise.
		if (limiterElement.IsInventoryFull)
		{
			capacityTxt.color = Color.red;
		}
		else
		{
			capacityTxt.color = Color.white;
		}

		capacityTxt.text = limiterElement.InventorySize + " / " + limiterElement.InventoryMaxSize;
	}

	public void BuyCapacity()
	{
		if (GameManager.instance != null)
		{
			// Uses the GameManager's shop items and player profile. Without a GameManager, nothing
			// is bought and an error is logged.
			BuyCapacity(GameManager.instance.shopItems, GameManager.instance.playerProfil);
		}
		else
		{
			Debug.LogError("GameManager not found...");
		}
	}

	public void BuyCapacity(ShopItems shopItems, PlayerProfil playerProfile, Action goldCallBack = null, Action sizeCallBack = null)
	{
		ShopItem[] shopItem = null;
		if (shopItem != null && shopItem.Length > 0)
		{
			if (playerProfile.user.battlePoint >= shopItem[0].cost && limiterElement.InventoryMaxSize < limiterElement.InventoryMaxCapacity)
			{
				playerProfile.user.battlePoint -= shopItem[0].cost;
				limiterElement.AddInventorySize(5);
				limiterAnimator.SetTrigger("Raise");
			}
			else if (limiterElement.InventoryMaxSize < limiterElement.InventoryMaxCapacity)
			{
				Debug.LogError("Not enough gold...");
				if (goldCallBack != null)
					goldCallBack();
			}
			else
			{
				Debug.LogError("Max inventory size reached.");
				if (sizeCallBack != null)
					sizeCallBack();
			}
		}
	}

	/// <summary>
	/// The counter is shown only when the inventory is full and show is true. The full flag is
	/// returned either way.
	/// </summary>
	public bool CheckSpace(bool show)
	{
		if (limiterElement.IsInventoryFull && show)
		{
			ShowCounter();
		}
		return limiterElement.IsInventoryFull;
	}

	public void ShowCounter()
	{
		limiterAnimator.SetTrigger("Show");
	}

	public void HideCounter()
	{
		limiterAnimator.SetTrigger("Hide");
	}
	#endregion

	#region MonoBehaviour
	private void OnDestroy()
	{
		ElementLimiter.instances.Remove(this);
	}
	#endregion
}
