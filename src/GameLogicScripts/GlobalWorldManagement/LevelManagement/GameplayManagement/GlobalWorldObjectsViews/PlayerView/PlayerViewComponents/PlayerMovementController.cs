/*
 * Turns stored move, rotation, run and jump input into per-frame CharacterController motion and
 * camera rotation, with PlayerLockState deciding which of the two is applied. Input setters only
 * store values; ManualUpdate consumes them in a fixed order. MoveCharacter builds the move vector,
 * UpdateVelocityJump updates the vertical velocity, and then rotation and/or the move are applied.
 * It plays footstep sounds, publishes each applied displacement as "PlayerMove", and publishes the
 * camera pivot rotation for the sky camera. Initialize must run before ManualUpdate, because it
 * caches the components every step uses.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.SoundManagement;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    /// <summary>
    /// Input vectors use x for sideways and z for forward, so 2D input y is stored in z.
    /// </summary>
    public class PlayerMovementController : MonoBehaviour, ISubscriber
    {
        private const float RotationSpeedMultiplier = 7f;
        private const float MoveSpeedMultiplier = 10f;
        private const float FullRotationValue = 60f;
        private const float BackMoveCoefficient = 0.1f;
        private const int MinimumY = -70;
        private const int MaximumY = 70;
        private CharacterController _characterController;
        private Transform _cachedTransform;
        private PlayerViewController _playerViewController;
        /// <summary>
        /// Countdown in seconds until the next footstep sound may play.
        /// </summary>
        private float _stepSoundTime;

        /// <summary>
        ///     Velocity jump speed applied to player on Jump() event call in local space
        /// </summary>
        private float _jumpVelocity;

        /// <summary>
        /// Movement input from OnPlayerMove. RunMode overwrites z with 1, and FullLock clears the
        /// whole vector.
        /// </summary>
        private Vector3 _moveInputVector = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Rebuilt each frame by MoveCharacter and zeroed after ApplyMoveVector uses it.
        /// </summary>
        private Vector3 _moveDirectionPlayer = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// While this is non-zero it replaces drag rotation with a fixed per-frame turn rate.
        /// </summary>
        private Vector2 _constantRotationValue = Vector2.zero;
        private Vector3 _playerPosChange;
        /// <summary>
        /// Airborne displacement is summed into _playerPosChange; both are reset on landing and by
        /// ResetJumpVelocity.
        /// </summary>
        private Vector3 _playerPosPrev;
        /// <summary>
        /// Per-frame drag delta, x for yaw and z for pitch. It is cleared after each use so a delta
        /// is applied only once.
        /// </summary>
        private Vector3 _rotationValue;

        public PlayerLockState LockState { get; set; }

        public Transform CameraPivot;

        public float RunMultiplier = 2f;

        public bool RunMode { get; set; }
        public bool Jump { get; set; }
        public float Speed { get; set; }
        public float SideSpeed { get; set; }

        [HideInInspector]
        public float RotationHorizontal;

        [HideInInspector]
        public float RotationVertical;

        [HideInInspector]
        public float KickbackVertical;

        [HideInInspector]
        public float KickbackHorizontal;

        public float SensivityMult { get; set; }

        public System.Action<bool> RunModeChanged;

        /// <summary>
        /// Speed and SideSpeed defaults are set here. The yaw is seeded from the current rotation
        /// so the first rotation step does not snap to zero. _playerViewController must be assigned
        /// before ResetPrevPosition, which reads its transform.
        /// </summary>
        public void Initialize()
        {
            Speed = 3f;
            SideSpeed = 1f;
            _characterController = GetComponent<CharacterController>();
            _playerViewController = GetComponent<PlayerViewController>();
            _cachedTransform = transform;
            RotationHorizontal = _cachedTransform.rotation.eulerAngles.y;
            ResetPrevPosition();
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
        }

        public void SetOriginalRotationFromCurrent()
        {
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            
        }

        /// <summary>
        /// Move vector and jump state are computed every frame whatever the lock state is. The lock
        /// state only decides whether rotation and/or the computed move are applied.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            MoveCharacter();
            UpdateVelocityJump();
            switch (LockState)
            {
                case PlayerLockState.NotLocked:
                    SetCurrentRotation();
                    ApplyMoveVector();
                    break;
                case PlayerLockState.LockMovement:
                    SetCurrentRotation();
                    break;
                case PlayerLockState.LockRotation:
                    ApplyMoveVector();
                    break;
                case PlayerLockState.FullLock:
                    break;
            }
        }

        public void EnableCharacterController(bool needEnable)
        {
            _characterController.enabled = needEnable;
        }

        public bool IsCharacterControllerEnabled()
        {
            return _characterController.enabled;
        }

        public bool IsGrounded()
        {
            return _characterController.isGrounded;
        }

        public void ResetPrevPosition()
        {
            _playerPosChange = Vector3.zero;
            _playerPosPrev = _playerViewController.CachedTransform.position;
        }

        /// <summary>
        /// Ignored while a jump is already pending or while airborne, so repeated presses in
        /// mid-air do nothing.
        /// </summary>
        public void OnPlayerJump(float jumpSpeed)
        {
            if (_characterController == null)
            {
                return;
            }

            if (Jump || !_characterController.isGrounded)
            {
                return;
            }
            Jump = true;
            _jumpVelocity = jumpSpeed;
        }

        public void OnPlayerMove(Vector2 direction)
        {
            _moveInputVector.x = direction.x;
            _moveInputVector.z = direction.y;
        }

        /// <summary>
        /// RunModeChanged fires only when the value actually changes, not on repeated calls with
        /// the same state.
        /// </summary>
        public void SetRunMode(bool runModeState)
        {
            if (RunMode != runModeState && RunModeChanged != null)
            {
                RunModeChanged(runModeState);
            }
            RunMode = runModeState;
        }

        public void OnConstantRotation(Vector2 value)
        {
            _constantRotationValue = value;
        }

        public void OnRotation(Vector2 value)
        {
            _rotationValue.x = value.x;
            _rotationValue.z = value.y;
        }

        public void ResetJumpVelocity()
        {
            _jumpVelocity = 0f;
            ResetPrevPosition();
        }

        /// <summary>
        /// When grounded, the velocity is kept for exactly one frame after OnPlayerJump set Jump,
        /// so the takeoff move can use it; Jump is then cleared. If still grounded on the next
        /// frame, the velocity is zeroed.
        /// </summary>
        private void UpdateVelocityJump()
        {
            if (_characterController.isGrounded)
            {
                if (!Jump && Mathf.Abs(_jumpVelocity) > 0f)
                {
                    _jumpVelocity = 0f;
                }
                Jump = false;
                ResetPrevPosition();
            }
            else
            {
                // While movement is locked, gravity does not accumulate into the jump velocity; a
                // rotation lock still moves the player, so gravity still pulls.
                if (LockState == PlayerLockState.LockMovement || LockState == PlayerLockState.FullLock)
                {
                    return;
                }
                // Gravity is added here at the rate of Time.smoothDeltaTime, not the ManualUpdate
                // deltaTime.
                _jumpVelocity += Physics.gravity.y * Time.smoothDeltaTime;
                _playerPosChange += _playerViewController.CachedTransform.position - _playerPosPrev;
                _playerPosPrev = _playerViewController.CachedTransform.position;
            }
        }

        /// <summary>
        /// Magnitudes feed a Lerp, so stronger input also gains a higher multiplier. For example, z
        /// = -0.5 gives a factor of 5.5, so -2.75, and backward scaling makes it -0.275. This
        /// happens before constraining and before Speed is applied.
        /// </summary>
        private void MoveCharacter()
        {
            if (RunMode)
            {
                _moveInputVector.z = 1;
            }
            // Multipliers are taken before FullLock clears the input and before the sideways dead
            // zone below.
            var multipliers = GetMultipliers(_moveInputVector);
            if (LockState == PlayerLockState.FullLock)
            {
                _moveInputVector = Vector3.zero;
            }
            // Sideways dead zone: any |x| below 0.35 is treated as no strafe.
            if (Mathf.Abs(_moveInputVector.x) < 0.35f)
            {
                _moveInputVector.x = 0f;
            }

            var tempMoveX = _moveInputVector.x * Mathf.Lerp(1, MoveSpeedMultiplier, multipliers.x);
            var tempMoveZ = _moveInputVector.z * Mathf.Lerp(1, MoveSpeedMultiplier, multipliers.y);

            tempMoveX *= 1 + SensivityMult * 0.2f;
            tempMoveZ *= 1 + SensivityMult * 0.2f;

            // Идти назад злой
            if (tempMoveZ < 0)
                tempMoveZ *= BackMoveCoefficient;

            tempMoveX = GameHelper.ConstrainToPlusMinusOne(tempMoveX);
            tempMoveZ = GameHelper.ConstrainToPlusMinusOne(tempMoveZ);

            // Running scales forward speed after constraining, so it can exceed what Speed alone
            // would give.
            if (RunMode) tempMoveZ *= RunMultiplier;

            tempMoveZ *= Speed;
            tempMoveX *= SideSpeed;

            _moveDirectionPlayer = _playerViewController.CachedTransform.TransformDirection(new Vector3(tempMoveX, 0, tempMoveZ));
            // Y is dropped so that looking up or down never moves the player vertically. Only
            // gravity and jump velocity set y below.
            _moveDirectionPlayer.y = 0;

            var moveAmount = _moveDirectionPlayer.magnitude;
            // Sound pacing uses horizontal speed only, taken before gravity is added.
            if (moveAmount > BackMoveCoefficient) PlayMoveSounds(moveAmount);

            // Bit of gravity
            _moveDirectionPlayer += Physics.gravity;

            // Adding jumping velocity (not needed most of the time)
            _moveDirectionPlayer.y += _jumpVelocity;
        }

        /// <summary>
        /// Scaled by Time.smoothDeltaTime, then published as the actual displacement request.
        /// Clearing afterwards keeps a locked frame from reusing a stale vector.
        /// </summary>
        private void ApplyMoveVector()
        {
            var finalMove = _moveDirectionPlayer * Time.smoothDeltaTime;
            _characterController.Move(finalMove);
            EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "PlayerMove", finalMove));
            _moveDirectionPlayer = Vector3.zero;
        }

        /// <summary>
        /// For example, drag x = 0.5 gives a multiplier of Lerp(1, 7, 0.5) = 4, so yaw grows by 0.5
        /// × 60 × 4 × (1 + SensivityMult). Constant rotation instead adds 0.6 degrees per unit per
        /// frame.
        /// </summary>
        private void SetCurrentRotation()
        {
            var multipliers = GetMultipliers(_rotationValue);

            if (_constantRotationValue != Vector2.zero)
            {
                RotationHorizontal += _constantRotationValue.x * FullRotationValue * 0.01f;
                RotationVertical += _constantRotationValue.y * FullRotationValue * 0.01f;
            }
            else
            {
                RotationHorizontal += _rotationValue.x * FullRotationValue * Mathf.Lerp(1, RotationSpeedMultiplier, multipliers.x) * (1 + SensivityMult);
                RotationVertical += _rotationValue.z * FullRotationValue * Mathf.Lerp(1, RotationSpeedMultiplier, multipliers.y) * (1 + SensivityMult);
            }

            // Pitch is clamped to [-70, 70] degrees, and yaw goes through the helper.
            RotationVertical = Mathf.Clamp(RotationVertical, MinimumY, MaximumY);
            RotationHorizontal = GameHelper.ClampToPlusMinus180Degrees(RotationHorizontal);

            _rotationValue = Vector3.zero;

            // A factor of 0.8 moves 80% of the way to the target each frame, giving slight
            // smoothing. Yaw turns the body, while pitch turns only CameraPivot, negated so that a
            // positive RotationVertical looks up.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, RotationHorizontal, 0), 0.8f);

            RotationVertical = Mathf.Clamp(RotationVertical, MinimumY, MaximumY);

            CameraPivot.localRotation = Quaternion.Slerp(CameraPivot.localRotation, Quaternion.Euler(-RotationVertical, 0, 0), 0.8f);

            RotateSkyCamera();
        }

        /// <summary>
        /// The interval is 3 / moveAmount seconds, for example 1 second at speed 3. The timer keeps
        /// counting while airborne, but a sound plays only when grounded. The step clip index is 0,
        /// 1 or 2.
        /// </summary>
        private void PlayMoveSounds(float moveAmount = 0f)
        {
            if (moveAmount <= BackMoveCoefficient) return;

            if (_stepSoundTime <= 0f)
            {
                if (_characterController.isGrounded)
                {
                    SoundManager.Instance.PlayGameFxForced("ground_step_" + Random.Range(0, 3), 0, 1, false);
                }

                _stepSoundTime = 3f / moveAmount;
            }
            else
            {
                _stepSoundTime -= Time.deltaTime;
            }
        }

        private void RotateSkyCamera()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.PlayerCameraRotationChange, new UiEventBase(UiEventType.PlayerCameraRotationChange, "PlayerCameraRotationChange", CameraPivot.transform.rotation));
        }

        /// <summary>
        /// Absolute x and z of the input, each capped at 1, used as Lerp factors by the movement
        /// and rotation code.
        /// </summary>
        private Vector2 GetMultipliers(Vector3 fingerInputOriginal)
        {
            var tempFingerInput = new Vector2(Mathf.Abs(fingerInputOriginal.x), Mathf.Abs(fingerInputOriginal.z));
            if (tempFingerInput.x > 1)
            {
                tempFingerInput.x = 1;
            }
            if (tempFingerInput.y > 1)
            {
                tempFingerInput.y = 1;
            }
            return tempFingerInput;
        }

        /// <summary>
        /// Unity calls this when the object is destroyed, balancing the subscription made in
        /// Initialize.
        /// </summary>
        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }
    }
}
