/*
 * Works out a displacement each frame on the owning client and sends it to the server as a
 * command. The server relays it as an RPC, so every client moves its CharacterController by the
 * same vector. The displacement comes from input, gravity, pad surfaces and wall-running. Update
 * runs its steps in order: ground check, pad modifier, modifier decay, wall check, wall-run start,
 * jump, then either normal or wall-run motion. velocity persists between frames. After a run ends,
 * wallRunTimer blocks running on the same wall until it counts down to zero.
 */
using UnityEngine;
using Mirror;

public class playerMovement : NetworkBehaviour
{
    public CharacterController controller;
    public Transform camera;

    private Vector3 velocity;

    public float moveSpeed = 12f;
    public float moveModifier = 1f;
    public float moveModifierMax = 2f;
    public float moveModifierDef = 1f;
    public float moveModifierMin = 0.5f;
    public float gravity = -9.81f;
    public float jumpHeight = 1.5f;

    public Transform groundCheck;
    public float groundDistance = 0.4f;
    public LayerMask groundMask;
    public LayerMask jumpPadMask;
    public LayerMask slowPadMask;
    private bool isGrounded;

    #region Collision Detection
    [Space(5)]
    public LayerMask wallMask;
    private bool isWallRight;
    private bool isWallLeft;
    private bool isWallRunning;
    public float wallRunGravity = -3f;
    public float maxWallRunCameraTilt;
    public float wallRunCameraTilt;
    public Transform orientation;
    public float wallRunTimerMax = 2f;
    public float wallRunTimer;
    private GameObject lastWall;
    private Vector3 lastWallDir;
    #endregion

    // Update is called once per frame
    [Client]
    void Update()
    {
        Vector3 move = new Vector3(0, 0, 0);

        if (!(hasAuthority)) return;

        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

        // Slow pads are checked first, so they win over jump pads. A pad only sets the modifier,
        // and the decay below brings it back.
        if (Physics.OverlapSphere(groundCheck.position, groundDistance, slowPadMask).Length > 0)
        {
            moveModifier = moveModifierMin;
        }
        else
        {
            if (Physics.OverlapSphere(groundCheck.position, groundDistance, jumpPadMask).Length > 0)
            {
                moveModifier = moveModifierMax;
            }
        }

        if (isGrounded)
        {
            wallRunTimer = 0;
            StopWallRun();
        }

        // A small downward speed, instead of zero, keeps the controller pressed onto the ground.
        if (isGrounded && velocity.y < 0)
        {
            velocity.y = -2f;
        }

        // The modifier drifts back to its default at 0.5 per second. From 2 it takes two seconds
        // to reach 1, and from 0.5 it takes one second. The inner clamps stop it from
        // overshooting.
        if (moveModifier != moveModifierDef)
        {
            if (moveModifier > moveModifierDef)
            {
                moveModifier -= (0.500f / 1) * Time.deltaTime;
                if (moveModifier < moveModifierDef)
                {
                    moveModifier = moveModifierDef;
                }
            }
            else
            {
                if (moveModifier < moveModifierDef)
                {
                    moveModifier += (0.500f / 1) * Time.deltaTime;
                    if (moveModifier > moveModifierDef)
                    {
                        moveModifier = moveModifierDef;
                    }
                }

            }

        }
        CheckForWall();
        WallRunInput();
        Jump();
        // This check follows Jump, so a wall jump that ends the run in this frame already uses the
        // normal branch.
        if (!(isWallRunning))
        {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");
        Vector3 xzMove = transform.right * x + transform.forward * z;
            velocity.y += gravity * Time.deltaTime;
            move += xzMove * moveSpeed * moveModifier * Time.deltaTime;
            move += velocity * Time.deltaTime;

            // The cooldown counts down only while not wall-running. It is clamped to exactly zero
            // because StartWallRun compares it with zero.
            if (wallRunTimer > 0)
            {
                wallRunTimer -= Time.deltaTime;
            }
            if (wallRunTimer < 0)
            {
                wallRunTimer = 0;
            }
        }
        else
        {
            //WallRunning
            Vector3 wallDir = GetClosestWall();

            // These are the wall direction turned 90 degrees either way, giving the two directions
            // along the wall. For a wallDir of (1,0,0), xWall is (0,0,1) and xWar is (0,0,-1).
            Vector3 xWall = new Vector3(-wallDir.z, wallDir.y, wallDir.x);
            Vector3 xWar = new Vector3(wallDir.z, wallDir.y, -wallDir.x);
            Vector3 xjWall = new Vector3(0, 0, 0);

            // Between unit vectors, a distance under 1.15 means an angle under about 70 degrees to
            // the facing direction. If neither side matches, the side nearer last frame's
            // direction is kept.
            if (Vector3.Distance(xWall, orientation.forward) < 1.15f)
            {
                xjWall = xWall;
            }
            else
            {
                if (Vector3.Distance(xWar, orientation.forward) < 1.15f)
                {
                    xjWall = xWar;
                }
                else
                {
                    if (Vector3.Distance(xWall, lastWallDir) < Vector3.Distance(xWar, lastWallDir))
                    {
                        xjWall = xWall;
                    }
                    else
                    {
                        xjWall = xWar;
                    }
                }
            }

            //move downwards
            velocity.y += wallRunGravity * Time.deltaTime;
            move += xjWall * moveSpeed * moveModifier * Time.deltaTime;
            move += velocity * Time.deltaTime;

            // Half the run speed pushes toward the wall, which keeps the player against it.
            move += wallDir * (moveSpeed * moveModifier) / 2 * Time.deltaTime;

            lastWallDir = xjWall;
        }

        // The owner also moves only when the relayed RPC arrives.
        CmdMove(move);
    }

