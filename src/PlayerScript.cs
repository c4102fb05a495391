/*
 * Drives the player each unpaused frame. It aims toward the mouse point on a flat plane at gun
 * height, or toward the right stick, and switches modes on whichever input moved last. It moves
 * through the CharacterController, lights the torch, and regenerates health after a quiet spell.
 * It then feeds the Animator's forward and strafe blend values from the frame's displacement.
 * Cloud hits lower health through HitByCloud; at zero it shows the game-over panel, freezes time
 * and stops the level's audio through LevelScript.main.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    [Header("Player Settings")]
    public bool FlashlightIsToggle, AlternativeMovement;
    public float MoveSpeed = 20f;
    public float RegenSpeed;
    public int StartHealth = 10, RegenDelay;

    [Header("Object References")]
    public Light Torch;
    public Transform Gun;
    public GameObject Flashlight, PlayerModelObject, Pulses, LightBeam, PausePanel, GameOverPanel;
    public Slider HealthBar;
    public AudioSource TorchAudio, FootstepAudioSource;
    public OuchScript OuchSource;

    Vector3 MoveInput, Movement, mousepos;
    CharacterController cc;
    float health;
    Plane GunPlane;
    Ray ray;
    float GunRayDistance;

    /// <summary>
    /// untouchedtime counts seconds with unchanged health since the last hit or torch use;
    /// oldhealth is last frame's health.
    /// </summary>
    float oldhealth, untouchedtime;
    bool toggle;

    /// <summary>
    /// Set while the stick is tilted past its deadzone; cleared as soon as the mouse moves.
    /// </summary>
    bool usingcontroller;
    Vector3 oldmousepos, origlbscale;
    Animator PlayerAnimComp;
    Animation PlayerAnimationComp;

    /// <summary>
    /// Position at the end of the previous unpaused frame, used to judge walking direction.
    /// </summary>
    Vector3 LastTFormPos;

    void Start()
    {
        origlbscale = LightBeam.transform.localScale;
        // The slider holds health as a fraction of StartHealth, so it runs from 1 down to 0.
        health = StartHealth; HealthBar.value = health / StartHealth;
        cc = GetComponent<CharacterController>();

        if (PlayerModelObject != null)
        {
            PlayerAnimComp = PlayerModelObject.GetComponent<Animator>();
            PlayerAnimationComp = PlayerModelObject.GetComponent<Animation>();
        }

        LastTFormPos = transform.position;
    }

    private void Update()
    {
        RaycastHit hit;
        // The beam is scaled by the distance to the nearest wall within 50 units. For example, a
        // wall 10 units away gives half the original scale. With no hit, the last scale is kept.
        // This runs even while paused.
        if (Physics.Raycast(Gun.position, Gun.forward * 50, out hit, 50, LayerMask.GetMask("Walls"))) { LightBeam.transform.localScale = (hit.distance * origlbscale) / 20; }

        if (!PausePanel.activeSelf && !GameOverPanel.activeSelf)
        {
            // The mouse ray is cut with a horizontal plane through the gun. mousepos becomes the
            // flat offset from the player to that point, so aiming never tilts the player.
            GunPlane.SetNormalAndPosition(Vector3.up, Gun.position); ray = Camera.main.ScreenPointToRay(Input.mousePosition); GunPlane.Raycast(ray, out GunRayDistance);
            mousepos = ray.GetPoint(GunRayDistance) - transform.position; mousepos.y = 0;

            //move

            float horizontal = Input.GetAxis("LookX"), vertical = Input.GetAxis("LookY");

            // A 0.3 deadzone on the look stick. Atan2 plus 90 turns the stick direction into a
            // yaw, and holding the stick keeps the torch lit and resets the regen timer.
            if (Mathf.Abs(horizontal) > 0.3f || Mathf.Abs(vertical) > 0.3f)
            {
                usingcontroller = true;
                float joystickangle = Mathf.Atan2(vertical, horizontal) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, joystickangle + 90, 0), 14.4f * Time.deltaTime);
                ToggleTorch(true);
                untouchedtime = 0;
            }
            else { if (usingcontroller) { ToggleTorch(false); } }

            if (!usingcontroller)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(mousepos), 43.2f * Time.deltaTime);
            }
            // Compared with the previous frame's mouse position, which is stored below, so any
            // mouse motion hands aiming back to the mouse.
            if (Input.mousePosition != oldmousepos) { usingcontroller = false; }

            // Alternative movement is relative to the facing direction; otherwise it uses world X
            // and Z.
            if (AlternativeMovement)
            { MoveInput = transform.forward * Input.GetAxis("Vertical") * MoveSpeed + transform.right * Input.GetAxis("Horizontal") * MoveSpeed; }
            else
            { MoveInput.x = Input.GetAxis("Horizontal") * MoveSpeed; MoveInput.z = Input.GetAxis("Vertical") * MoveSpeed; }
            // Clamping stops diagonals being faster: full input on both axes at speed 20 gives
            // about 28.3, which is cut to 20.
            Movement = Vector3.ClampMagnitude(MoveInput, MoveSpeed);

            // Gravity is added as a fixed velocity each frame rather than accumulated.
            cc.Move((Movement + Physics.gravity) * Time.deltaTime);

            //torch

            oldmousepos = Input.mousePosition;

            // In toggle mode each click flips the torch. Otherwise the torch is lit only while the
            // button is held, and holding it resets the regen timer.
            if (!usingcontroller)
            {
                if (FlashlightIsToggle)
                {
                    if (Input.GetMouseButtonDown(0)) { toggle = !toggle; ToggleTorch(toggle); }
                }
                else
                {
                    if (Input.GetMouseButton(0))
                    { ToggleTorch(true); untouchedtime = 0; }
                    else { ToggleTorch(false); }
                }
            }

            //regen health

            if (health < StartHealth)
            {
                // The timer only grows while health is unchanged. Once regen starts, health
                // changes every frame, so the timer stops growing but stays above RegenDelay and
                // regen carries on until a hit resets it.
                if (oldhealth == health) { untouchedtime += Time.deltaTime; }
                if (untouchedtime > RegenDelay) { RegenHealth(); HealthBar.GetComponent<HealthBarColour>().Regenning = true; } else { HealthBar.GetComponent<HealthBarColour>().Regenning = false; }
                oldhealth = health;
            }
            else { HealthBar.GetComponent<HealthBarColour>().Regenning = false; }


            ManageAnimation();
            LastTFormPos = transform.position;
        }
    }

    /// <summary>
    /// Acts only on a real change, so the click sound plays once per switch. Emission on the
    /// flashlight's third material follows the light.
    /// </summary>
    void ToggleTorch(bool enable)
    {
        if (enable)
        {
            if (!Torch.enabled) { TorchAudio.Play(); Torch.enabled = true; LightBeam.SetActive(true); Flashlight.GetComponent<Renderer>().materials[2].EnableKeyword("_EMISSION"); }
        }
        else
        {
            if (Torch.enabled) { TorchAudio.Play(); Torch.enabled = false; LightBeam.SetActive(false); Flashlight.GetComponent<Renderer>().materials[2].DisableKeyword("_EMISSION"); }
        }
    }

    /// <summary>
    /// Subtracts the cloud's size from health and resets the regen timer. For example, with
    /// StartHealth 10 and health 3, a size-4 cloud leaves -1, the slider reads 0 or less, and the
    /// death branch runs.
    /// </summary>
    public void HitByCloud(int cloudsize)
    {
        untouchedtime = 0;
        health -= cloudsize;
        HealthBar.value = health / StartHealth;

        if (HealthBar.value <= 0)
        {
            OuchSource.PlayDeath(); GameOverPanel.SetActive(true); Time.timeScale = 0;
            LevelScript.main.DoorAudio.Stop();  LevelScript.main.Music.Stop();
            Torch.gameObject.SetActive(false);
        }
        else
        { OuchSource.PlayOuch(); }
    }

    /// <summary>
    /// Returns the aiming plane as last set by an unpaused Update; being a struct, the caller gets
    /// a copy.
    /// </summary>
    public Plane GetSpawnPlane() { return GunPlane; }

    /// <summary>
    /// Gains RegenSpeed/10 health per second; RegenSpeed 5 gives 0.5 per second.
    /// </summary>
    void RegenHealth() { health += RegenSpeed * Time.deltaTime / 10; HealthBar.value = health / StartHealth; }

    public void ManageAnimation()
    {
        // Standing still decays both blend values by a quarter each frame and mutes footsteps.
        if (LastTFormPos == transform.position)
        { 
            PlayerAnimComp.SetFloat("Forward", PlayerAnimComp.GetFloat("Forward") * 0.75f);
            PlayerAnimComp.SetFloat("Strafe", PlayerAnimComp.GetFloat("Strafe") * 0.75f);
            FootstepAudioSource.volume = 0;
        }
        else
        {
            FootstepAudioSource.volume = 1;
            Vector3 flatforward = Vector3.ProjectOnPlane(Vector3.forward, Vector3.right).normalized;
            // walkdir points opposite the movement, and rotationangle maps yaw 0..360 to yaw minus
            // 180. The two half-turn offsets cancel. For example, facing and walking north gives
            // walkangle 180 and rotationangle -180, a difference of 0, so the weights are pure
            // forward.
            Vector3 walkdir = Vector3.ProjectOnPlane(LastTFormPos - transform.position, Vector3.up).normalized;

            float walkangle = Vector3.Angle(flatforward, walkdir);
            if (Vector3.Cross(flatforward, walkdir).y < 0) { walkangle *= -1; }

            float rotationangle = Map(transform.rotation.eulerAngles.y, 0, 360, -180, 180, false);
            float degreebetweenwalkdirandrotation = Mathf.DeltaAngle(walkangle, rotationangle);
            float NewForwardValue = 0, NewStrafeValue = 0;

            // The four quadrants split the angle into forward and strafe weights whose magnitudes
            // sum to 1; strafe is positive to the player's right, so 45 degrees (ahead and to the
            // left) gives 0.5 forward and -0.5 strafe.
            if (degreebetweenwalkdirandrotation >= 0 && degreebetweenwalkdirandrotation < 90)
            { NewForwardValue = Map(degreebetweenwalkdirandrotation, 0, 90, 1, 0, false); NewStrafeValue = NewForwardValue - 1; }
            else if (degreebetweenwalkdirandrotation >= 90 && degreebetweenwalkdirandrotation < 180)
            { NewForwardValue = Map(degreebetweenwalkdirandrotation, 90, 180, 0, -1, false); NewStrafeValue = -1 - NewForwardValue; }
            else if (degreebetweenwalkdirandrotation >= -180 && degreebetweenwalkdirandrotation < -90)
            { NewForwardValue = Map(degreebetweenwalkdirandrotation, -90, -180, 0, -1, false); NewStrafeValue = 1 + NewForwardValue; }
            else if (degreebetweenwalkdirandrotation >= -90 && degreebetweenwalkdirandrotation < 0)
            { NewForwardValue = Map(degreebetweenwalkdirandrotation, 0, -90, 1, 0, false); NewStrafeValue = 1 - NewForwardValue; }

            PlayerAnimComp.SetFloat("Forward", NewForwardValue);
            PlayerAnimComp.SetFloat("Strafe", NewStrafeValue);
            // Strafing drives the speed parameter harder than walking forward: pure forward gives
            // 1.4, pure strafe 2, and the 45-degree case 1.7.
            PlayerAnimComp.SetFloat("SpeedParam", Mathf.Abs(NewStrafeValue) * 2 + Mathf.Abs(NewForwardValue) * 1.4f);
        }       
    }

    /// <summary>
    /// Linear remap from one range to another. For example, Map(45, 0, 90, 1, 0) gives 0.5.
    /// Clamping applies only when asked for.
    /// </summary>
    float Map(float Value, float In1, float In2, float Out1, float Out2, bool bClamp)
    {
        if (bClamp) { if (Value < In1) { Value = In1; } if (Value > In2) { Value = In2; } }
        return Out1 + (Value - In1) * (Out2 - Out1) / (In2 - In1);
    }
    
    /// <summary>
    /// Returns 1 or -1 by which side of Fwd TargetDir lies around Up, and 0 when they are parallel.
    /// </summary>
    float AngleDir(Vector3 Fwd, Vector3 TargetDir, Vector3 Up)
    {
        Vector3 PerpVector = Vector3.Cross(Fwd, TargetDir);
        float dir = Vector3.Dot(PerpVector, Up);

        if (dir > 0) { return 1; }
        else if (dir < 0) { return -1; }
        else { return 0; }
    }
}
