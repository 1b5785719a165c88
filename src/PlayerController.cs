/*
 * Runs a first-person character each frame in one of two modes: walking, which moves a
 * CharacterController, or driving, which passes axis input to the CarController it is seated in.
 * EnterVehicle and ExitVehicle switch between the modes by parenting the transform to the car's
 * seat and turning the player's own CharacterController and collider off or back on. In either
 * mode, an object picked up by Action is kept in hand and pulled toward a point in front of the
 * camera by setting its rigidbody velocity every frame. Mouse look runs last and is skipped on
 * frames where Q (while driving) or the middle mouse button (while holding) uses the look axes
 * instead.
 */
using UnityEngine;

public enum PlayerState
{
    FirstPerson,
    Driving

};

public class PlayerController : MonoBehaviour
{
    public Camera playerCamera;
    /// <summary>
    /// Degrees per second, at full axis input, for turning a held object with the middle mouse
    /// button.
    /// </summary>
    public float rotationSpeed = 36.0f;

    public float walkingSpeed = 7.5f;
    public float runningSpeed = 11.5f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    public float lookSpeed = 2.0f;
    public float lookXLimitDegrees = 45.0f;

    private CharacterController playerCharacterController;
    /// <summary>
    /// Kept between frames so the vertical velocity can build up under gravity; the horizontal part
    /// is rebuilt every frame.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Camera pitch in degrees, summed from Look Y and limited to plus or minus lookXLimitDegrees.
    /// </summary>
    private float rotationX = 0;
    public PlayerState playerState;
    public CarController carController;
    public Collider playerCollider;

    /// <summary>
    /// reachMax is the raycast length for entering cars and grabbing objects, and also the largest
    /// hold distance.
    /// </summary>
    public float reachMax = 5.0f;
    public float reachMin = 1.0f;

    /// <summary>
    /// The object being held, or null when nothing is held.
    /// </summary>
    public GameObject hand = null;
    public float ease = 1.0f;
    public float speed = 5.0f; // Motion easing coefficient
    public float distance = 2.0f; // Current distance from camera
    public float distanceZoomStrength = 0.5f; // Strength of zooming in/out

    void Start()
    {
        playerCharacterController = GetComponent<CharacterController>();
        // Puts the player in walking mode at start, which also locks and hides the cursor.
        SetPlayerState(PlayerState.FirstPerson);

    }

