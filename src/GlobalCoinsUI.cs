/*
 * Plays a scene-wide coin reward animation and credits CoinManager only when that animation
 * reaches its end. AddCoins spawns one CoinsUI labelled with the amount, plus an optional second
 * one for sale coins. Each goes through SpawnBonusCoins, which places the copy and hands it to
 * StartTweening. That coroutine fades the label in, moves it to finalPosition, fades it out, adds
 * the coins and destroys the label.
 */
using UnityEngine;
using System.Collections;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalCoinsUI : WelrinorSingletonScene<GlobalCoinsUI> {

    [SerializeField]
    private CoinsUI coinsUIPrefab;
    [SerializeField]
    private Transform finalPosition;

    public Transform defaultPosition;

    private float alphaCoinsTime = 0.5f;

    public void AddCoinsDefault(int value, int saleCoins = 0, float animationStartDelay = 0.0f)
    {
        AddCoins(defaultPosition.position, value, saleCoins, animationStartDelay);
    }

    public void AddCoins(Vector3 spawnPosition, int value, int saleCoins = 0, float animationStartDelay = 0.0f, float animationTime = 2.0f, float spawnDelay = 0.0f, float saleAddSpawnDelay = 1.25f)
    {
        // Zero or negative amounts are logged and produce neither an animation nor coins.
        if (value <= 0)
        {
            WelrinorLog.Error(gameObject.name + " : asking me to add zero coins at: " + StackTraceUtility.ExtractStackTrace());
            return;
        }
        StartCoroutine(SpawnBonusCoins(spawnPosition, value, spawnDelay, animationStartDelay, animationTime));
        if (saleCoins > 0)
        {
            // The sale label appears half a unit below the main one and, by default, 1.25 seconds
            // later.
            Vector3 position = spawnPosition + 0.5f * Vector3.down;
            StartCoroutine(SpawnBonusCoins(position, saleCoins, spawnDelay + saleAddSpawnDelay, animationStartDelay, animationTime));
        }
    }

    private IEnumerator SpawnBonusCoins(Vector3 spawnPosition, int value, float spawnDelay = 0.0f, float animationStartDelay = 0.0f, float animationTime = 2.0f)
    {
        if (spawnDelay > 0)
        {
            yield return new WaitForSeconds(spawnDelay);
        }

        // Spawn an instance of reward UI parented properly
        if (coinsUIPrefab != null)
        {
            CoinsUI spawnedcoinsUI = Instantiate(coinsUIPrefab) as CoinsUI;
            spawnedcoinsUI.transform.SetParent(transform, false);
            spawnedcoinsUI.transform.position = spawnPosition;
            spawnedcoinsUI.transform.rotation = Quaternion.Euler(Vector3.zero);
            spawnedcoinsUI.Set(value);

            // Re-parent to slot so it can animate to final position
            spawnedcoinsUI.transform.SetParent(finalPosition.parent);

            
            // CanvasGroup is used to fade text in and out in the animation because TextMeshPro is having trouble with color on its isntances within prefabs
            StartCoroutine(StartTweening(spawnedcoinsUI.GetComponent<CanvasGroup>(), value, animationStartDelay, animationTime));
        }
    }

    /// <summary>
    /// The prefab must carry a CanvasGroup, because alpha is set on it directly.
    /// </summary>
    private IEnumerator StartTweening(CanvasGroup canvasGroup, int value, float startAnimationDelay, float animationTime){
        // Show
        canvasGroup.alpha = 0;
        if (WelrinorSetting.Instance.userSetting.animationOn) {
            LeanTween.value(canvasGroup.gameObject, delegate(float v){ canvasGroup.alpha = v; }, 0.0f, 1.0f, alphaCoinsTime);
        } else {
            canvasGroup.alpha = 1.0f;
        }

        // With animationTime 2, the rest of the timeline is: wait 1 s during the move, fade out
        // over 1 s, wait 0.6 s, credit the coins, wait 0.2 s, then destroy.
        yield return new WaitForSeconds(Mathf.Max(startAnimationDelay, alphaCoinsTime));
        
        // Move
        if (WelrinorSetting.Instance.userSetting.animationOn) {
            LeanTween.move(canvasGroup.gameObject, finalPosition.position, animationTime).setEase(LeanTweenType.easeOutExpo);
            yield return new WaitForSeconds(0.5f * animationTime);
        } else {
            yield return new WaitForSeconds(0.5f * animationTime);
            canvasGroup.gameObject.transform.position = finalPosition.position;
        }

        // Hide at target destination
        if (WelrinorSetting.Instance.userSetting.animationOn) {
            LeanTween.value(canvasGroup.gameObject, delegate(float v){ canvasGroup.alpha = v; }, 1.0f, 0.0f, Mathf.Max(0.5f * animationTime, alphaCoinsTime));
        }
        yield return new WaitForSeconds(0.3f * animationTime);

        // Each label credits its own value, so the base and sale amounts arrive separately.
        CoinManager.Instance.Add(value);

        yield return new WaitForSeconds(0.1f * animationTime);        
        Destroy(canvasGroup.gameObject);
    }
}
