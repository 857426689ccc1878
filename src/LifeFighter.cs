using UnityEngine;

/// <summary>
/// Tracks one fighter's life, from its spirit's health, and shows every change on the fighter's
/// life bar when it has one. A Handicapable: damageComeback is swapped while a DamageComeback
/// handicap is raised.
/// </summary>
public class LifeFighter : Handicapable
{
    protected Fighter _player;

    public event AnimationEventHandler fighterKilled;

    public IHandicap damageComeback = new DamageComebackNormal();

    private int _lifeMax;
    private float _currentLifePoints;

    /// <summary>
    /// finalHurtPercent (the life percent under which the spirit looks hurt) is for the spirit's
    /// animations, which are not played here. A fighter's life is no scene object, so it starts
    /// listening to the handicaps here.
    /// </summary>
    public LifeFighter(Fighter playerM, float finalHurtPercent)
    {
        _player = playerM;
        _lifeMax = GameManager.instance.statsManager.GetHealth(_player.Player);
        _currentLifePoints = _lifeMax;
        Awake();
    }

    public int LifeMax
    {
        get { return _lifeMax; }
    }

    public float pCurrentLifePoints
    {
        get { return _currentLifePoints; }
    }

    /// <summary>
    /// 0 to 100.
    /// </summary>
    public float CurrentPercentLifePoints
    {
        get { return _lifeMax > 0 ? _currentLifePoints * 100f / _lifeMax : 0f; }
    }

    public void SubscribeFighterKilled(AnimationEventHandler method)
    {
        fighterKilled += method;
    }

    public void SetLifebarPoints()
    {
        if (_player.barAnimator)
        {
            _player.barAnimator.InitMaxLife(_lifeMax, _currentLifePoints);
        }
    }

    /// <summary>
    /// A new round redraws the bar with the life kept from the last one.
    /// </summary>
    public void InitLifeRound()
    {
        SetLifebarPoints();
    }

    /// <summary>
    /// Adds value life points, or value percent of the max life when isPercent, up to the max.
    /// </summary>
    public void AddCurrentLife(float value, bool isPercent, bool animated)
    {
        float life = isPercent ? value * _lifeMax / 100f : value;
        life = Mathf.Min(life, _lifeMax - _currentLifePoints);
        _currentLifePoints += life;
        if (_player.barAnimator)
        {
            if (animated)
            {
                _player.barAnimator.SetHealPoint(life);
            }
            else
            {
                _player.barAnimator.InitMaxLife(_lifeMax, _currentLifePoints);
            }
        }
    }

    /// <summary>
    /// Takes value life points (its absolute value, as the bar shows it), down to 0; the damage
    /// comeback sees it first. Reaching 0 kills the fighter, once, while the fight is on (in the
    /// boss event, the player is offered to continue instead).
    /// </summary>
    public void MakeDamages(float value, ComboManager.PointState type, bool isHurt)
    {
        value = (float)damageComeback.Execute(new object[] { (int)_player.Player, value, (int)type, isHurt }, this)[1];
        bool wasAlive = _currentLifePoints > 0;
        _currentLifePoints = Mathf.Max(0f, _currentLifePoints - Mathf.Abs(value));
        if (_player.barAnimator)
        {
            _player.barAnimator.SetDamagePoint(value);
        }
        if (wasAlive && _currentLifePoints <= 0 && !FightSystem.instance.IsFightEnded)
        {
            // In the boss event the player's K.O. first offers to continue (its refusal ends the
            // fight).
            if (GameMode.FightMode == GameMode.Mode.BossEvent && _player.Player == Player.Player1)
            {
                FightSystemUI.instance.TryContinue();
            }
            else if (fighterKilled != null)
            {
                fighterKilled(null);
            }
        }
    }
}
