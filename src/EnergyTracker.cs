using System;
using UnityEngine;

/// <summary>
/// Energy is stored on the player's profile, not here; this class keeps the recovery settings and
/// the timer state.
/// </summary>
[Serializable]
public class EnergyTracker : BaseC
{
	[UnityEngine.SerializeField]
	private float _recoverEnergyTime;
	[UnityEngine.SerializeField]
	private int _recoverEnergyPoints;
	[UnityEngine.SerializeField]
	private int _maxEnergy;

	private float _recoverPassedTime;

	public event Action energyChanged;
	private Action<bool> _lastSpendCallBack;

	public int Energy {
		get {
			return _Energy;
		}
	}

	private int _Energy
	{
		get { return GameManager.instance.playerProfil.user.energy; }
		// Every write is clamped to _maxEnergy; it sets no lower bound, so a negative value is
		// stored as is.
		set {
			GameManager.instance.playerProfil.user.energy = value > _maxEnergy ? _maxEnergy : value;
		}
	}
	public int MaxEnergy {
		get {
			return _maxEnergy;
		}
	}
	public bool isMaxEnergy
	{
		get{
			// A profile energy above the max is corrected as a side effect of reading this flag.
			if(_Energy > _maxEnergy)
			{
				_Energy = _maxEnergy;
			}
			return _Energy >= _maxEnergy;
		}
	}
	public float RecoverTime {
		get {
			return _recoverEnergyTime;
		}
	}

	/// <summary>
	/// Takes the current tick and subscribes once; UpdateTimer unsubscribes itself after the first
	/// profile update.
	/// </summary>
	public void Recover()
	{
		_recoverPassedTime = GameManager.instance.playerProfil.user.timeBeforeNextTick;
		GameManager.instance.playerProfil.OnUpdate += UpdateTimer;
	}

	private void UpdateTimer()
	{
		// Elapsed time is the full recovery period minus the time left: period 300 with 120 left
		// gives 180.
		_recoverPassedTime = _recoverEnergyTime - GameManager.instance.playerProfil.user.timeBeforeNextTick;
		if(energyChanged != null)
			energyChanged();
		GameManager.instance.playerProfil.OnUpdate -= UpdateTimer;
	}

	/// <summary>
	/// Returns -1 when full, or the pending elapsed time once only (then it is reset to -1);
	/// otherwise 0.
	/// </summary>
	public float GetRecoverPassedTime()
	{
		float result = 0f;
		if(isMaxEnergy)
		{
			result = -1;
		}
		else if(_recoverPassedTime > 0)
		{
			result = _recoverPassedTime;
			_recoverPassedTime = -1;
		}

		return result;
	}

	/// <summary>
	/// Once curTime reaches the recovery period and energy is not full, grants one recovery step
	/// and restarts curTime at 0. At full energy it sets curTime to -1.
	/// </summary>
	public void UpdateTimePassed(ref float curTime)
	{
		if(curTime >= _recoverEnergyTime && !isMaxEnergy)
		{
			AddEnergy(_recoverEnergyPoints);
			curTime = 0;
		}
		else if(isMaxEnergy)
		{
			curTime = -1;
		}
	}

	/// <summary>
	/// Add energy points to user and commit changes to server.
	/// </summary>
	/// <param name="energy">Energy amount.</param>
	public void AddEnergy(int energy, Action<object, Exception, object> callBack = null)
	{
		_Energy += energy;
		if(_Energy > _maxEnergy)
			_Energy = _maxEnergy;
		// Commits only the Energy tag.
		GameManager.instance.playerProfil.Commit(new object[]{new UpdateTag[]{UpdateTag.Energy}}, callBack, false, false);
	}

	/// <summary>
	/// Spend energy points and commit changes to server.
	/// </summary>
	/// <param name="energy">Energy amount.</param>
	public void SpendEnergy(int energy, Action<bool> callBack)
	{
		// Only the latest callback is kept; overlapping spends all report to the last caller.
		_lastSpendCallBack = callBack;
		// Refreshes the profile first so the check uses the server's energy; if that refresh
		// fails, nothing is committed and the callback reports failure.
		GameManager.instance.playerProfil.UpdateSO(null, (obj, ex, userstate)=>{
			if(ex == null)
			{
				// When energy is too low nothing is deducted or committed, and the callback
				// reports failure.
				if(_Energy >= energy)
				{
					// Spending from full energy starts the recovery timer at a full period.
					if(_Energy == MaxEnergy)
					{
						_recoverPassedTime = _recoverEnergyTime;
					}
					_Energy -= energy;
				}
				else
				{
					callBack(false);
					return;
				}
				GameManager.instance.playerProfil.Commit(
					new object[]{new UpdateTag[]{UpdateTag.Energy}},
					CheckEnergySaved);
			}
			else
			{
				callBack(false);
			}
		}, null);
	}

	private void CheckEnergySaved(object obj, Exception ex, object userState)
	{
		if(_lastSpendCallBack != null)
			_lastSpendCallBack(ex == null);
	}

	/// <summary>
	/// Removes the handler in case Recover subscribed it and no update has run since.
	/// </summary>
	void OnDestroy()
	{
		GameManager.instance.playerProfil.OnUpdate -= UpdateTimer;
	}
}
