using UnityEngine;


/// <summary>
/// Handles player input, facing and animation, the melee attack, healing, knockback, the shop,
/// pause and instruction screens, and the win check.
/// </summary>
public class HumanMovement : MonoBehaviour
{
    // get human component
    public Rigidbody2D rb;
    public Animator animator;
    // human's speed
    public float speed = 5f;


    // get orc component to detect how many orc human near
    public LayerMask enemyLayer;
    /// <summary>
    /// Filled when the attack key is pressed and read later by endAttack, so the enemies hit are
    /// the ones in range at the moment of the swing.
    /// </summary>
    Collider2D[] hitenemies;
    // attack point -> chilren of human
    public Transform attackPoint;
    // attack range
    public float attackRange = 0.5f;


    // variables to detect human's direction
    public float horizontalDirect;
    public float verticalDirect;


    // variables to determine what direction human is facing, start with facing right
    private string currenDirect = "right";


    // variables to change attack point's position to model the direction of attack
    public float x = 1f;
    /// <summary>
    /// Offsets from attackPoint for the hit circle. They are set for the facing when an attack
    /// starts and again while it is in progress.
    /// </summary>
    public float y = 1f;


    // force human is pushed back
    public float knockBackForce = 8f;

    // attack power of human
    public float attackPower = 1f;


    // do the actual fuction to the sound of the game
    private soundManagerScript soundManager;


    // getting displayHealth script to add or take away human health point (heart) 
    private displayHealth displayHealthScript;


    // get shop UI
    public GameObject shop;
    // store current status of shop UI to be able to open and close the shop
    public bool activeShop = true;
    

    // get instruction UI
    public GameObject instructionUI;
    // store current status of instruction UI to be able to open and close the instruction menu
    public bool instruction = true;


    // take orc away/touch with human as a temp when knockBack effect triggers
    public GameObject temp;


    // last current human position used to detect human's knockback distance
    public Vector3 lastPosition;


    // boolean to knockback Human
    public bool isKnockBack;
    /// <summary>
    /// Set by no script and read by none.
    /// </summary>
    public bool isHurting;


    // boolean to locking human to move and attack
    public bool isAttacking;


    // Controlling restarting game script
    public RestartGame restartGame;
    // Controlling UIs
    public GameObject menu;
    public GameObject victory;

    
    // boolean to lock human to move
    public bool lockMoving;
    public bool activeMenu;

    // health flask to determine the amount of health flask, when there is a change update it
    public displayHealthFlask healthFlaskScript;

    // timer to knockback for about 0.1 seconds
    public float timer;
    /// <summary>
    /// Paused means the shop or the menu is open. While either is open, input for moving, attacking
    /// and healing is ignored.
    /// </summary>
    public bool isPaused;
    /// <summary>
    /// Raised by OrcScript_2 for each kill. Victory fires once the count reaches 15, even if one
    /// swing takes it past 15, and then adds one more.
    /// </summary>
    public int orcCount;
    public bool isVictory;

    // Start is called before the first frame update
    void Start()
    {
        // Every reference is looked up by scene object name, so those names must stay exactly as
        // they are.
        soundManager = GameObject.Find("Sound Manager").GetComponent<soundManagerScript>();
        displayHealthScript = GameObject.Find("Canvas").GetComponentInChildren<displayHealth>();
        healthFlaskScript = GameObject.Find("Health flask symbol").GetComponentInChildren<displayHealthFlask>();
        restartGame = GameObject.Find("Game Script Manager").GetComponent<RestartGame>();
    }