    void Update()
    {
        bool mouseLook = true;

        switch (playerState)
        {
            case PlayerState.FirstPerson:
                // move

                Vector3 forward = transform.TransformDirection(Vector3.forward);
                Vector3 right = transform.TransformDirection(Vector3.right);
                bool isRunning = Input.GetKey(KeyCode.LeftShift);
                // With Shift held and the axis at 1, this gives 11.5 units per second forward;
                // released, 7.5.
                float movementForward = (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Forward");
                float movementSideward = (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Sideward");
                // The horizontal rebuild on the next line sets y to zero, so the vertical velocity
                // is saved here and put back afterwards.
                float movementDirectionY = moveDirection.y;
                moveDirection = (forward * movementForward) + (right * movementSideward);

                if (Input.GetButton("Jump") && playerCharacterController.isGrounded)
                {
                    moveDirection.y = jumpSpeed;
                }
                else
                {
                    moveDirection.y = movementDirectionY;
                }

                // Gravity lowers the vertical velocity by 20 times deltaTime each airborne frame,
                // about 0.33 per frame at 60 fps.
                if (!playerCharacterController.isGrounded)
                {
                    moveDirection.y -= gravity * Time.deltaTime;
                }

                // Move takes a displacement, so the velocity is scaled by the frame time.
                playerCharacterController.Move(moveDirection * Time.deltaTime);

                // The same VehicleEnter button enters a car here and leaves it in the Driving
                // case.
                if (Input.GetButtonDown("VehicleEnter"))
                {
                    EnterVehicle();
                }

                if (Input.GetButtonDown("Action"))
                {
                    Action();
                }


                break;

            case PlayerState.Driving:
                // All driving input, including the exit button, is read only while a car is
                // assigned.
                if (carController != null)
                {
                    // Raw axis values go through; CarController multiplies them by its maximums,
                    // so a negative Accelerate axis gives reverse torque.
                    carController.Accelerate(Input.GetAxis("Accelerate"));
                    carController.Steer(Input.GetAxis("Steer"));

                    if (Input.GetButtonDown("Ignition"))
                    {
                        carController.SetEngineOn(!carController.IsEngineOn());
                    }
                    if (Input.GetButtonDown("CarLight"))
                    {
                        carController.SetLightOn(!carController.IsLightOn());
                    }
                    if (Input.GetButtonDown("Handbrake"))
                    {
                        carController.SetHandBrakeOn(!carController.IsHandBrakeOn());
                    }

                    // While Q is held, the look axes move the viewpoint relative to the seat by
                    // 0.25 per unit of input, instead of turning the view.
                    if (Input.GetKey(KeyCode.Q))
                    {
                        mouseLook = false;
                        Vector3 lookMovement = new Vector3(Input.GetAxis("Look X"), Input.GetAxis("Look Y"), 0f);
                        transform.localPosition += lookMovement * 0.25f;
                    }

                    transform.localPosition += new Vector3(0, 0, Input.mouseScrollDelta.y);

                    if (Input.GetKey(KeyCode.Tab))
                    {
                        transform.localPosition = Vector3.zero;
                    }
                    // Keeps the viewpoint within 10 units of the seat: an offset of (8, 0, 8),
                    // about 11.3 long, is scaled down to about (7.07, 0, 7.07).
                    transform.localPosition = Vector3.ClampMagnitude(transform.localPosition, 10f);

                    Debug.Log("Car Speed:" + carController.GetVehicleSpeed().ToString());

                    if (Input.GetButtonDown("VehicleEnter"))
                    {
                        ExitVehicle();
                    }
                }
                break;
            default:
                break;
        }

        // Holding works in both states, because this block sits outside the switch.
        if (hand != null)
        {
            Vector3 Location()
            {
                return playerCamera.transform.position + playerCamera.transform.TransformDirection(Vector3.forward) * distance;
            }
            Rigidbody rb = hand.GetComponent<Rigidbody>();
            Vector3 diff = Location() - rb.transform.position;
            // The velocity is proportional to the remaining offset, so the object slows as it
            // nears the target: 0.4 units away gives 2 units per second. Zeroing the angular
            // velocity stops it from spinning on its own.
            Vector3 vel = diff * speed;
            rb.velocity = vel;
            rb.angularVelocity = Vector3.zero;

            distance += (Input.mouseScrollDelta.y  * distanceZoomStrength); // Scroll wheel affects value.
            distance = Mathf.Max(distance,reachMin); // Minimum distance from head position until certain distance limit has been reached.
            // The upper bound uses the same reachMax as the grab raycast.
            distance = Mathf.Min(distance, reachMax);
            // The middle mouse button turns the held object in world space, so the camera stops
            // following the mouse on that frame.
            if (Input.GetMouseButton(2))
            {
                mouseLook = false;
                hand.transform.Rotate(Input.GetAxis("Look Y") * rotationSpeed * Time.deltaTime, -(Input.GetAxis("Look X") * rotationSpeed * Time.deltaTime), 0f, Space.World); // Y axis: Up and down, X axis: Left and right rotation.
            }
        }

        if (mouseLook)
        {
            // The sign is flipped because a positive X rotation in Unity tilts the view downward,
            // so moving the mouse up now raises the view.
            rotationX += -Input.GetAxis("Look Y") * lookSpeed;
            rotationX = Mathf.Clamp(rotationX, -lookXLimitDegrees, lookXLimitDegrees);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            // Pitch goes only on the camera and yaw on the body, so movement directions follow yaw
            // alone.
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Look X") * lookSpeed, 0);

        }
    }

    void EnterVehicle()
    {
        // A car can be entered only if the hit GameObject carries the CarController itself.
        GameObject vehicle = GetRayCast();
        if (vehicle != null)
        {
            CarController vehicleController = vehicle.GetComponent<CarController>();
            if (vehicleController != null)
            {
                Debug.Log("Enter Car");
                GameObject seat = vehicleController.GetSeat();
                // Both are disabled before parenting so the player moves along with the seat
                // without colliding with the car.
                playerCharacterController.enabled = false;
                playerCollider.enabled = false;
                carController = vehicleController;
                transform.SetParent(seat.transform);
                transform.position = seat.transform.position;
                SetPlayerState(PlayerState.Driving);
            }
        }
    }

    void ExitVehicle()
    {
        Debug.Log("Exit Car");
        // CarController applies its stored torque and steering every Update, so they are cleared
        // here or the car would keep driving; the handbrake setting stays as it is.
        carController.Accelerate(0);
        carController.Brake(0);
        carController.Steer(0);
        // The seat is read before carController is cleared, because it is needed to place the
        // player.
        GameObject seat = carController.GetSeat();
        carController = null;

        transform.SetParent(null);
        // Resets the body to an upright, zero-yaw rotation; the camera pitch in rotationX stays.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        // Puts the player 2 units along world +X from the seat, whichever way the car faces.
        transform.position = seat.transform.position + new Vector3(2.0f, 0, 0);

        SetPlayerState(PlayerState.FirstPerson);
        playerCharacterController.enabled = true;
        playerCollider.enabled = true;
    }

    /// <summary>
    /// Toggles holding. With empty hands, it grabs whatever the center ray hits if that has a
    /// Rigidbody, and turns off its gravity. While holding, a ray hitting a different object does
    /// nothing; a miss or a hit on the held object drops it and turns its gravity back on.
    /// </summary>
    void Action()
    {
        if (hand==null)
        {
            GameObject objectToGrab = GetRayCast();
            if (objectToGrab!=null)
            {
                Rigidbody rb = objectToGrab.GetComponent<Rigidbody>();
                if (rb!=null)
                {
                    rb.useGravity = false;
                    hand = objectToGrab;
                }
            }
        }
        else
        {
            GameObject objectToGrab = GetRayCast();
            if (objectToGrab !=null && objectToGrab!=hand)
            {

            }
            else
            {
                Rigidbody rb = hand.GetComponent<Rigidbody>();
                rb.useGravity = true;
                hand = null;
            }
        }
    }
    

    /// <summary>
    /// At present both states lock and hide the cursor.
    /// </summary>
    void SetPlayerState(PlayerState state)
    {
        playerState = state;
        switch (playerState)
        {
            case PlayerState.FirstPerson:
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                break;
            case PlayerState.Driving:
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                break;
            default:
                break;
        }
    }

    public GameObject GetRayCast()
    {
        // Casts a ray through the screen center, found by integer division: at 1920x1080 that is
        // pixel (960, 540). It returns the first hit within reachMax, or null if nothing is hit.
        Ray ray = playerCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, reachMax))
        {
            return hit.transform.gameObject;
        }
        return null;
    }
}
