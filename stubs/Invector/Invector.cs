// Stand-in for the Invector third-person controller package: the character's health and death
// event, the motor's time scale and movement lock, the top-down controller's calls that set the
// animator parameters and states of the player's controller, the input and camera components, the
// HUD and the shop item. Only the members that the game's scripts and the host use.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Invector
{
    public class vCharacter : MonoBehaviour
    {
        public float maxHealth = 100f;
        public float currentHealth = 100f;
        public bool isDead;
        /// <summary>Fired once, when health reaches 0.</summary>
        public UnityEvent onDead = new UnityEvent();
        public vHUDController hud;

        public virtual void TakeDamage(float damage)
        {
            if (isDead) return;
            currentHealth -= damage;
            if (hud) hud.GetHealth(currentHealth);
            if (currentHealth <= 0)
            {
                currentHealth = 0;
                isDead = true;
                onDead.Invoke();
            }
        }
    }

    public class vThirdPersonMotor : vCharacter
    {
        /// <summary>Scales the player's animator.</summary>
        public float timeScale = 1f;
        public bool LockMovement;
        protected Animator animator => GetComponent<Animator>();

        protected virtual void Update()
        {
            if (animator) animator.speed = timeScale;
        }
    }

    public class vHUDController : MonoBehaviour
    {
        public Text healthText;
        public float shownHealth;
        public void GetHealth(float health)
        {
            shownHealth = health;
            if (healthText) healthText.text = health.ToString();
        }
    }

    /// <summary>A shop item: in range of the Player it becomes the GameManager's current item.</summary>
    public class vHealthItem : MonoBehaviour
    {
        public enum ItemType { Health, LockPick, MeleeWeapon, ThrowWeapon, RangedWeapon }
        public ItemType Item_Type;
        public float value;
        public float item_cost;
        public int buyid;
        public int noOfBought;
        public GameObject hud;
        public GameObject buyButton;
        public Text buyText;
        public UnityEvent NoOfBought = new UnityEvent();
        public UnityEvent ThisBought = new UnityEvent();

        // The game's GameManager lives in the game's assembly, which is built on top of this one.
        static readonly Type gameManager = Type.GetType("GameManager, Assembly-CSharp");
        static object GM => gameManager.GetField("GM").GetValue(null);
        static vHealthItem CurrentItem
        {
            get => (vHealthItem)gameManager.GetField("currentItem").GetValue(GM);
            set => gameManager.GetField("currentItem").SetValue(GM, value);
        }

        void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            CurrentItem = this;
            buyButton.SetActive(true);
            buyText.text = item_cost + "$";
        }

        void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            if (CurrentItem == this) CurrentItem = null;
            buyButton.SetActive(false);
            buyText.text = string.Empty;
        }

        /// <summary>Re-arms the item after a purchase.</summary>
        public void ActivateItemUse() => GetComponent<Collider>().enabled = true;
    }
}

namespace Invector.CharacterController
{
    public class vTopDownController : vThirdPersonMotor
    {
        public bool crouch;
        public bool isWalkOnly;
        public bool receiveLeftStickInput = true;

        protected override void Update()
        {
            base.Update();
            if (animator) animator.SetBool("IsCrouching", crouch);
        }

        public void WalkRun() => isWalkOnly = !isWalkOnly;
        public void PauseGame(int value) => LockMovement = value == 0;
        public void CustomDamage(int damage) => TakeDamage(damage);

        public void SetMeleeAttack_Start(int id) => animator.SetInteger("MeleeAttackID", id);
        public void SetMeleeAttack_End() => animator.SetInteger("MeleeAttackID", 0);
        public void SetFiringStart(int id) => animator.SetInteger("WeaponShootID", id);
        public void SetFiringStop() => animator.SetInteger("WeaponShootID", 0);
        public void ThrowBladesAnimationStart(int id) => animator.SetInteger("ThrowAnimID", id);
        public void ThrowBladesAnimationEnd() => animator.SetInteger("ThrowAnimID", 0);
        public void SetKnockoutStart() => animator.Play("KnockOutAttack1");
        public void SetKnockoutEnd() => Locomotion();
        public void SetCounterKnockoutStart() => animator.Play("CounterKnockOutAttack1");
        public void SetCounterKnockoutEnd() => Locomotion();
        public void SetCounterKnockout2Start() => animator.Play("CounterKnockOutAttack2");
        public void SetCounterKnockout2End() => Locomotion();
        void Locomotion() => animator.Play(crouch ? "Free Crouch" : "Free Movement");
    }
}

/// <summary>The player's input component; paused with 0, resumed with 1. The crouch key (C) toggles crouching.</summary>
public class vThirdPersonInput : MonoBehaviour
{
    public bool paused;
    public void PauseGame(int value) => paused = value == 0;

    void Update()
    {
        if (!paused && Input.GetKeyDown(KeyCode.C))
        {
            var controller = GetComponent<Invector.CharacterController.vTopDownController>();
            controller.crouch = !controller.crouch;
        }
    }
}

/// <summary>The player camera's follow component.</summary>
public class v3rdPersonCamera : MonoBehaviour
{
    public Transform target;
}
