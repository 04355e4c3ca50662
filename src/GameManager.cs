/*
 * Keeps the per-level game state (cash, lockpicks, kill count, purchases) in one scene-wide
 * instance, and mirrors each change to the HUD text and to PlayerPrefs. UseItem is the purchase
 * path: it reads the item currently in range, charges cash through RemoveCash, and grants health,
 * lockpicks or weapons on the player's PlayerScript. LevelComplete and LevelFailed are delayed
 * coroutines that freeze the player and then hand off to UIController. The remaining methods are
 * thin relays from UI buttons and scene events to the player, the active conversation trigger, the
 * current car's Rigidbody and the fade image.
 */
using Invector;
using Invector.CharacterController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Static handle assigned in Awake; if several GameManagers exist, the one whose Awake runs
    /// last is the one stored here.
    /// </summary>
    public static GameManager GM = null;
    public GameObject minimapCam;
    public GameObject player, player_Cam, car_Cam, currentCar;
    public GameObject[] carControllers;  

    /// <summary>
    /// Conversation area that the dialog buttons act on; ConversationComplete and
    /// ConversationUpdate forward to it, so it must be set before those buttons are pressed.
    /// </summary>
    public TriggerActionScript_Old currentAreaOfBreak;
    public UIController uicontroller;
    /// <summary>
    /// Only element 0 is used here, as the sound AddCash plays on each accepted gain.
    /// </summary>
    public AudioSource[] audioManager;

    [Header("==================== Inventory / Level Data ====================")]
    [Tooltip("Current Interactable Item in your Range")]
    public vHealthItem currentItem;
    /// <summary>
    /// Kill progress, shown as "defeated / total"; the objective fires only when the two are
    /// exactly equal.
    /// </summary>
    public int enemiesDefeated, levelEnemies;
    public float cashRequired, cashEarned;
    public int HealthConsumed, healthRequired;
    public int lockpickCount, lockPickRequired;
    [Tooltip("Level will complete if all enemies are killed")]
    public bool allKilledComplete;
    public GameObject directional_Light;
    private int graphicsQuality;
    /// <summary>
    /// Static, so it keeps its value across scene loads; when true, both level-end coroutines
    /// return without acting.
    /// </summary>
    public static bool levelFinished;

    [Tooltip("If allow then level will not failed if gun is fired on streets")]
    public bool allowPublic_Firing = true;


    private void Awake()
    {
        //singleton
        GM = GetComponent<GameManager>();
    }

    private PlayerScript playerScript;

    // Use this for initialization
    void Start()
    {
        // Forces a 1024x576 fullscreen resolution each time a level starts.
        Screen.SetResolution(1024, 576, true);

        graphicsQuality = PlayerPrefs.GetInt("Graphics", 1);

        // Uses the saved balance, or 500 on a first run; the HUD shows it with a trailing "$".
        cashEarned = PlayerPrefs.GetFloat("CashEarned", 500);
        uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";
        // No default is given, so a first run starts with 0 lockpicks.
        lockpickCount = PlayerPrefs.GetInt("lockpickCount");
        uicontroller.lockPick_Count_UI.GetComponent<Text>().text = lockpickCount.ToString();

        // Cached for the UI-button relays below; UseItem looks PlayerScript up again on every call
        // instead.
        playerScript = player.GetComponent<PlayerScript>();

    }
    /// <summary>
    /// Waits 5 s of real time, flashes the ambient light white/grey twice in 0.1 s steps, then
    /// restarts itself by name, so it loops until StopCoroutine("Thunder") is called. Because the
    /// waits use real time, the loop keeps running while Time.timeScale is 0.
    /// </summary>
    IEnumerator Thunder()
    {
        yield return new WaitForSecondsRealtime(5);

        RenderSettings.ambientLight = Color.white;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.grey;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.white;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.grey;
        StartCoroutine("Thunder");
    }
    /// <summary>
    /// The guard checks the balance before adding, so the last accepted gain can overshoot: 980 +
    /// 50 gives 1030, and every later AddCash is then ignored until the balance drops to 999 or
    /// below. Each accepted gain plays the sound, updates the HUD, saves to PlayerPrefs and
    /// rechecks objectives.
    /// </summary>
    public void AddCash(float amount)
    {
        if (cashEarned <= 999)
        {
            audioManager[0].Play();
            cashEarned += amount;
            uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";
            PlayerPrefs.SetFloat("CashEarned", cashEarned);
            CheckObjectives();
        }
    }
    /// <summary>
    /// Only checks that the balance is positive, not that it covers the amount, so 30 - 50 leaves
    /// -20; after that nothing more is removed until cash rises above 0 again.
    /// </summary>
    public void RemoveCash(float amount)
    {
        if (cashEarned > 0)
        {
            cashEarned -= amount;
            uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";
            PlayerPrefs.SetFloat("CashEarned", cashEarned);
        }
    }

    /// <summary>
    /// Same check-before-add rule as AddCash: 98 + 5 gives 103, and further additions are then
    /// ignored.
    /// </summary>
    public void AddLockPick(int amount)
    {
        if (lockpickCount < 100)
        {
            lockpickCount += amount;
            PlayerPrefs.SetInt("lockpickCount", lockpickCount);
            uicontroller.lockPick_Count_UI.GetComponent<Text>().text = lockpickCount.ToString();
        }
    }
    /// <summary>
    /// As with RemoveCash, the count drops below zero when the amount exceeds it, e.g. 1 - 3 gives
    /// -2.
    /// </summary>
    public void RemoveLockPick(int amount)
    {
        if (lockpickCount > 0)
        {
            lockpickCount -= amount;
            PlayerPrefs.SetInt("lockpickCount", lockpickCount);
            uicontroller.lockPick_Count_UI.GetComponent<Text>().text = lockpickCount.ToString();
        }
    }

    public void EnemyKilled()
    {
        enemiesDefeated++;
        uicontroller.people_text_UI.GetComponent<Text>().text = enemiesDefeated + " / " + levelEnemies;
        CheckObjectives();
    }
    /// <summary>
    /// Only the kill objective is checked; with allKilledComplete off, this never completes the
    /// level. The coroutine is started by name with a 2 s delay, and each call made while the
    /// counts are equal starts another one.
    /// </summary>
    public void CheckObjectives()
    {
        if (allKilledComplete && enemiesDefeated == levelEnemies)
            StartCoroutine("LevelComplete", 2);
    }

    /// <summary>
    /// Dispatches on the item type. In the health case this happens only when health is actually
    /// bought; in every other case it happens on each use. The step disables the item's collider,
    /// hides its buy button and text, and has the item run its own ActivateItemUse one second
    /// later.
    /// </summary>
    public void UseItem()
    {
        if (currentItem)
        {
            if (currentItem.Item_Type == vHealthItem.ItemType.Health)
            {
                vCharacter character = player.GetComponent<vCharacter>();

                // Health is bought only while the player is below max, so nothing is charged at
                // full health; the item's value is added without clamping to maxHealth.
                if (character.currentHealth < character.maxHealth)
                {
                    HealthConsumed++;
                    character.currentHealth += currentItem.value;

                    currentItem.hud.GetComponent<vHUDController>().GetHealth(character.currentHealth);
                    RemoveCash(currentItem.item_cost);
                    currentItem.GetComponent<AudioSource>().Play();
                    currentItem.GetComponent<Collider>().enabled = false;
                    currentItem.buyButton.SetActive(false);
                    currentItem.buyText.text = string.Empty;
                    currentItem.Invoke("ActivateItemUse", 1);

                    // HealthConsumed counts the health purchases made this level; NoOfBought fires
                    // when the count equals the item's noOfBought, e.g. on the third purchase when
                    // noOfBought is 3.
                    if (HealthConsumed == currentItem.noOfBought)
                        currentItem.NoOfBought.Invoke();

                    currentItem.ThisBought.Invoke();
                }
            }

            else if (currentItem.Item_Type == vHealthItem.ItemType.LockPick)
            {
                // Lockpicks go through AddLockPick, so its cap rule applies, but the cost is
                // charged whether or not they were added.
                AddLockPick((int)currentItem.value);
                RemoveCash(currentItem.item_cost);
                currentItem.GetComponent<AudioSource>().Play();
                currentItem.GetComponent<Collider>().enabled = false;
                currentItem.buyButton.SetActive(false);
                currentItem.buyText.text = string.Empty;
                currentItem.Invoke("ActivateItemUse", 1);

                currentItem.ThisBought.Invoke();
            }

            else if (currentItem.Item_Type == vHealthItem.ItemType.MeleeWeapon)
            {
                currentItem.GetComponent<AudioSource>().Play();
                currentItem.GetComponent<Collider>().enabled = false;
                currentItem.buyButton.SetActive(false);
                currentItem.buyText.text = string.Empty;
                currentItem.Invoke("ActivateItemUse", 1);

                // Only items whose GameObject name contains "melee" unlock a weapon and charge
                // cash. buyid indexes PlayerScript.MeleeWeaponMeshes, and the unlock is saved as 1
                // under the weapon's name.
                if (currentItem.name.Contains("melee"))
                {
                    player.GetComponent<PlayerScript>().MeleeWeaponMeshes[currentItem.buyid].isAvailable = true;
                    PlayerPrefs.SetInt(player.GetComponent<PlayerScript>().MeleeWeaponMeshes[currentItem.buyid].name, 1);
                    RemoveCash(currentItem.item_cost);
                }
            }
            else if (currentItem.Item_Type == vHealthItem.ItemType.ThrowWeapon)
            {
                currentItem.GetComponent<AudioSource>().Play();
                currentItem.GetComponent<Collider>().enabled = false;
                currentItem.buyButton.SetActive(false);
                currentItem.buyText.text = string.Empty;
                currentItem.Invoke("ActivateItemUse", 1);

                if (currentItem.name.Contains("throwable"))
                {
                    // The first purchase charges full cost and unlocks the weapon; later purchases
                    // only refill roundLeft to maxRounds at half price, e.g. a cost of 100 charges
                    // 50. Neither case is saved to PlayerPrefs here.
                    if (!player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].isAvailable)
                    {
                        RemoveCash(currentItem.item_cost); //This is only required  once, as UI will remain.
                        player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].isAvailable = true;
                        player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].maxRounds;
                    }
                    else
                    {
                        RemoveCash(currentItem.item_cost / 2);
                        player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].maxRounds;
                    }
                }
            }
            else if (currentItem.Item_Type == vHealthItem.ItemType.RangedWeapon)
            {
                currentItem.GetComponent<AudioSource>().Play();
                currentItem.GetComponent<Collider>().enabled = false;
                currentItem.buyButton.SetActive(false);
                currentItem.buyText.text = string.Empty;
                currentItem.Invoke("ActivateItemUse", 1);

                // Same first-buy/refill pricing as throwables, but the unlock and the refilled
                // round count are both saved, under "<name>" and "<name> roundLeft".
                if (currentItem.name.Contains("ranged"))
                {
                    if (!player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].isAvailable)
                    {
                        RemoveCash(currentItem.item_cost); //This is only required once, as UI will remain.
                        player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].isAvailable = true;
                        PlayerPrefs.SetInt(player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].name, 1);
                        player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds;
                        PlayerPrefs.SetInt(player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].name + " roundLeft", player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds);
                    }
                    else
                    {
                        RemoveCash(currentItem.item_cost / 2);
                        player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds;
                        PlayerPrefs.SetInt(player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].name + " roundLeft", player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds);
                    }
                    currentItem.ThisBought.Invoke();
                    // The ammo HUD shows maxRounds, which is the value roundLeft was just set to
                    // in either branch.
                    uicontroller.gunAmmo_Count_UI.text = player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds.ToString();

                }

            }
        }

    }


    /// <summary>
    /// The delay uses scaled time. The player is then stopped through the motor's own timeScale
    /// rather than Time.timeScale, so global time keeps running.
    /// </summary>
    public IEnumerator LevelComplete(int delay)
    {
        yield return new WaitForSeconds(delay);
        if (levelFinished) yield break;
        player.GetComponent<vThirdPersonMotor>().timeScale = 0;
        minimapCam.SetActive(false);
        uicontroller.LevelComplete();
        //UI crap for complete
    }

    public IEnumerator LevelFailed(int delay)
    {
        yield return new WaitForSeconds(delay);
        if (levelFinished) yield break;
        // If the player object no longer exists, the whole game is frozen through Time.timeScale
        // instead.
        if (player)
            player.GetComponent<vThirdPersonMotor>().timeScale = 0;
        else Time.timeScale = 0;
        //UI crap for failed
        uicontroller.LevelFailed();


    }

    /// <summary>
    /// Void wrappers for inspector-bound events; because the coroutines are started by name,
    /// StopCoroutine with the same name can cancel them.
    /// </summary>
    public void LevelComplete_Direct(int delay)
    {
        StartCoroutine("LevelComplete", delay);
    }
    public void LevelFailed_Direct(int delay)
    {
        StartCoroutine("LevelFailed", delay);
    }

    public void PauseGame(int val)
    {
        player.GetComponent<vTopDownController>().PauseGame(val);
    }

    public void ConversationComplete()
    {
        currentAreaOfBreak.ConversationCompleted_OK();
    }
    public void ConversationUpdate()
    {
        currentAreaOfBreak.UpdatePointText();
    }

    public void LockUnlockPlayerMovement(bool val)
    {
        player.GetComponent<vThirdPersonMotor>().LockMovement = val;
    }

    //For UI Buttons in UIController
    public void ActionButton()
    {
        playerScript.DynamicActionButton();
    }
    public void SwitchMeleeWeapon()
    {
        playerScript.NextMeleeWeapon();
    }
    public void SwitchRangedWeapon()
    {
        playerScript.NextRangedWeapon();
    }
    public void SwitchThrowableWeapon()
    {
        playerScript.NextThrowableWeapon();
    }
    public void SpecialAttack()
    {
        playerScript.SpecialAttack();
    }
    public void WalkRun()
    {
        player.GetComponent<vTopDownController>().WalkRun();
    }
    public void Firing()
    {
        playerScript.Firing();
    }
    public void StopFiring()
    {
        playerScript.StopFiring();
    }
    public void MeleeAttack()
    {
        playerScript.MeleeAttack_Start();
    }
    public void Throw()
    {
        playerScript.ThrowWeaponAttack_Start();
    }

    // Hit Cam  Implementation
    public GameObject hitCamPrefab;
    public GameObject  CurrentPicked;

    /// <summary>
    /// Spawns a new hit camera at the target's position and rotation on every call, and lets HitCam
    /// follow the target; no reference to it is kept here.
    /// </summary>
    public void CreateHitCam(Transform target)
    {
         GameObject hitCam = Instantiate(hitCamPrefab, target.position, target.rotation);
        hitCam.GetComponent<HitCam>().UpdatePosition(target);
    }



    //For Broks Mission
    public void LockMovement(bool Condition)
    {
        player.GetComponent<vThirdPersonMotor>().LockMovement = Condition;
    }

    public bool playerInClub;
    public GameObject[] ClubNpc;

    /// <summary>
    /// Handle of the running drag ramp, so that decreaseDrag can stop it.
    /// </summary>
    private Coroutine dragRamp;

    public void stopCar()
    {
        dragRamp = StartCoroutine(increaseDrag());
    }

    /// <summary>
    /// Adds 1 to the drag of the Rigidbody on currentCar's parent every 0.25 s, 20 times, so drag
    /// rises by 20 over about 5 s. The Rigidbody is read once, so changing currentCar mid-ramp
    /// keeps slowing the first car.
    /// </summary>
    IEnumerator increaseDrag()
    {
        if (currentCar != null)
        {
            Rigidbody _rigid = currentCar.transform.parent.GetComponent<Rigidbody>();

            for (int i = 0; i < 20; i++)
            {
                _rigid.drag += 1;
                yield return new WaitForSeconds(.25f);
            }

        }
    }

    /// <summary>
    /// The ramp is stopped first; otherwise it would keep adding drag after the reset. Drag is set
    /// to 0 rather than restored to its value before the ramp.
    /// </summary>
    public void decreaseDrag()
    {
        if (dragRamp != null) StopCoroutine(dragRamp);
        if (currentCar != null)
            currentCar.transform.parent.GetComponent<Rigidbody>().drag =0 ;
    }

    /// <summary>
    /// Alpha is set on the canvas renderer, then cross-faded from 0 to 1 over 2 s of scaled time
    /// (ignoreTimeScale is false), so the fade stalls while Time.timeScale is 0.
    /// </summary>
    public void FadeToBlack()
    {
        Image FadeImage = uicontroller.FadeImage;

        FadeImage.color = Color.black;

        FadeImage.canvasRenderer.SetAlpha(0.0f);
        FadeImage.CrossFadeAlpha(1.0f, 2, false);
    }

    /// <summary>
    /// Reverse of FadeToBlack: alpha goes from 1 to 0 over 2 s of scaled time.
    /// </summary>
    public void FadeFromBlack()
    {

        Image FadeImage = uicontroller.FadeImage;
        FadeImage.color = Color.black;

        FadeImage.canvasRenderer.SetAlpha(1.0f);
        FadeImage.CrossFadeAlpha(0.0f, 2, false);
    }

    public void playerEnterClub()
    {
        playerInClub = true;
    }

    /// <summary>
    /// Sets off the club crowd once per club entry: each NPC's RunCirclesNavMesh is enabled and the
    /// flag is cleared, so later shots do nothing until playerEnterClub runs again.
    /// </summary>
    public void firstFire()
    {
        if (playerInClub)
        {
            for (int i = 0; i < ClubNpc.Length; i++)
            {
                ClubNpc[i].GetComponent<RunCirclesNavMesh>().enabled = true;
            }
            playerInClub = false;
        }
    }
}
