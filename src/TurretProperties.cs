/*
 * The turret's upgrade state for one run. Pickups change it, bullets and bricks read it, and
 * Turret.Init(true) restores these defaults.
 */
using System;

[Serializable]
public class TurretProperties
{
    public bool IsTripleShot;

    public bool IsPowerUp;

    public int Damage = 1;

    #region Bullets

    public float BulletSpeed = 1f;

    public float BulletDelay = 0.15f;

    #endregion

    #region Multipliers

    public float SpeedMultiplier = 1f;
    public int DamageMultiplier = 1;

    #endregion
}
