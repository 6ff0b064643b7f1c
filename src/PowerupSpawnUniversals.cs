/*
 * Powerup that, on Awake, turns a configured number of random normal-colour balls into Universal
 * balls with an effect, then destroys itself.
 */
using UnityEngine;

public class PowerupSpawnUniversals : PowerupBase
{
    public SelfDestroyer m_powerupFXPrefab;

    public override string GetLocalizedDescription()
    {
        string text = base.GetLocalizedDescription();
        // Fills placeholder 0 of the description with the configured spawn amount.
        return LocalizationSystem.m_Singleton.AddParamToText(text,
            0, GameConfigManager.Singleton.ConfigData.powerupSpawnUniversalsAmount.ToString());
    }

    public override void Awake()
    {
        base.Awake();

        int spawned = GameConfigManager.Singleton.ConfigData.powerupSpawnUniversalsAmount;
        // Caps the random picks at 1000 so the loop ends even when too few normal balls exist, in
        // which case fewer balls than configured are converted.
        int maxRetries = 1000;

        while(maxRetries > 0 && spawned > 0)
        {
            // The integer Random.Range excludes its maximum, so column and row run from 0 to 6.
            int myCol = Random.Range(0, 7);
            int myRow = Random.Range(0, 7);

            if (GameBoard.Singleton.OrderedBalls[myCol, myRow] != null)
            {
                if(GameBall.IsNormalColorBall(GameBoard.Singleton.OrderedBalls[myCol, myRow])){
                    GameBoard.Singleton.OrderedBalls[myCol, myRow].DestroySelf();

                    GameBall newBall = GameBoard.Singleton.CreateBall(myCol, myRow,
                        GameBall.Tpe.Universal, GameConfigManager.Singleton.ConfigData.powerupSpawnUniversalsCombo);
                    Instantiate(m_powerupFXPrefab, newBall.transform.position - (Vector3.forward), Quaternion.identity);
                    spawned--;
                }
            }

            maxRetries--;
        }

        Destroy(gameObject); //that is needed to set board to proper state
    }
}