    [Command]
    void CmdMove(Vector3 move)
    {
        RpcMove(move);
    }

    [ClientRpc]
    void RpcMove(Vector3 move)
    {
        controller.Move(move);
    }


    #region Jumpy Jump
    void Jump()
    {
        if (Input.GetButtonDown("Jump") && isGrounded && !(isWallRunning))
        {
            // This solves v = sqrt(2gh). With a height of 1.5 and gravity of -9.81, it gives about
            // 5.42 upward.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
        }
        if (Input.GetButtonDown("Jump") && isWallRunning)
        {
            //wall jump
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            Vector3 wallDir = Vector3.zero;
            if (isWallRight)
            {
                wallDir = -orientation.right;
            }
            else if (isWallLeft)
            {
                wallDir = orientation.right;
            }
            // The push away from the wall goes straight to controller.Move on this client instead
            // of through CmdMove.
            controller.Move(wallDir * moveSpeed * moveModifier * Time.deltaTime);
            StopWallRun();
        }
    }
    #endregion

    #region Wall Run
    void WallRunInput()
    {
        if (isGrounded) { return; }
        // && binds tighter than ||, so a run starts when pressing right toward a right wall or
        // left toward a left wall.
        if (Input.GetAxis("Horizontal") > 0 && isWallRight || Input.GetAxis("Horizontal") < 0 && isWallLeft)
        {
            if (!(isWallRunning))
            {
                StartWallRun();
            }
        }
    }

    void StartWallRun()
    {
        lastWallDir = orientation.forward;
        // Takes the first wall collider within one unit, so at least one must be found.
        GameObject obj = Physics.OverlapSphere(transform.position, 1, wallMask)[0].gameObject;
        // Running again on the same wall needs the cooldown at zero. A new wall starts at once and
        // becomes lastWall.
        if (lastWall == obj)
        {
            if (!(wallRunTimer == 0)) 
            { 
                
                return;
            }
        } else
        {
            lastWall = obj;
        }
        Debug.Log("WE ARE FUCKIGN HERE");
        isWallRunning = true;
    }

    void StopWallRun()
    {
        // The cooldown is armed only when a run was actually in progress.
        if (isWallRunning)
        {
            wallRunTimer = wallRunTimerMax;
        }
        isWallRunning = false;
    }

    void CheckForWall()
    {
        // Each side casts three one-unit rays: straight sideways, diagonally forward and
        // diagonally back.
        isWallLeft = Physics.Raycast(transform.position, -orientation.right, 1f, wallMask) || 
            Physics.Raycast(transform.position, -orientation.right + orientation.forward, 1f, wallMask) ||
            Physics.Raycast(transform.position, -orientation.right + -orientation.forward, 1f, wallMask);

        isWallRight = Physics.Raycast(transform.position, orientation.right, 1f, wallMask) ||
                Physics.Raycast(transform.position, orientation.right + orientation.forward, 1f, wallMask) ||
                Physics.Raycast(transform.position, orientation.right + -orientation.forward, 1f, wallMask); 
        if (!(isWallRight || isWallLeft))
        {
            StopWallRun();
        }
    }


    Vector3 GetClosestWall()
    {
        float angle = 0;
        float closestDist = 100f;
        Vector3 closestWall = new Vector3();
        // Sixty rays 6 degrees apart cover a full circle, and angle 0 points along world +z. The
        // result is the direction of the nearest hit, or the zero vector if nothing is within one
        // unit.
        for (int i = 0; i < 60; i++)
        {
            float xVal = Mathf.Sin(angle);
            float zVal = Mathf.Cos(angle);
            angle += 6f * (Mathf.PI / 180);

            Vector3 direction = new Vector3(xVal, 0, zVal);
            if (Physics.Raycast(transform.position, direction, out RaycastHit hit, 1f, wallMask))
            {
                if (hit.distance < closestDist)
                {
                    closestDist = hit.distance;
                    closestWall = direction;
                }
            }
        }
        // 100 works as an unset marker, because hits are never farther than one unit.
        if (closestDist != 100f)
        {
            Debug.DrawLine(transform.position, closestWall + transform.position, Color.red, 0.5f, true);
        }
        return closestWall;
    }
    #endregion
}
