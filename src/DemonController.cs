/*
 * Drives the player character each frame: mouse X yaws it, and the movement axes move it relative
 * to its facing through a CharacterController. Animator parameters and AudioManager footstep calls
 * follow the same moving or idle branch, and height is pinned to the starting Y after every move.
 * A left click starts AttackSequence, which after a wind-up damages each living NPCHealth in range
 * and in front. Damage and cooldown come from the WeaponController found at Start when present,
 * and SetRageMode supplies multipliers for both damage and speed.
 */
using UnityEngine;
using System.Collections;

public class DemonController : MonoBehaviour
{
    [Header("Скорости")]
    public float walkSpeed = 1.5f;      
    public float runSpeed = 3.5f;       
    
    [Header("Настройки атаки")]
    public float attackRange = 2.5f;     
    public float baseAttackDamage = 35f; // Базовый урон (без топора)
    public float baseAttackCooldown = 0.5f; // Базовая скорость атаки (без топора)
    
    [Header("Настройки камеры")]
    public float mouseSensitivity = 0.5f;   
    public Transform cameraTransform;       

    private CharacterController controller;
    private Animator animator;
    private WeaponController weapon; // Ссылка на топор
    private bool canAttack = true;
    
    // Переменные для режима ярости
    private float rageDamageMultiplier = 1f;
    private float rageSpeedMultiplier = 1f;
    
    private float currentSpeed;
    private float startY;
    private bool isRageMode;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        // Recorded once so Update can force this height back after every move; no gravity is
        // applied anywhere in this class.
        startY = transform.position.y;
        
        // Находим топор
        weapon = FindObjectOfType<WeaponController>();
        if (weapon != null)
        {
            Debug.Log("[Demon] Топор найден ✓");
        }
        else
        {
            Debug.LogWarning("[Demon] Топор не найден! Будет использоваться базовый урон и скорость.");
        }
        
