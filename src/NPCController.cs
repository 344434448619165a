/*
 * Moves a tourist along the ground toward target points around where it started, using the
 * NPCHealth, CharacterController and Animator on its own object; without each of them it never
 * stops, moves the transform directly, or sets no animation values.
 */
using UnityEngine;

/// <summary>
/// Tourist walk: while alive, walks to random points within wanderRadius of where it started, on
/// its starting height; once dead it stands still.
/// </summary>
public class NPCController : MonoBehaviour
{
    [Header("Движение")]
    public float walkSpeed = 1f;
    public float wanderRadius = 5f;

    private NPCHealth health;
    private CharacterController controller;
    private Animator animator;
    private Vector3 startPosition;
    private Vector3 targetPosition;

    void Start()
    {
        health = GetComponent<NPCHealth>();
        controller = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        startPosition = transform.position;
        PickNewTarget();
    }

    void Update()
    {
        bool walking = health == null || health.isAlive;

        if (walking)
        {
            Vector3 toTarget = targetPosition - transform.position;
            toTarget.y = 0;
            float step = walkSpeed * Time.deltaTime;

            // Within one step (0.02 m at 1 m/s and 0.02 s frames) it lands on the target and picks
            // another instead of overshooting.
            if (toTarget.magnitude <= step)
            {
                transform.position = targetPosition;
                PickNewTarget();
            }
            else
            {
                Vector3 movement = toTarget.normalized * step;
                if (controller != null) controller.Move(movement);
                else transform.position = transform.position + movement;
                transform.rotation = Quaternion.LookRotation(toTarget);
            }
        }

        if (animator != null)
        {
            animator.SetBool("IsWalking", walking);
            animator.SetFloat("MoveSpeed", walking ? walkSpeed : 0f);
        }
    }

    void PickNewTarget()
    {
        // Случайная точка в круге радиусом wanderRadius вокруг стартовой позиции
        Vector3 offset = new Vector3(Random.Range(-100, 101), 0, Random.Range(-100, 101)) * (wanderRadius / 100f);
        // Offsets are whole multiples of wanderRadius/100 from -100 to 100 per axis, filling a
        // square; corners past the radius are cut back, so radius 5 and (100, 100) give length
        // 7.07, cut to 5.
        if (offset.magnitude > wanderRadius)
            offset = offset.normalized * wanderRadius;
        targetPosition = startPosition + offset;
    }
}