    // Update is called once per frame
    void Update()
    {
        // Time.timeScale is set back to 1 every frame while playing, so any pause depends on
        // isPaused staying true.
        if (!isPaused && !instruction)
        {
            Time.timeScale = 1f;

            // gettting human's direction
            horizontalDirect = Input.GetAxisRaw("Horizontal");
            verticalDirect = Input.GetAxisRaw("Vertical");


            // animation
            if (!isAttacking)
            {
                // check if horizontal direction is -1 or only horizontal direction is -1 and vertical 
                // direction is 0
                if (horizontalDirect == -1 || (horizontalDirect == -1) && (verticalDirect == -1))
                {
                    animator.SetBool("Move Left", true);
                    animator.SetBool("Move Right", false);
                    animator.SetBool("Move Behind", false);

                    currenDirect = "left";
                }
                else if (horizontalDirect == 1 || verticalDirect == -1)
                {
                    animator.SetBool("Move Left", false);
                    animator.SetBool("Move Right", true);
                    animator.SetBool("Move Behind", false);

                    currenDirect = "right";
                    if (verticalDirect == -1)
                    {
                        currenDirect = "front";
                    }
                }
                else if (verticalDirect == 1)
                {
                    animator.SetBool("Move Behind", true);
                    animator.SetBool("Move Right", false);
                    animator.SetBool("Move Left", false);

                    currenDirect = "top";
                }

                if (horizontalDirect == 0 && verticalDirect == 0)
                {
                    animator.SetBool("Move Right", false);
                    animator.SetBool("Move Left", false);
                    animator.SetBool("Move Behind", false);

                    // Idle triggers fire every frame while the player stands still.
                    if (currenDirect == "left")
                    {
                        animator.SetTrigger("Idle Left");
                    }
                    else if (currenDirect == "right" || currenDirect == "front")
                    {
                        animator.SetTrigger("Idle Right");
                    }
                    else if (currenDirect == "top")
                    {
                        animator.SetTrigger("Idle Behind");
                    }
                }
            }
            if (isAttacking || Input.GetKeyDown(KeyCode.J))
            {
                animator.SetBool("Move Left", false);
                animator.SetBool("Move Right", false);
                animator.SetBool("Move Behind", false);
                // Attack triggers fire on every frame until endAttack clears isAttacking; the
                // animation event is expected to end it.
                if (currenDirect == "left")
                {
                    animator.SetTrigger("Attack Left");
                    x = -0.13f;
                    y = 0.07f;
                }
                else if (currenDirect == "right")
                {
                    animator.SetTrigger("Attack Right");
                    x = 0.13f;
                    y = 0.07f;
                }
                else if (currenDirect == "top")
                {
                    animator.SetTrigger("Attack Behind");
                    x = 0.08f;
                    y = 0.08f;
                }
                else if (currenDirect == "front")
                {
                    // Facing down reuses the right-facing attack clip with a lower hit offset.
                    animator.SetTrigger("Attack Right");
                    x = -0.04f;
                    y = -0.11f;
                }
            }

            // The hit circle uses the offsets from this frame, which were set just above for the
            // current facing.
            if (Input.GetKeyDown(KeyCode.J) && !isAttacking)
            {
                // play sword sound
                soundManager.playSwordSound();
                // set attacked to true
                isAttacking = true;
                // collect all the enemies around human's attack point
                hitenemies = Physics2D.OverlapCircleAll(
                    new Vector2(attackPoint.position.x + x, attackPoint.position.y + y),
                    attackRange,
                    enemyLayer
                );
            }

            if (Input.GetKeyDown(KeyCode.K))
            {
                // check if there are enough health flasks and human's health point are lower than 9 
                // (heal for +2 HP)
                if (healthFlaskScript.healthFlask > 0 && displayHealthScript.humanHealth <= 8)
                {
                    // play healing sound
                    soundManager.playHealingSound();
                    // human heals
                    displayHealthScript.humanHealth += 2;

                    // lowering the number of heal flask
                    healthFlaskScript.usingHealthFlask();
                }
                else
                {
                    // play wrong sound
                    soundManager.playWrongSound();
                }
            }
        }
        else if (isPaused && !isVictory)
        {
            // While the game is won, time stays at the scale Victory set, which is 1.
            Time.timeScale = 0f;
        }


        // handling all the UIs
        if (!isVictory)
        {
            // for shop
            if (Input.GetKeyDown(KeyCode.I) && !instruction)
            {
                // activeShop starts true, so the first press opens the shop. isPaused stays true
                // while the shop or the menu is open.
                if (activeShop)
                {
                    shop.SetActive(true);
                }
                else
                {
                    shop.SetActive(false);
                }
                activeShop = !activeShop;
                isPaused = !activeShop || activeMenu;

                // Time is always frozen here, even when the shop closes; the next frame with
                // isPaused false sets it back to 1.
                Time.timeScale = 0f;
            }

            // for instruction menu
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Space is checked every frame, so it also hides the instructions again, with no
                // effect, during play.
                instruction = false;
                Time.timeScale = 1f;
                instructionUI.SetActive(false);
            }


            // for pausing game menu 
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape shares isPaused with the shop, so closing one keeps the pause while the
                // other is open.
                menu.SetActive(!activeMenu);
                activeMenu = !activeMenu;

                isPaused = !activeShop || activeMenu;

                Time.timeScale = 0f;
            }
        }

        // checking if human has killed 15 orcs
        if (orcCount >= 15 && !isVictory) {
            Victory();
        }
    }

    /// <summary>
    /// Knockback is done with physics: velocity is locked, then impulses are applied over about 0.1
    /// seconds.
    /// </summary>
    private void FixedUpdate()
    {
        // While moving is locked, input does not overwrite the velocity, so knockback impulses
        // build up.
        if (!lockMoving)
        {
            // moving the human
            rb.velocity = new Vector2(horizontalDirect * speed, verticalDirect * speed);
        }

        // if human takes damage
        if (isKnockBack)
        {
            // counting the time to knockback human under every second that the function is called
            timer += Time.deltaTime;

            // if human still get hit during half of the timer
            if (timer >= 0.05f)
            {
                // calculate human's knockback distance
                if (System.Math.Round((transform.position - lastPosition).magnitude, 2) <= 0.1f)
                {
                    // if the other object is an orc
                    if (temp.gameObject.layer == 9)
                    {
                        // push the orc back
                        temp.GetComponent<OrcScript_2>().orcKnockBack();

                        // turn off knockback of human
                        isKnockBack = false;
                        timer = 0;
                    }
                    // Ends the lock early so the player is not stuck against an obstacle.
                    lockMoving = false;
                }
            }

            // if timer is greater than 0.1 second
            if (timer > 0.1f)
            {
                // reset it back to 0
                timer = 0;

                // turn the knockback of human off after 0.1 second
                isKnockBack = false;

                // set velocity of human to 0
                rb.velocity = new Vector2(0f, 0f);

                // unlock human from moving again
                lockMoving = false;
            }
            else
            {
                // move human back affter getting hit 
                Vector2 direction = (transform.position - temp.transform.position).normalized;
                // An impulse is added on every physics step until 0.1 seconds pass, so the total
                // push grows with the fixed step rate.
                rb.AddForce(direction * knockBackForce, ForceMode2D.Impulse);
            }
        }
    }

    // end attack after trigger animaiton from animation at frame 2
    public void endAttack()
    {
        // Clearing this lets the next swing start. It is called by an animation event.
        isAttacking = false;
        // check if there are any enemies near human
        if (hitenemies.Length != 0)
        {
            // if so then damage each living orc
            foreach (Collider2D collider in hitenemies)
            {
                // Dead orcs are skipped through isAlive, so a body that is still on screen cannot
                // be counted as a kill twice.
                if (collider.gameObject.layer == 9)
                {
                    var orc = collider.GetComponent<OrcScript_2>();
                    if (orc.isAlive == true)
                    {
                        orc.startClock = true;
                        orc.takeDamage(attackPower);
                    }
                }
            }
        }
    }


    // draw attack circle area to indicate the attack point
    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(new Vector2(attackPoint.position.x + x, attackPoint.position.y + y), attackRange);
    }

    // function for when orc attacks human
    public void humandKnockBack(GameObject other, Vector3 humanLastPosition)
    {
        // lower human's health point
        displayHealthScript.humanHealth--;

        // check if human health point is less than or equal to zero
        if (displayHealthScript.humanHealth <= 0) {
            // print out the losing scene
            restartGame.losing();

            // disable human script after died
            gameObject.GetComponent<HumanMovement>().enabled = false;
        } else {
            // copy the game object of current orc
            temp = other;


            // activate soundManager to play sound when human is hit
            soundManager.playHumanHurtSound();


            // The starting point for the blocked-push distance check in FixedUpdate.
            lastPosition = humanLastPosition;


            // switch knockBack to true
            isKnockBack = true;

            // lock human from moving and attacking
            lockMoving = true;
        }
    }

    // the function that will be called when orc count equal to 15
    public void Victory() {
        isPaused = true;
        isVictory = true;
        victory.SetActive(true);
        restartGame.Victory();
        Time.timeScale = 1f;
        // isVictory keeps Update from calling Victory again on the next frame.
        orcCount ++;
    }
}
