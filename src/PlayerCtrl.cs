/*
 * Moves the player each frame through the PlayerController component, using keyboard, on-screen
 * joystick and jump button input. Update turns input into x and z speeds and maps them onto world
 * axes by CamCtrl.currentViewPosition. It caps the horizontal speed, applies jumping and gravity,
 * with signs mirrored under CamCtrl.AntiGravity, and calls controller.Move only while isActive.
 * DisablePlayer hides the player and reloads the scene. AlignPlayerPosition picks one of the
 * GroundDetector's current blocks and starts CompleteAlignment, which snaps the player onto it.
 * CompleteAlignment then either places the player and restores control and ground detection, or
 * kills the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerCtrl : MonoBehaviour
{
    [Header("TopDown Movement Properties")]
    public float MoveSpeed_TopDown = 0f;
    public float Acceleration_TopDown = 0f;
    public float InverseAcceleration_TopDown = 0f;
    public float StaticAcceleration_TopDown = 0f;

    public GameObject DeathParticle;
    public Joystick joystick;
    public JoyButton joyButton;

    // 사이드모드 속도 관련 변수
    [Header("Side Movement Properties")]
    public float MoveSpeed_Side = 15f;
    public float Acceleration_Side = 0.3f;
    public float InverseAcceleration_Side = 0.9f;
    public float StaticAcceleration_Side = 1.5f;

    // 점프 관련 변수
    [Header("Jump & Gravity Properties")]
    public float JumpVelocity = 14f;
    public float AdditiveJumpVelocity = 5f;
    /// <summary>
    /// Gravity applies while rising or at rest, FallingGravity while moving toward the ground; both
    /// change velocity.y per second and flip sign under AntiGravity.
    /// </summary>
    public float Gravity = -20f;
    public float FallingGravity = -3f;

    // 사이드, 탑뷰 공통 다른 스크립트에서 참조하는 변수
    
    // 실제 플레이어의 움직임 관련 변수
    [HideInInspector] public float MoveSpeed = 15f;
    /// <summary>
    /// Acceleration applies when input matches the current direction or speed is zero,
    /// InverseAcceleration when input opposes it, StaticAcceleration when there is no input; all
    /// are per-second changes to x or z.
    /// </summary>
    [HideInInspector] public float Acceleration = 0.3f;
    [HideInInspector] public float InverseAcceleration = 0.9f;
    [HideInInspector] public float StaticAcceleration = 1.5f;

    /// <summary>
    /// x and z are speeds along the screen's horizontal and vertical input axes, held within
    /// -MoveSpeed to MoveSpeed; Update maps them onto world axes for the current view.
    /// </summary>
    private float x; // 플레이어의 x축방향 velocity
    private float y; // 플레이어의 y축방향 velocity
    private float z; // 플레이어의 z축방향 velocity

    [HideInInspector] public bool isGrounded = true; // 플레이어가 지면에 닿아있는지 판단
    /// <summary>
    /// Only x and z are written from input; y carries jump and gravity and passes through the
    /// horizontal cap unchanged.
    /// </summary>
    public Vector3 velocity; // 플레이어가 지금 몇의 속력으로 움직이고 있는지 알려주는 벡터
    private Vector3 moveDirection; // 플레이어 이동방향

    private Rigidbody rb; // 플레이어의 Rigidbody
    [HideInInspector] public bool isActive = true; // 플레이어가 살아서 조작 가능한 상태인지 판단하는 변수
    private Transform tr; // 플레이어의 Transform

    /// <summary>
    /// Set when a jump starts and cleared on key or button release; it gates the
    /// hold-to-rise-further boost.
    /// </summary>
    private bool continuousJumpKey; // 계속 점프 키를 누르고 있는지 판단하는 변수

    private GroundDetector groundDetector;
    private CamCtrl camCtrl;
    private PlayerController controller;
    /// <summary>
    /// Finds GroundDetector and CamRotation by object name and the first JoyButton in the scene;
    /// Update uses controller, joystick and joyButton every frame, so all must exist.
    /// </summary>
    void Start()
    {
        x = 0f;
        z = 0f;
        velocity.y = 0f;
        
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();

        groundDetector = GameObject.Find("GroundDetector").GetComponent<GroundDetector>();
        camCtrl = GameObject.Find("CamRotation").GetComponent<CamCtrl>();
        controller = GetComponent<PlayerController>();
        joyButton = FindObjectOfType<JoyButton>();
    }

    void Update()
    {
        // This runs before gravity is added, so a player resting on the ground gets velocity.y =
        // Gravity * deltaTime each frame, e.g. -20 * 0.02 = -0.4. That is a small push toward the
        // ground, not a fall that keeps growing.
        if (controller.collisions.above || controller.collisions.below || !isActive) // 플레이어의 상하방향 감지가 감지가 되거나, 플레이어가 조작할 수 없는 상태라면
        {
            velocity.y = 0;
        }

        // Under AntiGravity the ground is the "above" side. isGrounded is set true here and by
        // JumpCollider, and set false only by a jump.
        if (CamCtrl.AntiGravity ? controller.collisions.above : controller.collisions.below) // 플레이어가 땅에 있다면
        {
            isGrounded = true;
        }

        // 플레이어 조작
        if (Input.GetAxisRaw("Horizontal") > 0 || joystick.inputVector.x > 0.3f )
        {
            // Keyboard input, or a stick deflection beyond 0.3, counts as input; inside ±0.3 the
            // stick counts as centred. With the default Acceleration of 0.3 and a 0.02 s frame, x
            // grows by 0.006 per frame.
            if (x >= 0f)
            {
                x = Mathf.Clamp(x + Acceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
            else // 플레이어가 우측으로 키입력을 받았으나, 왼쪽으로 가고있는 중이었다면
            {
                // Input against the current motion uses InverseAcceleration, so reversing can
                // brake at a different rate than speeding up.
                x = Mathf.Clamp(x + InverseAcceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
        }
        else if (Input.GetAxisRaw("Horizontal") < 0 || joystick.inputVector.x < -0.3f)
        {
            if (x <= 0f)
            {
                x = Mathf.Clamp(x - Acceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
            else // 플레이어가 좌측으로 키입력을 받았으나, 우측으로 가고있는 중이었다면
            {
                x = Mathf.Clamp(x - InverseAcceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
        }
        else
        {
            if (x > 0f)
            {
                // With no input, speed decays and the clamp stops it at zero: x = 0.01,
                // StaticAcceleration 1.5 and a 0.02 s frame give 0.01 - 0.03 = -0.02, clamped to
                // 0, so the sign never flips.
                x = Mathf.Clamp(x - StaticAcceleration * Time.deltaTime, 0f, MoveSpeed);
            }
            else if (x < 0f)
            {
                x = Mathf.Clamp(x + StaticAcceleration * Time.deltaTime, -MoveSpeed, 0f);
            }
        }

        // Any side contact, or an inactive player, drops x to zero at once; z is not reset here.
        if (controller.collisions.left || controller.collisions.right || controller.collisions.front || controller.collisions.back || !isActive)
        {
            x = 0;
        }

        // z follows the same rules as x, using the Vertical axis and the stick's y value.
        if (Input.GetAxisRaw("Vertical") > 0 || joystick.inputVector.y > 0.3f)
        {
            if (z >= 0f)
            {
                z = Mathf.Clamp(z + Acceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
            else // 플레이어가 위쪽으로 키입력을 받았으나, 아래쪽으로 가고있는 중이었다면
            {
                z = Mathf.Clamp(z + InverseAcceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }

        }
        else if (Input.GetAxisRaw("Vertical") < 0 || joystick.inputVector.y < -0.3f)
        {
            if (z <= 0f)
            {
                z = Mathf.Clamp(z - Acceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
            else // 플레이어가 아래쪽으로 키입력을 받았으나, 위쪽으로 가고있는 중이었다면
            {
                z = Mathf.Clamp(z - InverseAcceleration * Time.deltaTime, -MoveSpeed, MoveSpeed);
            }
        }
        else
        {
            if (z > 0f)
            {
                z = Mathf.Clamp(z - StaticAcceleration * Time.deltaTime, 0f, MoveSpeed);
            }
            else if (z < 0f)
            {
                z = Mathf.Clamp(z + StaticAcceleration * Time.deltaTime, -MoveSpeed, 0f);
            }
        }

        // 현재 화면에 따라 움직임 값을 변형해준다.
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            // front uses x as world x and back mirrors it; right uses x as world z and left
            // mirrors it. In up and down views x stays world x and z becomes world z, mirrored in
            // down. Example: in the left view, x = 5 gives velocity.z = -5.
            velocity.x = CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front ? x : -x;
        }
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right)
        {
            velocity.z = CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right ? x : -x;
        }
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down)
        {
            velocity.x = x;
            velocity.z = CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up ? z : -z;
        }

        // Clears the world axis that input does not drive in side views, so z input has no effect
        // there and a value left from an up or down view does not carry over.
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            velocity.z = 0;
        }
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right)
        {
            velocity.x = 0;
        }
        // velocity 변수의 크기 조절
        Vector3 temp = velocity;
        // Caps only the horizontal speed at MoveSpeed and keeps y. In an up view with x = z = 15,
        // the length 21.2 is scaled to 15, about 10.6 per axis, so diagonal movement is no faster.
        Vector3 temp2 = velocity;
        temp.y = 0;
        velocity = temp.normalized * Mathf.Clamp(temp.magnitude, 0, MoveSpeed);
        velocity.y = temp2.y;

        // 점프키를 누르고 있다면
        if (Input.GetKey(KeyCode.Space) || joyButton.pressed)
        {
            // While jump is held after a jump and the player still moves away from the ground,
            // AdditiveJumpVelocity per second is added to that speed. The sign is flipped under
            // AntiGravity.
            if (continuousJumpKey && !isGrounded)
            {
                if (CamCtrl.AntiGravity ? velocity.y < 0f : velocity.y > 0f)
                {
                    velocity.y += AdditiveJumpVelocity * (CamCtrl.AntiGravity ? -1 : 1) * Time.deltaTime;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Space) || joyButton.buttonDown)
        {
            // A jump starts only from the ground, and never in the up or down views, where input
            // already drives both x and z.
            if (isGrounded && CamCtrl.currentViewPosition != CamCtrl.ViewPosition.up &&
                CamCtrl.currentViewPosition != CamCtrl.ViewPosition.down)
            {
                // Under AntiGravity the jump goes along negative y, e.g. -14 with the default
                // JumpVelocity.
                velocity.y = JumpVelocity;
                if (CamCtrl.AntiGravity)
                {
                    velocity.y *= -1;
                }

                isGrounded = false;
                continuousJumpKey = true;

                // Only the jump button's down flag is consumed here, and only when a jump actually
                // starts.
                if (joyButton.buttonDown)
                {
                    joyButton.buttonDown = false;
                }
            }

        }

        // Releasing ends the hold boost for the rest of this jump; pressing again in mid-air
        // cannot restore it, because a jump start needs isGrounded.
        if (Input.GetKeyUp(KeyCode.Space) || joyButton.buttonUp)
        {
            continuousJumpKey = false;
            if (joyButton.buttonUp)
            {
                joyButton.buttonUp = false;
            }
        }
        // Normally a falling player (velocity.y < 0) gets FallingGravity and any other gets
        // Gravity; under AntiGravity the test uses velocity.y > 0 and the result is negated.
        // Example: rising at 14 with a 0.02 s frame gives 14 - 20 * 0.02 = 13.6; under
        // AntiGravity, -14 becomes -14 + 0.4 = -13.6.
        velocity.y += (CamCtrl.AntiGravity ? velocity.y > 0f ? FallingGravity : Gravity : velocity.y < 0f ? FallingGravity : Gravity) * (CamCtrl.AntiGravity ? -1 : 1) * Time.deltaTime;
        
        // An inactive player still has velocity updated but is not moved.
        if (isActive)
        {
            controller.Move(velocity * Time.deltaTime);
        }
    }


    /// <summary>
    /// Does nothing once the stage is cleared. Otherwise it spawns DeathParticle, hides this mesh
    /// and the object named Sphere, stops Update from moving the player, and reloads the current
    /// scene one second later through Re0.
    /// </summary>
    public void DisablePlayer() // 플레이어가 죽을 시 비활성화하는 함수
    {
        // 게임오버될 때 이펙트
        if (!GameManager.stageClear)
        {
            Instantiate(DeathParticle, transform.position, Quaternion.identity);

            transform.GetComponent<MeshRenderer>().enabled = false; // 플레이어의 메쉬 비활성화
            isActive = false; // 플레이어가 죽어 비활성화됨
            GameObject.Find("Sphere").GetComponent<MeshRenderer>().enabled = false;
            StartCoroutine(Re0());
        }
    }

    IEnumerator Re0()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the reload waits until time
        // runs again.
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Undoes DisablePlayer's hiding and isActive flag; it does not stop a Re0 reload already
    /// started or reset velocity.
    /// </summary>
    public void EnablePlayer() // 플레이어를 킬 시 게임 세팅을 초기화하는 함수
    {
        transform.GetComponent<MeshRenderer>().enabled = true; // 플레이어의 메쉬 활성화
        isActive = true; // 플레이어가 리스폰되어 활성화됨

        GameObject.Find("Sphere").GetComponent<MeshRenderer>().enabled = true;
    }

    public Vector3 GetMoveDirection() // 플레이어 실제 방향 Getter 메소드
    {
        return moveDirection;
    }

    public void AlignPlayerPosition() // 플레이어가 다른 보드판으로 넘어갈 때 플레이어의 좌표를 정렬해주는 함수
    {
        // With no colliding blocks nothing happens and no alignment starts.
        if (groundDetector.currentCollidingBlocks.Count > 0)
        {
            // 보드판이 넘어가기 전에 어떠한 보드판에 있었는지를 기록
            CamCtrl.ViewPosition tempViewPos = CamCtrl.previousViewPosition;

            // ★★★일단 첫 요소를 가장 외곽의 요소라고 가정, 그리고 현재까지 기록된 외곽의 요소보다 멀면 갱신,이전 뷰 방향과 상반되는 쪽의 가장 멀리 있는 요소를 찾는다.
            Transform outermostPlatform = groundDetector.currentCollidingBlocks[0];
            // Each branch below resets this to plus or minus infinity before scanning, so the
            // first block always replaces it. If no branch runs, the first block stays selected.
            float outermostValue = 0f;
            // Every case uses one rule keyed on the previous view: up picks the highest y, down
            // the lowest y, right the highest x, left the lowest x, front the lowest z, back the
            // highest z. For example, after moving from up to front with blocks at y = 3, 7 and 5,
            // the block at 7 is chosen. Comparisons are strict, so on a tie the earlier block in
            // the list wins.
            switch (CamCtrl.currentViewPosition)
            {
                case CamCtrl.ViewPosition.front:
                    if (tempViewPos == CamCtrl.ViewPosition.up)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.down)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }

                    if (tempViewPos == CamCtrl.ViewPosition.right)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.left)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
                case CamCtrl.ViewPosition.back:
                    if (tempViewPos == CamCtrl.ViewPosition.up)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.down)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }

                    if (tempViewPos == CamCtrl.ViewPosition.right)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.left)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
                // The up and down cases test the previous view only against front, back, right and
                // left; a previous up or down view matches nothing and keeps the first block.
                case CamCtrl.ViewPosition.up:

                    if (tempViewPos == CamCtrl.ViewPosition.front)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.back)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }

                    if (tempViewPos == CamCtrl.ViewPosition.right)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.left)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
                case CamCtrl.ViewPosition.down:
                    if (tempViewPos == CamCtrl.ViewPosition.front)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.back)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }

                    if (tempViewPos == CamCtrl.ViewPosition.right)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.left)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.x)
                            {
                                outermostValue = block.position.x;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
                // The right and left cases test the previous view against front, back, up and
                // down; a previous right or left view keeps the first block.
                case CamCtrl.ViewPosition.right:
                    if (tempViewPos == CamCtrl.ViewPosition.front)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.back)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    if (tempViewPos == CamCtrl.ViewPosition.up)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.down)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
                case CamCtrl.ViewPosition.left:

                    if (tempViewPos == CamCtrl.ViewPosition.front)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.back)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.z)
                            {
                                outermostValue = block.position.z;
                                outermostPlatform = block;
                            }
                        }
                    }
                    if (tempViewPos == CamCtrl.ViewPosition.up)
                    {
                        outermostValue = Mathf.NegativeInfinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue < block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    else if (tempViewPos == CamCtrl.ViewPosition.down)
                    {
                        outermostValue = Mathf.Infinity;
                        foreach (Transform block in groundDetector.currentCollidingBlocks)
                        {
                            if (outermostValue > block.position.y)
                            {
                                outermostValue = block.position.y;
                                outermostPlatform = block;
                            }
                        }
                    }
                    break;
            }

            // The block is chosen now; the snap, the check and the return of control happen in
            // CompleteAlignment over the following frames.
            StartCoroutine(CompleteAlignment(outermostPlatform));
        }
    }

    IEnumerator CompleteAlignment(Transform outermost)
    {
        // Layer mask with only bit 14 set, so the raycasts below hit only objects on layer 14.
        int blocks = 1 << 14;
        // Snaps one unit from the block's centre along the player's up, or along its down under
        // AntiGravity.
        transform.position = outermost.position + (CamCtrl.AntiGravity ? -1 : 1) * transform.up;
        // Captured before the wait, so any movement during it is discarded when this position is
        // written back.
        Vector3 realPosition = transform.position;

        RaycastHit hit;
        bool deathSen = false;
        // Casts 150 units along the view's depth: both ways along z for front and back and both
        // ways along x for right and left, but only upward for up and only downward for down. Any
        // hit marks the player to die instead of being placed.
        switch (CamCtrl.currentViewPosition)
        {
            case CamCtrl.ViewPosition.front:
                if (Physics.Raycast(transform.position, Vector3.forward, out hit, 150f, blocks) || Physics.Raycast(transform.position, Vector3.back, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            case CamCtrl.ViewPosition.back:
                if (Physics.Raycast(transform.position, Vector3.forward, out hit, 150f, blocks) || Physics.Raycast(transform.position, Vector3.back, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            case CamCtrl.ViewPosition.up:
                if (Physics.Raycast(transform.position, Vector3.up, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            case CamCtrl.ViewPosition.down:
                if (Physics.Raycast(transform.position, Vector3.down, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            case CamCtrl.ViewPosition.right:
                if (Physics.Raycast(transform.position, Vector3.left, out hit, 150f, blocks) || Physics.Raycast(transform.position, Vector3.right, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            case CamCtrl.ViewPosition.left:
                if (Physics.Raycast(transform.position, Vector3.left, out hit, 150f, blocks) || Physics.Raycast(transform.position, Vector3.right, out hit, 150f, blocks))
                {
                    deathSen = true;
                    break;
                }
                break;
            default:
                break;
        }
        // The check happens before this 1.6 s wait, so blocks that appear or vanish during the
        // wait do not change the outcome.
        yield return new WaitForSeconds(1.6f);
        if (!deathSen)
        {
            // Keeps the snapped coordinates except the view's depth coordinate, which is set to
            // the fixed value for each case, e.g. front gives z = -49.5.
            switch (CamCtrl.currentViewPosition)
            {
                case CamCtrl.ViewPosition.front:
                    realPosition.z = -49.5f;
                    transform.position = realPosition;
                    break;
                case CamCtrl.ViewPosition.back:
                    realPosition.z = 49.5f;
                    transform.position = realPosition;
                    break;
                case CamCtrl.ViewPosition.up:
                    realPosition.y = 50.5f;
                    transform.position = realPosition;
                    break;
                case CamCtrl.ViewPosition.down:
                    realPosition.y = -50.5f;
                    transform.position = realPosition;
                    break;
                case CamCtrl.ViewPosition.right:
                    realPosition.x = 49.5f;
                    transform.position = realPosition;
                    break;
                case CamCtrl.ViewPosition.left:
                    realPosition.x = -49.5f;
                    transform.position = realPosition;
                    break;
                default:
                    break;
            }
            yield return new WaitForSeconds(0.05f);
            // In up and down views the camera goes exactly onto the player; other views add
            // gravityOffset.
            camCtrl.transform.position = transform.position +
                                         (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up ||
                                          CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down
                                             ? Vector3.zero
                                             : camCtrl.gravityOffset); // 카메라의 위치를 플레이어를 중심으로 다시 정렬한다.
            yield return new WaitForSeconds(0.05f);
            // Only after the camera has moved does isActive let Update move the player again, and
            // ground detection is turned back on.
            isActive = true;
            groundDetector.detectionActive = true;
        }
        else
        {
            // A blocked placement kills the player 2.11 s after alignment began (1.6 plus 0.51);
            // DisablePlayer then reloads the scene one second later.
            yield return new WaitForSeconds(0.51f);
            DisablePlayer();
        }
    }
}
