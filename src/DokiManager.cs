/*
 * Holds a fighter's doki points between 0 and a stat-driven maximum and mirrors each change on the
 * fighter's bar animator. Writes go through the CurrentDokiPoints setter, which clamps, logs for
 * Player1 and animates the gain or loss; regeneration, jinrai costs, direct sets and max changes
 * are all expressed as such writes. Launching a jinrai also raises jinraiLaunched.
 */
using UnityEngine;

public class DokiManager
{
    protected Fighter _player;

	protected int _dokiMax;
    protected int _dokiRegen;
    int _currentDokiPoints;

    /// <summary>
    /// Raised with the jinrai's typeId only after its cost has been taken.
    /// </summary>
    public event System.Action<int> jinraiLaunched;

    public DokiManager (Fighter playerM, int dokiPercentStartPoints)
    {
        _player = playerM;
        _dokiMax = GameManager.instance.statsManager.GetFinalDokiLevel(_player.Player);

        if (_player.barAnimator)
        {
            _player.barAnimator.InitMaxDoki (_dokiMax, true);
        }

        // Starting from full makes the next write animate down from a full bar. Example: max 100
        // and 60 percent give RoundToInt(60 * 100 / 100) = 60, so the bar shows a loss of 40.
        _currentDokiPoints = _dokiMax;
        CurrentDokiPoints = Mathf.RoundToInt ((float)dokiPercentStartPoints * _dokiMax / 100f);
    }

    protected int CurrentDokiPoints
    {
        get { return _currentDokiPoints; }

        set
        {
            // Clamped to 0 to _dokiMax before comparing, so spending more than is held floors at 0
            // and the animated difference covers only the real change.
            if (value < 0)
                value = 0;
			
			if (value > _dokiMax)
				value = _dokiMax;

            // Equal values count as a loss of 0, so SetLessDoki still runs with a difference of 0.
            bool isAddingDoki = _currentDokiPoints < value;
            int difference = Mathf.Abs(_currentDokiPoints - value);
            if(_player.Player == Player.Player1)
                Debug.Log("Doki dif : " + difference + " start " + _currentDokiPoints + " value " + value + " adding? " + isAddingDoki);
            
            _currentDokiPoints = value;
            
             if (_player.barAnimator)
             {
                 if (isAddingDoki)
                     _player.barAnimator.StartCoroutine (_player.barAnimator.SetPlusDoki (difference, true));
                 else
                     _player.barAnimator.StartCoroutine (_player.barAnimator.SetLessDoki (difference, true));
             }
        }
    }

    public int DokiPoint
    {
        get { return _currentDokiPoints; }
    }

	public int DokiMax
	{
		get { return _dokiMax; }
	}

    public float DokiPercent
    {
        get { return (float)DokiPoint / (float)DokiMax; }
    }

    public void InitDokiRound()
    {
        if (_player.barAnimator)
        {
            _player.barAnimator.InitMaxDoki (_dokiMax, true);

            // Redraws the bar at full, then animates down by the missing amount to show the doki
            // carried over.
            _player.barAnimator.StartCoroutine (_player.barAnimator.SetLessDoki (_dokiMax - _currentDokiPoints, false));
        }
    }

    public void RegenDoki (float successRate, Vector3 rectT, float modifier = 1)
    {
        // Lerp clamps successRate to 0 to 1 and the result is rounded up. Example: gen 20,
        // modifier 1 and rate 0.42 give 8.4, which becomes 9.
        int dokiRegenerated = Mathf.CeilToInt(Mathf.Lerp(0, GameManager.instance.statsManager.GetFinalDokiGen(_player.Player) * modifier, successRate));
        CurrentDokiPoints += dokiRegenerated;
    }

    public void SetCurrentDoki (int dokiPoint)
    {
        Debug.Log("Doki Setted : " + dokiPoint);
        CurrentDokiPoints = dokiPoint;
    }

    public void LaunchJinRai (UserJinRai userJinrai)
    {
        if (userJinrai != null)
        {
            JinRai jinrai = GameManager.instance.JinraisItems.GetFromId (userJinrai.jinRaiId);
            if (jinrai != null)
            {
                // Mathf.RoundToInt rounds halves to even: cost 25 with modifier 0.9 gives 22.5 and
                // removes 22.
                CurrentDokiPoints -= Mathf.RoundToInt (jinrai.dokiCost * GameManager.instance.statsManager.GetModifiedDokiCost (_player.Player, jinrai.typeId));
                Debug.Log("DokiManager::LaunchJinrai : Remove " + jinrai.dokiCost * GameManager.instance.statsManager.GetModifiedDokiCost (_player.Player, jinrai.typeId) + " doki" + 
                    "\nDoki Cost = " + jinrai.dokiCost + "\nDoki Modifier = " + GameManager.instance.statsManager.GetModifiedDokiCost(_player.Player, jinrai.typeId));
                
                if(jinraiLaunched != null)
                    jinraiLaunched(jinrai.typeId);
            }
            else
            {
                Debug.LogError ("Launch Jinrai failed (DokiManager).\n Jinrai not found ... (Userjinrai : " + userJinrai.Name + " ID : " + userJinrai.jinRaiId + ")");
            }
        }
        else
        {
            Debug.LogError ("Launch Jinrai failed (DokiManager).\n User jinrai null...");
        }
    }

    /// <summary>
    /// Change the maxDoki and update the current doki to match the new maxDoki % (CurrentDoki% = CurrentDoki/maxDoki)
    /// </summary>
    /// <param name="dokiMax">The new max doki</param>
	public void SetMaxDoki(int dokiMax)
	{
        // The percent is taken with the old max before it changes. Example: 30 of 60 is 0.5, and a
        // new max of 80 gives 40.
        float currentDokiPercent = (float)_currentDokiPoints / (float)_dokiMax;
		_dokiMax = dokiMax;
		// The bar is re-inited with the new max before the setter runs, so the change animates
		// against it.
		if (_player.barAnimator)
			_player.barAnimator.InitMaxDoki (_dokiMax, false);
		CurrentDokiPoints = Mathf.RoundToInt (currentDokiPercent * _dokiMax);
	}

    /// <summary>
    /// Goes through the clamping setter; a negative argument adds doki.
    /// </summary>
    public void UseDoki (int dokiPoints)
    {
        CurrentDokiPoints -= dokiPoints;
    }
}