        if (cameraTransform == null)
        {
            Camera mainCam = Camera.main;
            if (mainCam != null)
            {
                cameraTransform = mainCam.transform;
            }
        }
        
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        
        if (animator != null)
        {
            animator.SetFloat("MoveSpeed", 0f);
            animator.SetFloat("CurrentGait", 0f);
            animator.SetBool("IsWalking", false);
            animator.SetBool("IsMoving", false);
            animator.SetBool("IsGrounded", true);
            animator.SetBool("MovementInputHeld", false);
        }
    }

    void Update()
    {
        // Update does nothing until all three exist, including rotation; cameraTransform is
        // otherwise only used by this check, so with no main camera and none assigned the
        // character stays still.
        if (controller == null || animator == null || cameraTransform == null) return;
        
        animator.SetBool("IsGrounded", true);
        
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        transform.Rotate(Vector3.up * mouseX);

        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");

        Vector3 forward = transform.forward;
        Vector3 right = transform.right;
        
        // Движение в 4 направления: вперёд, назад, влево, вправо
        // v > 0 = вперёд, v < 0 = назад, h > 0 = вправо, h < 0 = влево
        Vector3 movement = forward * v + right * h;
        movement.y = 0;
        // Normalizing keeps diagonal input from moving faster than straight input; smaller input
        // keeps its length, so the dead zone below still applies.
        if (movement.magnitude > 1f) movement.Normalize();

        // Применяем модификаторы скорости ярости
        float moveWalkSpeed = walkSpeed * rageSpeedMultiplier;
        // The speed multiplier applies whether or not rage is active, unlike the damage one, so
        // turning rage off restores normal speed only if 1 is passed for speedMult.
        float moveRunSpeed = runSpeed * rageSpeedMultiplier;
        
        float targetSpeed = 0f;
        
        // Dead zone: combined input of 0.1 or less counts as standing still and takes the idle
        // branch.
        if (movement.magnitude > 0.1f)
        {
            targetSpeed = Input.GetKey(KeyCode.LeftShift) ? moveRunSpeed : moveWalkSpeed;

            Vector3 finalMove = movement * targetSpeed * Time.deltaTime;
            finalMove.y = 0;
            controller.Move(finalMove);

            animator.SetBool("MovementInputHeld", true);
            animator.SetBool("MovementInputPressed", true);
            
            // This raw value is overwritten later in the same frame by the smoothed currentSpeed,
            // so the animator only sees the smoothed value.
            animator.SetFloat("MoveSpeed", targetSpeed);
            animator.SetFloat("CurrentGait", Input.GetKey(KeyCode.LeftShift) ? 2f : 1f);
            
            // Направления: v = вперёд/назад, h = вправо/влево
            animator.SetFloat("ForwardStrafe", v);         // вперёд/назад
            animator.SetFloat("StrafeDirectionX", h);      // влево/вправо
            animator.SetFloat("StrafeDirectionZ", v);      // вперёд/назад
            animator.SetBool("IsWalking", true);
            animator.SetBool("IsMoving", true);
            animator.SetBool("IsStopped", false);

            // Called on every moving frame; AudioManager's own timer decides when a step actually
            // sounds.
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.SetWalking(true);
                AudioManager.Instance.PlayFootstep();
            }
        }
        else
        {
            animator.SetBool("MovementInputHeld", false);
            animator.SetBool("MovementInputPressed", false);
            
            animator.SetFloat("MoveSpeed", 0f);
            animator.SetFloat("CurrentGait", 0f);
            animator.SetFloat("ForwardStrafe", 0f);
            animator.SetFloat("StrafeDirectionX", 0f);
            animator.SetFloat("StrafeDirectionZ", 0f);
            animator.SetBool("IsWalking", false);
            animator.SetBool("IsMoving", false);
            animator.SetBool("IsStopped", true);

            if (AudioManager.Instance != null)
                AudioManager.Instance.SetWalking(false);
        }

        // Frame-rate-based smoothing: at 50 fps the factor is 0.1, so moving from 0 toward a walk
        // speed of 1.5 gives 0.15 on the first frame, and each later frame closes 10% of the
        // remaining gap.
        currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, 5f * Time.deltaTime);
        
        animator.SetFloat("MoveSpeed", currentSpeed);

        Vector3 pos = transform.position;
        pos.y = startY;
        transform.position = pos;

        // canAttack stays false for the whole sequence, so clicks during a swing or its cooldown
        // are ignored rather than queued.
        if (Input.GetMouseButtonDown(0))
        {
            if (canAttack)
            {
                StartCoroutine(AttackSequence());
            }
        }
    }

    /// <summary>
    /// Timeline: the sound and animation start at once, the hit check follows 0.4 s later, the idle
    /// pose 0.4 s after that, then the cooldown. With the base cooldown of 0.5 s, the next attack
    /// is possible 1.3 s after the click.
    /// </summary>
    IEnumerator AttackSequence()
    {
        canAttack = false;
        
        animator.CrossFade("Attack", 0.2f);
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlayAttack();
        
        yield return new WaitForSeconds(0.4f); 
        
        CheckHitOnNPC();
        
        yield return new WaitForSeconds(0.4f); 
        
        animator.CrossFade("Idle_Standing", 0.3f);
        
        animator.SetFloat("MoveSpeed", 0f);
        animator.SetBool("IsMoving", false);
        animator.SetBool("IsWalking", false);
        animator.SetBool("IsStopped", true);
        
        // Берём скорость атаки из топора или базовую
        float attackCooldown = baseAttackCooldown;
        // The weapon's cooldown replaces the base one entirely rather than scaling it.
        if (weapon != null)
        {
            attackCooldown = weapon.GetCurrentAttackCooldown();
        }
        
        yield return new WaitForSeconds(attackCooldown); 
        canAttack = true;
    }

    /// <summary>
    /// Hits every living NPC, not just the nearest: each must be closer than attackRange (strictly)
    /// and within 90 degrees of the facing, which is the front half. Without a weapon and with a
    /// rage multiplier of 2, each takes 70. The scene-wide search runs once per swing.
    /// </summary>
    void CheckHitOnNPC()
    {
        NPCHealth[] npcs = FindObjectsOfType<NPCHealth>();
        
        // Берём урон из топора или базовый
        float currentDamage = baseAttackDamage;
        if (weapon != null)
        {
            currentDamage = weapon.GetCurrentDamage();
        }
        
        // Применяем модификатор ярости
        if (isRageMode)
        {
            currentDamage *= rageDamageMultiplier;
        }
        
        foreach (NPCHealth npc in npcs)
        {
            if (npc == null) continue;
            
            if (npc.isAlive)
            {
                float distance = Vector3.Distance(transform.position, npc.transform.position);
                
                if (distance < attackRange)
                {
                    Vector3 dirToTarget = (npc.transform.position - transform.position).normalized;
                    float angle = Vector3.Angle(transform.forward, dirToTarget);
                    
                    if (angle < 90f) 
                    {
                        Debug.Log($"[Player] ✅ УДАР! Наносим {currentDamage} урона");
                        npc.TakeDamage(currentDamage);
                    }
                }
            }
        }
    }
    
    // Метод для установки режима ярости
    public void SetRageMode(bool active, float damageMult, float speedMult)
    {
        isRageMode = active;
        rageDamageMultiplier = damageMult;
        rageSpeedMultiplier = speedMult;
        Debug.Log($"[Demon] Режим ярости: {active}, Урон x{damageMult}, Скорость x{speedMult}");
    }
}
