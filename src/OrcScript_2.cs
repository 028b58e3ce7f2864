/*
 * Drives an orc that follows the human with an AIPath component, swings at it at close range and
 * reacts to sword hits. While the orc is alive, Update checks three circles on humanLayer each
 * frame and uses them to switch pathing and animation triggers; timers in Update end a knockback
 * and an attack cooldown. HumanMovement.endAttack calls takeDamage, and HumanMovement calls
 * orcKnockBack after the human's own knockback. orcEndAttack calls back into HumanMovement to hurt
 * the human, and each kill raises its orcCount.
 */
using Pathfinding;
using UnityEngine;

public class OrcScript_2 : MonoBehaviour
{
    public Collider2D[] detectRange;
    public Collider2D[] giveUpRange;
    public Collider2D[] attackRange;
    public float range = 1f;
    public AIPath aIPath;
    public LayerMask humanLayer;
    public Animator animator;
    public Transform orcPos;
    public float health = 2f;
    public float knockbackForce = 4f;
    public float timer;
    public Rigidbody2D rb;
    public bool isAlive = true;
    public Collider2D orcCollider;
    public float lockAttackTimer;
    public bool lockAttack;
    public bool startClock = false;
    public bool canMoving;
    public bool isRunning;
    public bool alreadyDeath;

    // execuate sound
    public GameObject human;
    public soundManagerScript soundManager;

    // Start is called before the first frame update
    void Start()
    {
        human = GameObject.Find("Human");
        soundManager = GameObject.Find("Sound Manager").GetComponent<soundManagerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isAlive)
        {
            // The three circles share a centre: range (default 1) to notice the human, 4 to keep
            // chasing, and 0.4375 to attack.
            detectRange = Physics2D.OverlapCircleAll(
                new Vector2(transform.position.x, transform.position.y),
                range,
                humanLayer
            );

            giveUpRange = Physics2D.OverlapCircleAll(
                new Vector2(transform.position.x, transform.position.y),
                4f,
                humanLayer
            );

            attackRange = Physics2D.OverlapCircleAll(
                new Vector2(transform.position.x, transform.position.y),
                0.4375f,
                humanLayer
            );


            // The orc chases only after canMoving is set, while the human is inside 4 units but
            // outside attack reach. Leaving the 4-unit circle stops pathing, but canMoving stays
            // true, so coming back inside 4 units starts the chase again.
            if (canMoving && giveUpRange.Length != 0 && attackRange.Length == 0)
            {
                aIPath.canMove = true;

                // animation
                animator.SetTrigger("isRunning");
            }
            else if (giveUpRange.Length == 0)
            {
                aIPath.canMove = false;

                // animation
                animator.SetTrigger("isIdle");
            }
            else if (attackRange.Length != 0 && !lockAttack)
            {
                // animation
                animator.SetTrigger("isAttacking");
            }
            else
            {
                // animation
                animator.SetTrigger("isIdle");
            }

            // This is set after the branch above, so the chase begins on the frame after the human
            // first comes within range.
            if (detectRange.Length != 0)
            {
                canMoving = true;
            }

            // animation
            if (aIPath.desiredVelocity.x > 0f)
            {
                animator.SetBool("isFacingRight", true);
            }
            if (aIPath.desiredVelocity.x < 0)
            {
                animator.SetBool("isFacingRight", false);
            }


            // orcKnockBack and HumanMovement.endAttack set startClock; 0.2 s later the leftover
            // knockback velocity is cleared.
            if (startClock)
            {
                timer += Time.deltaTime;

                if (timer > 0.2f)
                {
                    timer = 0f;
                    rb.velocity = new Vector2(0f, 0f);
                    startClock = false;
                }
            }


            // lockOrcAttack sets lockAttack, which blocks the attack trigger above for just over
            // one second.
            if (lockAttack)
            {
                lockAttackTimer += Time.deltaTime;

                if (lockAttackTimer > 1f)
                {
                    lockAttackTimer = 0f;
                    lockAttack = false;
                }
            }
        }
        else
        {
            // animation
            animator.SetTrigger("isDeath");
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(new Vector2(transform.position.x, transform.position.y), range);
        Gizmos.DrawWireSphere(new Vector2(transform.position.x, transform.position.y), 4f);
        Gizmos.DrawWireSphere(new Vector2(transform.position.x, transform.position.y), 0.4375f);
    }

    public void enableAIPath()
    {
        aIPath.enabled = true;
    }

    public void orcKnockBack()
    {
        // turn off ai path to give knockback effect to orc
        aIPath.enabled = false;

        startClock = true;

        // The impulse points from the human to the orc, so the orc is pushed straight away. Invoke
        // turns pathing back on through enableAIPath after 0.25 s.
        Vector2 direction = (transform.position - human.transform.position).normalized;

        rb.AddForce(direction * knockbackForce, ForceMode2D.Impulse);

        Invoke("enableAIPath", 0.25f);
    }

    /// <summary>
    /// With the default health of 2 and the human's default attackPower of 1, the first hit knocks
    /// the orc back and the second kills it.
    /// </summary>
    public void takeDamage(float attackPower)
    {
        // reduce hp after taking damages
        health -= attackPower;

        // when orc's hp has reached zero orc will be destroy
        if (health <= 0)
        {
            canMoving = false;

            // disabled ai path
            aIPath.canMove = false;

            isAlive = false;

            // disabled ai path
            aIPath.enabled = false;

            // play orc death sound
            soundManager.playOrcSound("Orc death");

            // disabled sound
            soundManager.enabled = false;

            // A trigger collider no longer blocks other bodies. isAlive set to false stops the
            // range checks in Update, which then only sets the death trigger each frame.
            orcCollider.isTrigger = true;

            alreadyDeath = true;

            rb.velocity = new Vector2(0f, 0f);

            // animation
            animator.SetTrigger("isDeath");
            animator.SetBool("isAlive", false);

            // Each kill adds one, and HumanMovement.Update starts the victory once this count
            // reaches 15.
            human.GetComponent<HumanMovement>().orcCount ++;

        }
        else
        {
            // activate knockback
            orcKnockBack();

            // handling animation
            animator.SetTrigger("isHurt");

            // play orc hurt sound
            soundManager.playOrcSound("Orc hurt");
        }
    }

    public void setAlive()
    {
        animator.SetBool("isAlive", true);
    }

    public void setEndHurtingTrue()
    {
        animator.SetBool("endHurting", true);
    }

    public void setEndHurtingFalse()
    {
        animator.SetBool("endHurting", false);
    }

    public void lockOrcAttack()
    {
        lockAttack = true;
    }

    public void orcEndAttack()
    {
        // The human's current position becomes its lastPosition, which HumanMovement later uses to
        // measure how far the knockback moved it.
        Vector3 humanLastPosition = human.transform.position;
        human.GetComponent<HumanMovement>().humandKnockBack(gameObject, humanLastPosition);

        setIdle();
    }

    public void setIdle()
    {
        // This uses the attackRange result from the latest Update; if the human is still in reach,
        // no trigger is set here.
        if (attackRange.Length == 0)
        {
            if (isRunning)
            {
                animator.SetTrigger("isRunning");
            }
            else
            {
                animator.SetTrigger("isIdle");
            }
        }
    }
}
