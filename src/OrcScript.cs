/*
 * Moves an orc back and forth along the x axis until its health runs out. Each frame Update sets
 * the velocity for the current direction, then checks a small circle one unit ahead on
 * colliderLayer and turns around when anything is found there. takeDamage plays a hurt state, or
 * at zero health stops the orc and turns off its collider and this component.
 */
using UnityEngine;

public class OrcScript : MonoBehaviour
{
    // orc's health
    public float health = 20;

    public float speed = 3f;
    public string direction = "right";
    public Animator animator;
    public Rigidbody2D rb;
    public float x;
    public SpriteRenderer sr;
    public bool isFacingRight = true;
    public LayerMask colliderLayer;
    Collider2D[] colliderObject;

    // Start is called before the first frame update
    void Start()
    {
        animator.SetBool("isMoving", true);
    }

    void Update()
    {
        if (direction == "right")
        {
            x = 1f;
            rb.velocity = new Vector2(speed, 0f);
            animator.SetTrigger("Run Right");
        }
        else if (direction == "left")
        {
            x = -1;
            rb.velocity = new Vector2(-speed, 0f);
            animator.SetTrigger("Run Left");            
        }

        // x is the offset of the check ahead. With direction "right" and the orc at (3, 0), the
        // 0.25-radius circle sits at (4, 0). A hit there flips direction to "left", and the next
        // frame checks at (2, 0).
        colliderObject = Physics2D.OverlapCircleAll(new Vector2(gameObject.transform.position.x + x, gameObject.transform.position.y), 0.25f, colliderLayer);
        if (colliderObject.Length != 0)
        {
            Debug.Log("hit");
            if (direction == "right")
            {
                direction = "left";
                animator.SetBool("isFacingRight", false);
            }
            else if (direction == "left")
            {
                direction = "right";
                animator.SetBool("isFacingRight", true);
            }
        }
    }

    public void takeDamage(float damage)
    {
        // decrease health point after taking damages
        health -= damage;

        // check if after taking damage orc has zero health point
        if (health <= 0)
        {
            animator.SetBool("isMoving", false);
            animator.SetBool("isDead", true);
            // An empty direction matches neither branch in Update, so the velocity is no longer
            // set each frame.
            direction = "";
            rb.velocity = new Vector2(0, 0);
            GetComponent<Collider2D>().enabled = false;
            // Turning the component off stops Update, so the orc no longer moves or turns.
            enabled = false;
        }
        else
        {
            animator.SetBool("isIdle", false);
            animator.SetBool("isMoving", false);
            animator.SetTrigger("Hurt");
        }

        Debug.Log(health);
    }

    /// <summary>
    /// Sets isIdle and isMoving back to true, undoing the flags that the hurt branch of takeDamage
    /// clears.
    /// </summary>
    public void backToIdle()
    {
        animator.SetBool("isIdle", true);
        animator.SetBool("isMoving", true);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(new Vector2(gameObject.transform.position.x + x, gameObject.transform.position.y), 0.25f);
        Gizmos.DrawWireSphere(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y), 1.25f);
    }
}
