/*
 * Update reads input and casts rays to find tagged surfaces, setting muki to 0 on plain ground or
 * to 2, 4, 6 or 8 while on a surface, and rotating the body to match. FixedUpdate pulls along the
 * body's own down axis, so a rotated player stays pressed onto that surface. Fire1 flips N, which
 * picks the sprite color and, when it equals hureteruN, launches the player off the surface.
 * Trigger callbacks handle poles that carry the player until a latched migi or hidari press throws
 * it sideways, plus savepoints and dead zones. FixedUpdate plays out a death and respawns the
 * player at the last savepoint.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    /// <summary>
    /// Toggled by Fire1. It picks myred when true and myblue when false, and it is compared with
    /// hureteruN to decide whether to launch.
    /// </summary>
    public bool N;

    float ositetabekutoruX;
    float ositetabekutoruY;

    bool nobiok;

    Rigidbody2D rd;

    Animator an;

    public SpriteRenderer s;

    /// <summary>
    /// Starts as the spawn position and becomes the position of each Savepoint entered; a respawn
    /// puts the player 8 units below it.
    /// </summary>
    Vector2 resetpoint;

    /// <summary>
    /// Layers tested by all three rays cast in Update.
    /// </summary>
    public LayerMask l;


    /// <summary>
    /// 0 is normal walking. 2, 4, 6 and 8 each bring a fixed rotation of 90, 180, 270 and 0 degrees
    /// and their own movement axis.
    /// </summary>
    public int muki;

    /// <summary>
    /// While this is false, any non-zero muki falls back to 0 on the next Update.
    /// </summary>
    public bool huretoru;

    /// <summary>
    /// Computed at the end of Update and used by the forward raycast in the next frame.
    /// </summary>
    Vector2 rayvect;

    /// <summary>
    /// 13 when detached, 10 while attached, and 0 during the first 0.1 s of contact.
    /// </summary>
    float raylong;

    /// <summary>
    /// True when the surface under the downward ray has an N_ tag, false for an S_ tag.
    /// </summary>
    bool hureteruN;



    public float speed;

    public float Jumppower;

    /// <summary>
    /// Recomputed midway through Update, so the braking step in the muki 0 block sees the previous
    /// frame's value.
    /// </summary>
    public bool hitFlag;

    public Color myred,myblue;

    /// <summary>
    /// Seconds of contact with a tagged surface below. It is reset when contact is lost or when the
    /// up or forward ray latches a new surface.
    /// </summary>
    float timer;
    

    /// <summary>
    /// Spawned at the player's position on every launch off a surface.
    /// </summary>
    public GameObject hamo;

    /// <summary>
    /// True from touching a dead trigger until FixedUpdate finishes the respawn; most of Update is
    /// skipped meanwhile.
    /// </summary>
    public bool deaing;
    CircleCollider2D cc;

    /// <summary>
    /// Pole throw window: a press sets it to 2 or -2, and it decays toward 0 each physics step.
    /// </summary>
    public float suiheitime;
    /// <summary>
    /// Once set, the pole stops snapping the player's x. It is cleared when a pole is entered.
    /// </summary>
    bool hanare;
    // Pole release presses, read in Update and kept until a pole's physics step uses them.
    bool migiDown, hidariDown;

    // Start is called before the first frame update
    void Start()
    {
        resetpoint = transform.position;
        rd = GetComponent<Rigidbody2D>();
        an = GetComponent<Animator>();
        deaing = false;
        cc = GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // GetButtonDown is true only on the frame of the press, and physics steps need not run
        // every frame. The latch keeps the press even while deaing.
        if (Input.GetButtonDown("migi")) migiDown = true;
        if (Input.GetButtonDown("hidari")) hidariDown = true;
        if (!deaing)
        {
            // Turns back on the collider that death switches off in FixedUpdate.
            cc.enabled = true;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, rayvect, raylong, l);
            // -transform.up is the direction FixedUpdate pulls, so in any muki this ray looks at
            // the surface under the player.
            RaycastHit2D hitDown = Physics2D.Raycast(transform.position, -transform.up, 10f, l);
            RaycastHit2D hitUp = Physics2D.Raycast(transform.position, transform.up, 10, l);
            #region switch by muki

            //0下(いつもの挙動)
            if (muki == 0)
            {
                // Force is added only while x speed is below the cap in the pressed direction, so
                // input accelerates the player up to speed but not past it.
                if (rd.velocity.x < speed && Input.GetAxis("Horizontal") > 0)
                {
                    rd.AddForce(Vector2.right * speed * 5f, ForceMode2D.Force);
                }
                if (rd.velocity.x > -speed && Input.GetAxis("Horizontal") < 0)
                {
                    rd.AddForce(Vector2.right * speed * -5f, ForceMode2D.Force);
                }
                // Braking force of 16 per unit of x speed, applied with no raw input while
                // grounded (as of last frame).
                if (hitFlag && Input.GetAxisRaw("Horizontal") == 0)
                {
                    rd.AddForce(Vector2.right * rd.velocity.x * -16, ForceMode2D.Force);
                }
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }

            //2右
            if (muki == 2)
            {
                // The vertical axis sets y velocity directly at 1.5 times speed; x motion is left
                // to the pull in FixedUpdate.
                transform.rotation = Quaternion.Euler(0, 0, 90);
                rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.5f);
                if (huretoru)
                {
                    // A launch happens only when N equals hureteruN. Velocity becomes 200 along
                    // the body's up, away from the surface, and then the axis component is
                    // replaced by input. At 90 degrees up is (-1, 0), so the player leaves at x =
                    // -200.
                    if (hureteruN)
                    {
                        if (N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.5f);
                            muki = 0;
                        }
                    }
                    else
                    {
                        if (!N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.2f);
                            muki = 0;
                        }
                    }
                }
                else
                {
                    // Contact is lost, so normal walking resumes next frame.
                    muki = 0;
                }
            }

            //4&<<>>
            if (muki == 4)
            {
                // 9180 degrees is 25 full turns plus 180, the same upside-down facing that hitUp
                // sets. Up here is (0, -1), so a launch leaves at y = -200.
                transform.rotation = Quaternion.Euler(0, 0, 9180);
                rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                if (huretoru)
                {
                    if (hureteruN)
                    {
                        if (N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                            muki = 0;
                        }
                    }
                    else
                    {
                        if (!N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                            muki = 0;
                        }
                    }
                }
                else
                {
                    muki = 0;
                }

            }
            //6左
            if (muki == 6)
            {
                // At 270 degrees up is (1, 0), so a launch from here leaves at x = 200.
                transform.rotation = Quaternion.Euler(0, 0, 270);
                rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.2f);
                if (huretoru)
                {
                    if (hureteruN)
                    {
                        if (N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.5f);
                            muki = 0;
                        }
                    }
                    else
                    {
                        if (!N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(rd.velocity.x, speed * Input.GetAxis("Vertical") * 1.5f);
                            muki = 0;
                        }
                    }
                }
                else
                {
                    muki = 0;
                }
            }
            //8<<>>
            if (muki == 8)
            {
                // Upright surface mode, entered from N_u or S_u. A launch leaves at y = 200.
                transform.rotation = Quaternion.Euler(0, 0, 0);
                rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                if (huretoru)
                {
                    if (hureteruN)
                    {
                        if (N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                            muki = 0;
                        }
                    }
                    else
                    {
                        if (!N)
                        {
                            Instantiate(hamo, transform.position, transform.rotation);
                            rd.velocity = transform.up * 200;
                            rd.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), rd.velocity.y);
                            muki = 0;
                        }
                    }
                }
                else
                {
                    muki = 0;
                }
            }
            // A ceiling tagged N_s or S_s turns the player upside down into muki 4 and restarts
            // timer.
            if (hitUp)
            {
                if (hitUp.collider.tag == "N_s")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    muki = 4;
                    timer = 0;
                }

                if (hitUp.collider.tag == "S_s")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    muki = 4;
                    timer = 0;
                }
            }


            if (hit)
            {

                // Forward-ray tags map _l to muki 2, _s to 4, _r to 6 and _u to 8. N and S act
                // alike here because hureteruN is set only from hitDown.
                if (hit.collider.tag == "N_l")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                    muki = 2;
                    timer = 0;
                }
                if (hit.collider.tag == "N_s")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    muki = 4;
                    timer = 0;
                }
                if (hit.collider.tag == "N_r")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                    muki = 6;
                    timer = 0;
                }
                if (hit.collider.tag == "N_u")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    muki = 8;
                    timer = 0;
                }

                if (hit.collider.tag == "S_l")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                    muki = 2;
                    timer = 0;
                }
                if (hit.collider.tag == "S_s")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    muki = 4;
                    timer = 0;
                }
                if (hit.collider.tag == "S_r")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                    muki = 6;
                    timer = 0;
                }
                if (hit.collider.tag == "S_u")
                {
                    huretoru = true;
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    muki = 8;
                    timer = 0;
                }
            }
            #endregion

            #region 極に応じた色
            // Color is set before the Fire1 toggle below, so a change shows on the next Update.
            if (N)
            {
                s.color = myred;
                
            }
            else
            {
                s.color = myblue;
            }
            #endregion

            if (Input.GetButtonDown("Fire1"))
            {
                if (N)
                    N = false;
                else
                    N = true;
            }

            #region ジャンプを地面についてるかどうか判定
            // Grounded if any of the child points grc1, grc2 or grc3 overlaps a collider tagged
            // zimen; all three children must exist.
            hitFlag = false;
            for (int i = 1; i <= 3; i++)
            {
                var c2s = Physics2D.OverlapPointAll(transform.Find("grc" + i.ToString()).position);
                foreach (Collider2D item in c2s)
                {
                    if (item.gameObject.tag == "zimen")
                        hitFlag = true;
                }
            }
            if (hitFlag)
            {
                an.SetBool("Jump", false);

                // Facing is flipped through localScale.x. On the rotated modes the sign is chosen
                // so the sprite faces the direction of travel in world space. Example: in muki 4
                // the local x is world left, so pushing right uses -1.
                if (muki == 0)
                {
                    if (Input.GetAxis("Horizontal") == 0)
                        an.SetBool("Run", false);
                    if (Input.GetAxis("Horizontal") < 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(-1, 1);
                    }
                    if (Input.GetAxis("Horizontal") > 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(1, 1);
                    }
                    // Jumping is only possible in muki 0 and 8; it sets y velocity to Jumppower.
                    if (Input.GetButtonDown("Jump"))
                    {

                        rd.velocity = new Vector2(rd.velocity.x, Jumppower);
                    }
                }

                if (muki == 2)
                {
                    if (Input.GetAxis("Vertical") == 0)
                        an.SetBool("Run", false);
                    if (Input.GetAxis("Vertical") < 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(-1, 1);
                    }
                    if (Input.GetAxis("Vertical") > 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(1, 1);
                    }
                }

                if (muki == 4)
                {
                    if (Input.GetAxis("Horizontal") == 0)
                        an.SetBool("Run", false);
                    if (Input.GetAxis("Horizontal") < 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(1, 1);
                    }
                    if (Input.GetAxis("Horizontal") > 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(-1, 1);
                    }

                }
                if (muki == 6)
                {
                    if (Input.GetAxis("Vertical") == 0)
                        an.SetBool("Run", false);
                    if (Input.GetAxis("Vertical") < 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(1, 1);
                    }
                    if (Input.GetAxis("Vertical") > 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(-1, 1);
                    }
                }
                if (muki == 8)
                {
                    if (Input.GetAxis("Horizontal") == 0)
                        an.SetBool("Run", false);
                    if (Input.GetAxis("Horizontal") < 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(-1, 1);
                    }
                    if (Input.GetAxis("Horizontal") > 0)
                    {
                        an.SetBool("Run", true);
                        transform.localScale = new Vector2(1, 1);
                    }

                    if (Input.GetButtonDown("Jump"))
                    {

                        rd.velocity = new Vector2(rd.velocity.x, Jumppower);
                    }
                }
            }
            else
            {
                // Runs after the muki blocks have rotated the body, so a player who is not
                // grounded ends each Update at 0 degrees.
                transform.rotation = Quaternion.Euler(0, 0, 0);
                an.SetBool("Jump", true);
            }
            #endregion

            #region はなしてないとき
            // Attachment is updated only when the forward ray found nothing; with a forward hit,
            // huretoru and timer keep their previous values.
            if (hitDown)
            {
                if (!hit)
                {
                    // N tags set hureteruN to true and S tags set it to false. The suffix picks
                    // muki with the same mapping as the forward ray.
                    if (hitDown.collider.tag == "N_l" | hitDown.collider.tag == "N_s" | hitDown.collider.tag == "N_r" | hitDown.collider.tag == "N_u")
                    {
                        timer += Time.deltaTime;
                        huretoru = true;
                        hureteruN = true;
                        if (hitDown.collider.tag == "N_l")
                        {
                            muki = 2;
                        }
                        if (hitDown.collider.tag == "N_s")
                        {
                            muki = 4;
                        }
                        if (hitDown.collider.tag == "N_r")
                        {
                            muki = 6;
                        }
                        if (hitDown.collider.tag == "N_u")
                        {
                            muki = 8;
                        }
                    }
                    else
                    if (hitDown.collider.tag == "S_l" | hitDown.collider.tag == "S_s" | hitDown.collider.tag == "S_r" | hitDown.collider.tag == "S_u")
                    {
                        huretoru = true;
                        timer += Time.deltaTime;
                        hureteruN = false;
                        if (hitDown.collider.tag == "S_l")
                        {
                            muki = 2;
                        }
                        if (hitDown.collider.tag == "S_s")
                        {
                            muki = 4;
                        }
                        if (hitDown.collider.tag == "S_r")
                        {
                            muki = 6;
                        }
                        if (hitDown.collider.tag == "S_u")
                        {
                            muki = 8;
                        }
                    }
                    else
                    {
                        // A hit below without a surface tag, or no hit at all, detaches the
                        // player.
                        huretoru = false;
                        timer = 0;
                    }
                }
            }
            else
            {
                huretoru = false;
                timer = 0;
            }
            if (huretoru)
            {
                // Example: 0.05 s after contact raylong is 0; from 0.1 s it is 10.
                if (timer < 0.1)
                {
                    raylong = 0f;
                }
                else
                {
                    raylong = 10f;
                }
            }
            else
            {
                raylong = 13;
            }
            #endregion
        }
        #region 向きによる方向
        // Grounded, the ray follows the body's facing, its local x times the flip. Airborne, it
        // uses x velocity, or input or facing when nearly still.
        if (hitFlag)
        {
            rayvect = transform.right * transform.localScale.x;
        }
        else
        {
            if (Mathf.Abs(rd.velocity.x) < 0.01)
            {
                if (Input.GetAxis("Horizontal") == 0)
                    rayvect = new Vector2(transform.localScale.x, 0);
                else
                    rayvect = new Vector2(Input.GetAxis("Horizontal"), 0);
            }
            // At exactly 0.01 neither branch runs, and rayvect keeps last frame's value.
            if (Mathf.Abs(rd.velocity.x) > 0.01)
            {
                rayvect = new Vector2(rd.velocity.x, 0);
            }
        
        }
        #endregion
    }

    void FixedUpdate()
    {
        // Death: with the collider off and a downward force of 320, the player falls through
        // everything.
        if (deaing)
        {
            an.SetBool("Dead", true);
            rd.AddForce(-Vector2.up * 320, ForceMode2D.Force);
            cc.enabled = false;
            // Respawn once y is more than 111 below the nearest multiple of 240. Example: y = -115
            // gives 0 - 110 > -114, which is true.
            if (Mathf.RoundToInt(transform.position.y / 240) * 240 - 110 > transform.position.y + 1)
            {
                rd.velocity = Vector2.zero;
                transform.position = new Vector2(resetpoint.x, resetpoint.y-8);
                an.SetBool("Dead", false);
                deaing = false;
            }
        }
        else
        {
            // A pull of 440 along the body's down: world down in muki 0, toward the surface once
            // rotated.
            rd.AddForce(-transform.up * 440, ForceMode2D.Force);
        }
        
    }

    /// <summary>
    /// Runs each physics step inside a pole trigger. It holds vertical speed at 32 upward and snaps
    /// x to the pole until a throw sets hanare.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        //アップ
        if (collision.tag == "movehasira")
        {
            rd.velocity = new Vector2(rd.velocity.x, 32);
            an.SetBool("bou", true);

           
            // Multiplies suiheitime by (1 - 8 × Time.deltaTime). With a 0.02 s step that is 0.84
            // per step, so 2 drops below 0.01 in about 31 steps.
            suiheitime = suiheitime - Time.deltaTime * suiheitime * 8;
            // A press sets the window and passes the check just below in the same step, throwing
            // the player at (96, 0). If both presses are latched, the left throw runs last and
            // wins.
            if (migiDown)
            {
                suiheitime = 2;
            }
            if (suiheitime > 0.01)
            {
                if (migiDown)
                {
                    hanare = true;
                    rd.velocity = new Vector2(96, 0);
                }
            }
            if (hidariDown)
            {
                suiheitime = -2;
            }
            if (suiheitime < -0.01)
            {
                if (hidariDown)
                {
                    hanare = true;
                    rd.velocity = new Vector2(-96, 0);
                }
            }

            // Clearing the latches here means each press drives at most one pole step.
            migiDown = hidariDown = false;

            // Only x is snapped, so the y velocity set above still carries the player along the
            // pole.
            if (!hanare)
                transform.position = new Vector2(collision.gameObject.transform.position.x, transform.position.y);

        }
        //ダウン
        if (collision.tag == "hasiraDown")
        {
            // Same handling as movehasira, but it carries the player down at 32.
            rd.velocity = new Vector2(rd.velocity.x, -32);
            an.SetBool("bou", true);

            suiheitime = suiheitime - Time.deltaTime * suiheitime * 8;
            if (migiDown)
            {
                suiheitime = 2;
            }
            if (suiheitime > 0.01)
            {
                if (migiDown)
                {
                    hanare = true;
                    rd.velocity = new Vector2(96, 0);
                }
            }
            if (hidariDown)
            {
                suiheitime = -2;
            }
            if (suiheitime < -0.01)
            {
                if (hidariDown)
                {
                    hanare = true;
                    rd.velocity = new Vector2(-96, 0);
                }
            }
            migiDown = hidariDown = false;

            if (!hanare)
                transform.position = new Vector2(collision.gameObject.transform.position.x, transform.position.y);
        }


    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving either kind of pole ends the pole animation.
        if (collision.tag == "movehasira")
        {
            an.SetBool("bou", false);
        }

        if (collision.tag == "hasiraDown")
        {
            an.SetBool("bou", false);
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {

        // Entering a pole drops any surface mode and clears throw state and stale presses, so a
        // press made before touching the pole cannot throw the player.
        if (collision.tag == "movehasira")
        {
            muki = 0;
            hanare = false;
            suiheitime = 0;
            migiDown = hidariDown = false;
        }
        if (collision.tag == "hasiraDown")
        {
            muki = 0;
            hanare = false;
            suiheitime = 0;
            migiDown = hidariDown = false;
        }
        if (collision.tag == "Savepoint")
        {
            resetpoint = collision.gameObject.transform.position;
        }


        // An upward kick of 160 starts the death; the downward force in FixedUpdate then drops the
        // player.
        if(collision.tag == "dead")
        {
            deaing = true; 
            rd.velocity = new Vector2(0, 160);

        }
    }



}
