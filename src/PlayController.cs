/*
 * Turns on-screen joystick and pointer input into commands on the PlayCharacter handed to
 * SetCharacter, following the ControlMode. In pad mode, Update polls the left stick for movement
 * and the right stick for aiming every frame. In touch and pad modes, a finished drag on a stick
 * attacks through OnDragEnd. In wasd mode, a pointer press raycasts onto the floor and attacks at
 * the hit point, and release stops the attack. Both sticks start hidden until SetCharacter or a
 * mode-select call shows them, and joystick guides change only while the user's battle count is
 * zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayController : MonoBehaviourSingleton<PlayController>, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    [SerializeField]
    private ControlMode controlMode = ControlMode.wasd;

    [SerializeField]
    private GameObject m_inpul_left = null;
    [SerializeField]
    private GameObject m_inpul_Right = null;
    [SerializeField]
    private GameObject ButtonAttack = null;
    [SerializeField]
    private GameObject ButtonJump = null;

    [SerializeField]
    private GameObject leftGuide = null;
    [SerializeField]
    private GameObject rightGuide = null;

    [SerializeField]
    private Image rightPadState = null;

    // Use this for initialization
    void Awake() {

    }

    void Start() {
        m_inpul_left.SetActive(false);
        m_inpul_Right.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

        // Nothing runs here in the other modes or before SetCharacter; their input arrives through
        // drag-end callbacks and pointer events instead.
        if (controlMode == ControlMode.pad && character != null) {
            move = Vector3.forward * m_inpul_left.GetComponent<MobileInputController>().Vertical + Vector3.right * m_inpul_left.GetComponent<MobileInputController>().Horizontal;


            // 캐릭터를 제어
            if (move.magnitude < 0.05f) {
                // Stick readings under 0.05 in length count as released, which absorbs small drift
                // around the centre.
                character.OnStand();

                // 조이스틱 가이드
                if (Immortal<UserDataManager>.instance.GetBattleCount() == 0)
                    leftGuide.SetActive(true);

            } else {
                // Rotates the stick vector by the camera's yaw so pushing up moves away from the
                // camera, then caps its length at 1. For example, (0.8, 0.8) has length about 1.13
                // and becomes about (0.71, 0, 0.71), while (0.3, 0.4) keeps length 0.5.
                move = Quaternion.Euler(0, MonoBehaviourSingleton<PlayCameraController>.instance.GetCamera.transform.rotation.eulerAngles.y, 0) * move;
                move = move.magnitude > 1 ? move.normalized : move;

                character.OnMove(move);

                // 조이스틱 가이드
                if (Immortal<UserDataManager>.instance.GetBattleCount() == 0)
                    leftGuide.SetActive(false);
            }


            // The aim vector goes to OnAim unrotated and uncapped, near-zero readings included,
            // unlike the move vector.
            move = Vector3.forward * m_inpul_Right.GetComponent<MobileInputController>().Vertical + Vector3.right * m_inpul_Right.GetComponent<MobileInputController>().Horizontal;
            character.OnAim(move);

            if (move.magnitude < 0.05f) {
                // 조이스틱 가이드
                if (Immortal<UserDataManager>.instance.GetBattleCount() == 0)
                    rightGuide.SetActive(true);
            }
            else {
                // 조이스틱 가이드
                if (Immortal<UserDataManager>.instance.GetBattleCount() == 0)
                    rightGuide.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Disabling also hides both sticks; enabling does not bring them back, which SetCharacter or a
    /// mode-select call does.
    /// </summary>
    public void SetEnable(bool enable) {
        gameObject.SetActive(enable);


        if (enable == false) {
            m_inpul_left.SetActive(false);
            m_inpul_Right.SetActive(false);
        }
    }

    public void Stop() {
        // 조이스틱 초기화
        m_inpul_left.GetComponent<MobileInputController>().Stop();
        m_inpul_Right.GetComponent<MobileInputController>().Stop();
    }

    private Vector3 move = Vector3.zero;
    private PlayCharacter character = null;
    /// <summary>
    /// A null character hides both sticks and the guide. Otherwise wasd mode shows only the left
    /// stick, and other modes show the right stick too, except touch mode.
    /// </summary>
    public void SetCharacter(PlayCharacter character) {
        this.character = character;
        if(character != null) {
            if(controlMode == ControlMode.wasd) {
                m_inpul_left.SetActive(true);
                MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuideEnable(false);
            } else {
                m_inpul_left.SetActive(true);
                m_inpul_Right.SetActive(controlMode != ControlMode.touch);
                MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuideEnable(true);

                // 조이스틱 가이드
                if (Immortal<UserDataManager>.instance.GetBattleCount() == 0) {
                    leftGuide.SetActive(true);
                    rightGuide.SetActive(true);
                } else {
                    leftGuide.SetActive(false);
                    rightGuide.SetActive(false);
                }
            }
        }
        else {
            m_inpul_left.SetActive(false);
            m_inpul_Right.SetActive(false);
            MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuideEnable(false);
        }
    }

    public void OnJump() {

    }

    public void OnAttack() {

        if (character != null) {
            character.OnAttack(Vector3.zero);
        }
    }

    public Vector3 GetMoveKnobPoint() {
        return m_inpul_left.GetComponent<MobileInputController>().Coordinate();
    }

    public Vector3 GetAttackKnobPoint() {
        return m_inpul_Right.GetComponent<MobileInputController>().CoordinateNormal();
    }

    /// <summary>
    /// Maps a 2D drag vector onto the ground plane, with screen y becoming world z; a drag of (0.5,
    /// -1) yields (0.5, 0, -1).
    /// </summary>
    private void OnDragEnd(Vector2 dir) {
        if (character != null) {
            Vector3 dirV = dir;
            dirV.z = dir.y;
            dirV.y = 0.0f;
            character.OnAttack(dirV);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (controlMode == ControlMode.wasd) {
            // Shifting 1 by the Floor layer index builds a mask, so the ray only hits floor
            // colliders within 500 units. A press that misses the floor sends no attack.
            Ray ray = MonoBehaviourSingleton<PlayCameraController>.instance.gameObject.GetComponent<Camera>().ScreenPointToRay(eventData.position);

            int layer = LayerMask.NameToLayer("Floor");
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 500, 1 << layer)) {
                touchPos = hit.point;

                if (character != null) {
                    character.OnAttack(touchPos);
                }
            }

            onClick = true;
        }
    }

    private Vector3 touchPos;
    public void OnPointerUp(PointerEventData eventData) {
        if (controlMode == ControlMode.wasd) {
            onClick = false;

            if (character != null)
                character.OnAttackStop();
        }
    }

    private bool onClick = false;
    public void OnDrag(PointerEventData eventData) {
    }

    public void OnSelectTouchMode() {
        controlMode = ControlMode.touch;
        m_inpul_left.SetActive(true);
        m_inpul_Right.SetActive(false);

        // In touch mode the left stick serves for attacks: its pad behaviour is turned off and
        // ending a drag on it calls OnDragEnd.
        m_inpul_left.GetComponent<MobileInputController>().SetFinishDragEvent(OnDragEnd);
        m_inpul_left.GetComponent<MobileInputController>().SetEnablePad(false);
    }

    public void OnSelectPadMode() {
        controlMode = ControlMode.pad;
        m_inpul_left.SetActive(true);
        m_inpul_Right.SetActive(true);

        m_inpul_left.GetComponent<MobileInputController>().SetEnablePad(true);

        // In pad mode the right stick aims every frame and also attacks when its drag ends.
        m_inpul_Right.GetComponent<MobileInputController>().SetFinishDragEvent(OnDragEnd);
        m_inpul_Right.GetComponent<MobileInputController>().SetEnablePad(true);
    }

    public void RightPadState(bool enable) {
        if(enable) {
            rightPadState.color = MonoBehaviourSingleton<UIConfig>.instance.aimControllerEnableColor;
        }
        else {
            rightPadState.color = MonoBehaviourSingleton<UIConfig>.instance.aimControllerDisableColor;
        }
    }
}
